/*
 * Base class for the SQLite-mapped records, pairing their mapped columns with ignored properties
 * that hold a table name, search settings and the SQL being built. Query helpers write SQL into
 * Sentencia and run it through a new ClsDbSupport, so Tabla must be set, normally by a derived
 * constructor, before they are called. Outcomes go to Error and ErrorDesc, where 0 means success.
 */
using System;
using System.Collections.Generic;
using SQLite;
using Xamarin.Forms;

namespace Sydanix
{
    public class ClsDataClass : IDisposable
    {
        [SQLite.Ignore]
        public Int32 Error { get; set; }
        [SQLite.Ignore]
        public String ErrorDesc { get; set; }

        [SQLite.Ignore]
        public String Tabla { get; set; }

        [SQLite.Ignore]
        public String Sentencia { get; set; }

        [SQLite.Ignore]
        public String CampoBusqueda { get; set; }

        [SQLite.Ignore]
        public String TextoBusqueda { get; set; }

        [SQLite.Ignore]
        public String ClausulaBusqueda { get; set; }

        [SQLite.Ignore]
        public String AliasBusqueda { get; set; }

        public int ID_Estatus { get; set; }

        /// <summary>
        /// Not a derived table's own key; autocomplete queries fill ID and Texto through column
        /// aliases.
        /// </summary>
        public String ID { get; set; }
        public String Texto { get; set; }

        public ClsDataClass()
        {
            // An empty alias keeps the autocomplete query as plain SELECT *; derived classes set a
            // leading comma and extra aliased columns.
            AliasBusqueda = "";
        }

        public Int32 Count(String tabla)
        {
            Tabla = tabla;
            return Count();
        }

        protected bool Exists(string field, int value)
        {
            // The value is written into the SQL as an integer literal, e.g. field ID_Depto and
            // value 12 give WHERE ID_Depto = 12.
            Sentencia = string.Format("SELECT COUNT(*) FROM {0} WHERE {1} = {2}", Tabla, field, value);
            return GetDato<Int32>() > 0;
        }

        public Int32 Count()
        {
            Sentencia = string.Format("SELECT COUNT(*) FROM {0}", Tabla);
            return GetDato<Int32>();
        }

        public IEnumerable<T> GetAutocompleteList<T>()
        {
            this.generaClausulaBusqueda();
            // AliasBusqueda lands right after the star, so it must begin with a comma when it is
            // not empty.
            Sentencia = string.Format("SELECT *{2} FROM {0} WHERE {1}", Tabla, ClausulaBusqueda, AliasBusqueda);
            using (ClsDbSupport o = new ClsDbSupport())
            {
                return o.GetListDb<T>(Sentencia);
            }
        }

        public void generaClausulaBusqueda()
        {
            // Whitespace-separated words are ORed, e.g. text 'ab cd' on field F gives F LIKE
            // '%ab%' OR F LIKE '%cd%'; empty or blank text matches every row.
            if (!string.IsNullOrWhiteSpace(TextoBusqueda))
            {
                string[] clausula = TextoBusqueda.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                List<string> busq = new List<string>();
                foreach (string s in clausula)
                    busq.Add(string.Format("{0} LIKE '%{1}%'", CampoBusqueda, SqlTexto(s)));
                ClausulaBusqueda = String.Join(" OR ", busq.ToArray());
            }
            else
            {
                ClausulaBusqueda = "1 = 1";
            }
        }

        protected static String SqlTexto(String s)
        {
            // Doubles single quotes so a word such as it's stays inside its SQL string literal;
            // null passes through as null.
            return s == null ? null : s.Replace("'", "''");
        }

        public IEnumerable<T> GetFullList<T>()
        {
            Sentencia = string.Format("SELECT * FROM {0}", Tabla);
            using (ClsDbSupport o = new ClsDbSupport())
            {
                return o.GetListDb<T>(Sentencia);
            }
        }

        public T GetDato<T>()
        {
            using (ClsDbSupport o = new ClsDbSupport())
            {
                return o.GetDato<T>(Sentencia);
            }
        }

        public bool SetError(Int32 _error, String _errorDesc)
        {
            Error = _error;
            ErrorDesc = _errorDesc;
            // Returns true only for code 0, so callers can return the SetError result directly as
            // their own success flag.
            return Error == 0;
        }

        public bool SetError(Exception ex, String _errorDesc)
        {
            // Always records code 1, with the exception message appended after the given
            // description.
            return SetError(1, string.Format("{0} {1}", _errorDesc, ex.Message));

        }

        public void MsgBoxUltimoMensaje(Page p)
        {
            String title = "Alerta";
            if (Error == 0)
                title = "Mensaje";
            // The title depends on Error, and the returned task is not awaited, so this returns
            // before the alert is dismissed.
            p.DisplayAlert(title, ErrorDesc, "OK");
        }

        public void Dispose()
        {
        }
    }
}
