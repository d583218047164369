/*
 * Maps a department row with its last reading and the reading captured on the device, whose image
 * path in Mle_Imagen_Ruta marks it as pending. Counts and autocomplete are limited to the building
 * in ID_Edificio, while pendientesPorEnviar spans every building. EnviaLecturas hands each pending
 * row to clsLectura_Envia and reports progress through the two events.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using SQLite;
using System.IO;

namespace Sydanix
{
    public class ClsDepto : ClsDataClass
    {
        public delegate void DeptoEnviadoHandler(int enviados, int totales);
        public event DeptoEnviadoHandler OnDeptoEnviado;

        public delegate void DeptoEnvioTerminadoHandler(int enviados, int totales);
        public event DeptoEnvioTerminadoHandler OnDeptoEnvioTerminado;

        [PrimaryKey]
        public Int32 ID_Depto { get; set; }
        public Int32 ID_Edificio { get; set; }
        public String Dpt_Clave { get; set; }
        public String Dpt_NombreContacto { get; set; }
        public String Dpt_Concatenado { get; set; }

        public Int32 ID_Medidor_Lectura { get; set; }
        public Single Mle_Lectura { get; set; }
        public Single Mle_Factor { get; set; }
        public DateTime Mle_FechaLectura { get; set; }
        public Single Dep_Saldo { get; set; }
        public Int32 ID_Recibo { get; set; }
        public DateTime Rec_FechaLimitePago { get; set; }
        public DateTime Rec_FechaEmision { get; set; }

        public Single Mle_Lectura_Actual { get; set; }
        public String Mle_Imagen_Ruta { get; set; }
        public DateTime Mle_Fecha_Lectura_Actual { get; set; }

        public ClsDepto() : base()
        {
            Tabla = typeof(ClsDepto).Name;
            CampoBusqueda = "Dpt_Concatenado";
        }

        public bool Exists()
        {
            return Exists("ID_Depto", ID_Depto);
        }

        public override string ToString()
        {
            return this.Dpt_Concatenado;
        }

        public string ConLectura()
        {
            // Empty when the building has no departments; otherwise, e.g. 3 departments with an
            // image out of 10 give "3 de 10".
            if (Count_ID_Edificio() > 0)
                return String.Format("{0} de {1}", Count_ConLectura(), Count_ID_Edificio());
            else
                return "";
        }

        public Int32 Count_ID_Edificio()
        {
            Sentencia = string.Format("SELECT COUNT(*) FROM {0} WHERE ID_Edificio = {1}", Tabla, ID_Edificio);
            return GetDato<Int32>();
        }
        public Int32 Count_ConLectura()
        {
            // A department counts as read when its image path is neither NULL nor empty; IFNULL
            // maps NULL to '' for the comparison.
            Sentencia = string.Format("SELECT COUNT(*) FROM {0} WHERE ID_Edificio = {1} AND IFNULL(Mle_Imagen_Ruta, '') != ''", Tabla, ID_Edificio);
            return GetDato<Int32>();
        }

        /// <summary>
        /// Because the call is made on a ClsDepto, it reaches the hiding generic version below,
        /// which adds the building filter.
        /// </summary>
        public IEnumerable<ClsDepto> GetAutocompleteList()
        {
            CampoBusqueda = "Dpt_Concatenado";
            // Texto starts with a filled dot for departments with an image and a hollow one
            // otherwise.
            AliasBusqueda = ",ID_Depto AS ID, CASE WHEN IFNULL(Mle_Imagen_Ruta, '') != '' THEN '●' ELSE '○' END || ' ' || Dpt_Concatenado AS Texto";
            return this.GetAutocompleteList<ClsDepto>();
        }

        public new IEnumerable<T> GetAutocompleteList<T>()
        {
            this.generaClausulaBusqueda();
            // Placeholders run out of order: {3} is the building ID and {1} the search clause,
            // e.g. WHERE ID_Edificio = 7 AND 1 = 1 with no search text.
            Sentencia = string.Format("SELECT *{2} FROM {0} WHERE ID_Edificio = {3} AND {1}", Tabla, ClausulaBusqueda, AliasBusqueda, ID_Edificio);
            using (ClsDbSupport o = new ClsDbSupport())
            {
                return o.GetListDb<T>(Sentencia);
            }
        }

        public IEnumerable<ClsDepto> pendientesPorEnviar()
        {
            Sentencia = string.Format("SELECT * FROM {0} WHERE IFNULL(Mle_Imagen_Ruta, '') != ''", Tabla);
            using (ClsDbSupport o = new ClsDbSupport())
            {
                return o.GetListDb<ClsDepto>(Sentencia);
            }
        }

        public bool EnviaLecturas()
        {
            // The cast relies on GetListDb returning a List<ClsDepto>.
            var pendientes = (List<ClsDepto>)this.pendientesPorEnviar();
            int enviadoOk = 0;
            for (int i = 0; i < pendientes.Count; i++)
            {
                // A failure on one department is recorded in Error and the loop moves on to the
                // next.
                try
                {
                    clsLectura_Envia l = new clsLectura_Envia(pendientes[i]);
                    if (l.enviaLectura())
                    {
                        enviadoOk++;
                        if (OnDeptoEnviado != null)
                            OnDeptoEnviado(enviadoOk, pendientes.Count);
                    }
                }
                catch (Exception ex) { SetError(ex, "No fue posible enviar la lectura."); }
            }

            if (OnDeptoEnvioTerminado != null)
                OnDeptoEnvioTerminado(enviadoOk, pendientes.Count);
            // True only when every pending reading was sent; with none pending, 0 equals 0 and
            // this returns true after reporting (0, 0).
            return enviadoOk == pendientes.Count;
        }

        public bool Mle_Imagen_Ruta_Delete()
        {
            // Returns true unchanged when the path is blank or the file is absent; the path is
            // cleared only in memory, after a successful delete.
            if (!string.IsNullOrWhiteSpace(Mle_Imagen_Ruta))
                if (File.Exists(Mle_Imagen_Ruta))
                {
                    try
                    {
                        File.Delete(Mle_Imagen_Ruta);
                        Mle_Imagen_Ruta = "";
                    }
                    catch { return false; }
                }
            return true;
        }
    }
}
