/*
 * Maps stored alias and password rows, and can clear the table or read its first row.
 */
using SQLite;
using System;

namespace Sydanix
{
    public class ClsUsuarioFirmado : ClsDataClass
    {
        [PrimaryKey]
        public Int32 ID_UsuarioFirmado { get; set; }
        public String Usu_Alias { get; set; }
        public String Usu_Contraseña { get; set; }

        public bool Exists()
        {
            return Exists("ID_UsuarioFirmado", ID_UsuarioFirmado);
        }

        public int Delete()
        {
            using (var o = new ClsDbSupport())
            {
                // Removes every row regardless of this instance's fields and returns the number
                // deleted.
                return o.Execute("DELETE FROM ClsUsuarioFirmado");
            }
        }
        public ClsUsuarioFirmado GetFirst()
        {
            // Loads the whole table, then returns its first row, or null when the table is empty.
            var lst = GetFullList<ClsUsuarioFirmado>();
            foreach (var item in lst)
            {
                return item;
            }
            return null;
        }

        public ClsUsuarioFirmado() : base()
        {
            Tabla = typeof(ClsUsuarioFirmado).Name;
            CampoBusqueda = "Usu_Alias";
        }
    }
}
