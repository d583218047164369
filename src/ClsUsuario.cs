/*
 * Maps a user row and checks login credentials against the local table, storing the matching
 * user's ID in the static ClsDbSupport.ID_Usuario_Autenticado.
 */
using SQLite;
using System;
using System.Collections.Generic;

namespace Sydanix
{
    public class ClsUsuario : ClsDataClass
    {
        [PrimaryKey]
        public Int32 ID_Usuario { get; set; }
        public String Usu_Concatenado { get; set; }
        public String Usu_Alias { get; set; }
        public String Usu_Contraseña { get; set; }

        [Ignore]
        public IEnumerable<ClsUsuario> lstUsusarioConcatenado { get; set; }

        public ClsUsuario() : base()
        {
            Tabla = typeof(ClsUsuario).Name;
            CampoBusqueda = "Usu_Concatenado";
        }

        /// <summary>
        /// Used by the import to choose update or insert.
        /// </summary>
        public bool Exists()
        {
            return Exists("ID_Usuario", ID_Usuario);
        }

        public override string ToString()
        {
            return this.Usu_Concatenado;
        }

        public IEnumerable<ClsUsuario> GetAutocompleteList()
        {
            CampoBusqueda = "Usu_Concatenado";
            AliasBusqueda = ",ID_Usuario AS ID, Usu_Concatenado AS Texto";
            return base.GetAutocompleteList<ClsUsuario>();
        }

        internal bool validaAcceso()
        {
            // Quotes in alias and password are doubled so the values stay inside their literals.
            Sentencia = string.Format("SELECT COUNT(*) FROM {0} WHERE Usu_Alias = '{1}' AND Usu_Contraseña = '{2}'",
                Tabla, SqlTexto(this.Usu_Alias), SqlTexto(this.Usu_Contraseña));
            // The count alone decides success; only then are the matching rows loaded.
            if (GetDato<Int32>() > 0)
            {
                Sentencia = string.Format("SELECT * FROM {0} WHERE Usu_Alias = '{1}' AND Usu_Contraseña = '{2}'",
                    Tabla, SqlTexto(this.Usu_Alias), SqlTexto(this.Usu_Contraseña));
                using (ClsDbSupport o = new ClsDbSupport())
                {
                    this.lstUsusarioConcatenado = o.GetListDb<ClsUsuario>(Sentencia);
                    // When several rows match, the last one's ID is left as the authenticated
                    // user.
                    foreach (var item in this.lstUsusarioConcatenado)
                    {
                        ClsDbSupport.ID_Usuario_Autenticado = item.ID_Usuario;
                    }
                }
                return SetError(0, "Bienvenido.");
            }
            else
                return SetError(1, "Nombre de usuario o contraseña no válidos.");
        }
    }
}
