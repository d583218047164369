/*
 * Maps a building row with its address, postal-code and billing-period fields, and supplies the
 * table name, search field and autocomplete aliases that the base query helpers need.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using SQLite;

namespace Sydanix
{
    public class ClsEdificio : ClsDataClass
    {
        [PrimaryKey]
        public Int32 ID_Edificio { get; set; }
        public Int32 ID_CodigoPostal { get; set; }
        public String Edf_Clave { get; set; }
        public String Edf_Nombre { get; set; }
        public String Edf_Calle { get; set; }
        public String Edf_NoExterior { get; set; }
        public String Edf_Nombre_Concatenado { get; set; }
        public string Edf_Concatenado { get; set; }
        public String Edf_NoInterior { get; set; }
        public String Edf_CalleInterior { get; set; }
        public String Edf_EntreCalles { get; set; }
        public String Edf_ReferenciaUbiacion { get; set; }
        public Int32 Edf_FechaLimiteDePago { get; set; }
        public String Edf_Busqueda { get; set; }
        public DateTime Edf_FechaRegistro { get; set; }
        public String Edificio_Option_Tag { get; set; }
        public String Cpo_CodigoPostal { get; set; }
        public String Cpo_Asentamiento { get; set; }
        public String Cpo_Municipio { get; set; }
        public String Cpo_Ciudad { get; set; }
        public String Cpo_Estado { get; set; }
        public String Periodo { get; set; }
        public DateTime FechaCorte { get; set; }

        public ClsEdificio() : base()
        {
            // The table name is the class name, matching the table that Table_Create<ClsEdificio>
            // builds from this type.
            Tabla = typeof(ClsEdificio).Name;
            CampoBusqueda = "Edf_Concatenado";
        }

        public bool Exists()
        {
            // Looks up the primary key in this class's table; the import uses it to choose update
            // over insert.
            return Exists("ID_Edificio", ID_Edificio);
        }

        public override string ToString()
        {
            return this.Edf_Concatenado;
        }

        public IEnumerable<ClsEdificio> GetAutocompleteList()
        {
            CampoBusqueda = "Edf_Concatenado";
            AliasBusqueda = ",ID_Edificio AS ID, Edf_Concatenado AS Texto";
            // Uses the base query, so unlike departments the list is not limited to one building
            // and spans every matching row.
            return base.GetAutocompleteList<ClsEdificio>();
        }
    }
}
