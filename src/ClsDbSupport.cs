/*
 * Works with the app's local SQLite file and fills it from a remote service. Each call opens its
 * own connection to the file in the personal folder and blocks on async operations through
 * .Result, so callers wait for completion. Table creation and imports report through the inherited
 * SetError, leaving Error and ErrorDesc with the outcome of the last step run. actualizaBD chains
 * the user, building and department imports; each pulls a string array of JSON records,
 * deserializes every one and inserts or updates it by primary key, raising progress events along
 * the way.
 */
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Xamarin.Forms;

using System.IO;
using File = System.IO.File;

namespace Sydanix
{
    public class ClsDbSupport : ClsDataClass
    {
        public string path { get; set; }
        /// <summary>
        /// Static, so the ID stored at login by ClsUsuario.validaAcceso is visible to every
        /// instance, including when readings are sent.
        /// </summary>
        public static Int32 ID_Usuario_Autenticado { get; set; }

        public ClsDbSupport() : base()
        {
            path = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            // Every instance, and every entity query made through one, points at this single file.
            path = Path.Combine(path, "ib.adminsydanix.db3");
        }

        public bool Table_Create<T>() where T : new()
        {
            try
            {
                var db = new SQLiteAsyncConnection(path, true);
                // Blocks until the create finishes; any failure is recorded as code 1 with its
                // message.
                var result = db.CreateTablesAsync(CreateFlags.None, typeof(T)).Result;
                return SetError(0, "Database created");
            }
            catch (SQLiteException ex1)
            {
                return SetError(1, ex1.Message);
            }
            catch (Exception ex)
            {
                return SetError(1, ex.Message);
            }
        }

        public bool ClsDepto_Table_Create()
        {
            return Table_Create<ClsDepto>();
        }
        public bool ClsEdificio_Table_Create()
        {
            return Table_Create<ClsEdificio>();
        }
        public bool ClsUsuario_Table_Create()
        {
            return Table_Create<ClsUsuario>();
        }
        public bool ClsUsuarioFirmado_Table_Create()
        {
            return Table_Create<ClsUsuarioFirmado>();
        }

        public bool CreateDB()
        {
            // && stops at the first table that fails, leaving the later tables uncreated and that
            // failure's message in ErrorDesc.
            return ClsUsuario_Table_Create() && ClsUsuarioFirmado_Table_Create() &&
                   ClsEdificio_Table_Create() && ClsDepto_Table_Create();
        }

        public bool ExistenUsuarios()
        {
            bool hay = false;
            using (var o = new ClsUsuario())
            {
                // Counts through a separate ClsUsuario instance; this instance's Error is then set
                // from the result.
                hay = o.Count() > 0;
            }
            if (!hay)
                SetError(1, "No se ha cargado la base de datos.");
            else
                SetError(0, "Base de datos cargada.");

            return hay;
        }

        public IEnumerable<T> GetListDb<T>(String _Sentencia)
        {
            // A synchronous connection disposed on leaving. The rows come back as a filled List
            // (EnviaLecturas casts to List<ClsDepto>), so they stay readable after it closes.
            using (var db = new SQLiteConnection(path, true))
            {
                var command = db.CreateCommand(_Sentencia, "");
                return command.ExecuteQuery<T>();
            }
        }

        public T GetDato<T>(String _Sentencia)
        {
            var db = new SQLiteAsyncConnection(path, true);
            // Blocks for the first column of the first row converted to T, e.g. a COUNT(*) read as
            // Int32.
            return db.ExecuteScalarAsync<T>(_Sentencia).Result;
        }

        public int Execute(string _Sentencia)
        {
            SQLiteAsyncConnection db = new SQLiteAsyncConnection(path, true);
            // Returns the number of rows the statement changed.
            return db.ExecuteAsync(_Sentencia).Result;
        }

        public delegate void OnActualizaBD_Finish_Handler(bool resultado);

        public event OnActualizaBD_Finish_Handler OnActualizaBD_Finish;
        public bool actualizaBD()
        {
            // Order is users, buildings, departments; && skips the rest after the first failure,
            // whose message stays in ErrorDesc.
            var result = this.actualizaUsuarios() && this.actualizaEdificios() && this.actualizaDeptos();
            // Subscribers receive the combined result before the success message is written.
            if (OnActualizaBD_Finish != null)
                OnActualizaBD_Finish(result);
            if (result)
                return SetError(0, "Base de Datos Actualizada.");
            else
                return result;
        }

        public delegate void ObteniendoInfoHandler(string desc);
        public event ObteniendoInfoHandler OnObteniendoInfo;

        public delegate void EdificioProcesadoHandler(int procesados, int totales);
        public event EdificioProcesadoHandler OnEdificioProcesado;

        public delegate void DeptoProcesadoHandler(int procesados, int totales);
        public event DeptoProcesadoHandler OnDeptoProcesado;

        public bool actualizaUsuarios()
        {
            string[] list = null;
            // Lets a listener show which import stage is running.
            if (OnObteniendoInfo != null)
                OnObteniendoInfo("Obteniendo información de Usuarios...");
            using (Sydanix.Droid.wsSydanix.wsSydanix ws = new Sydanix.Droid.wsSydanix.wsSydanix())
            {
                list = ws.Usuarios_Listado();
            }
            // Each element is one JSON-encoded user; the loop stops at the first row that cannot
            // be written, keeping the rows already stored.
            foreach (var usuData in list)
            {
                using (ClsUsuario data = Newtonsoft.Json.JsonConvert.DeserializeObject<ClsUsuario>(usuData))
                {
                    if (!Usuario_Update(data))
                        return false;
                }
            }
            return SetError(0, "Usuarios actualizados.");
        }

        public bool actualizaEdificios()
        {
            string[] list = null;
            if (OnObteniendoInfo != null)
                OnObteniendoInfo("Obteniendo información de Edificios...");
            using (Sydanix.Droid.wsSydanix.wsSydanix ws = new Sydanix.Droid.wsSydanix.wsSydanix())
            {
                list = ws.Edificio_Listado();
            }
            // Counts rows written so far, e.g. after the third of 40 buildings the event receives
            // (3, 40).
            int procesados = 0;
            foreach (var edfData in list)
            {
                using (ClsEdificio data = Newtonsoft.Json.JsonConvert.DeserializeObject<ClsEdificio>(edfData))
                {
                    if (!Edificio_Update(data))
                        return false;
                    procesados++;
                    if (OnEdificioProcesado != null)
                        OnEdificioProcesado(procesados, list.Length);
                }
            }
            return SetError(0, "Edificios actualizados.");
        }

        public bool actualizaDeptos()
        {
            string[] list = null;
            if (OnObteniendoInfo != null)
                OnObteniendoInfo("Obteniendo información de Departamentos...");
            using (Sydanix.Droid.wsSydanix.wsSydanix ws = new Sydanix.Droid.wsSydanix.wsSydanix())
            {
                list = ws.Depto_Listado();
            }
            // Same progress scheme as buildings, reported through OnDeptoProcesado.
            int procesados = 0;
            foreach (var depData in list)
            {
                using (ClsDepto data = Newtonsoft.Json.JsonConvert.DeserializeObject<ClsDepto>(depData))
                {
                    if (!Depto_Update(data))
                        return false;
                    procesados++;
                    if (OnDeptoProcesado != null)
                        OnDeptoProcesado(procesados, list.Length);
                }
            }
            return SetError(0, "Deptos actualizados.");
        }

        private bool Usuario_Update(ClsUsuario data)
        {
            try
            {
                // A fresh connection for every record, all on the same file path.
                var db = new SQLiteAsyncConnection(path, true);
                int result = 0;
                // Exists queries the deserialized object's own Tabla, set by its constructor, by
                // primary key, choosing update over insert.
                if (data.Exists())
                {
                    result = db.UpdateAsync(data).Result;
                }
                else
                {
                    result = db.InsertAsync(data).Result;
                }
                // A result of 0 means no row was inserted or updated, which counts as a failure.
                if (result == 0)
                    return SetError(1, "No fue posible insertar o actualizar el registro de Usuario.");
                else
                    return SetError(0, "Usuario importado.");
            }
            catch (Exception ex)
            {
                // An exception yields code 1 with its message appended to this description.
                return SetError(ex, "No fue posible insertar o actualizar el registro de Usuario.");
            }
        }

        public bool UsuarioFirmado_Update(ClsUsuarioFirmado data)
        {
            try
            {
                var db = new SQLiteAsyncConnection(path, true);
                int result = 0;
                if (data.Exists())
                {
                    result = db.UpdateAsync(data).Result;
                }
                else
                {
                    result = db.InsertAsync(data).Result;
                }
                if (result == 0)
                    return SetError(1, "No fue posible insertar o actualizar el registro de UsuarioFirmado.");
                else
                    return SetError(0, "UsuarioFirmado importado.");
            }
            catch (Exception ex)
            {
                return SetError(ex, "No fue posible insertar o actualizar el registro de UsuarioFirmado.");
            }
        }
        /// <summary>
        /// Private; reached only from actualizaEdificios.
        /// </summary>
        private bool Edificio_Update(ClsEdificio data)
        {
            try
            {
                var db = new SQLiteAsyncConnection(path, true);
                int result = 0;
                if (data.Exists())
                {
                    result = db.UpdateAsync(data).Result;
                }
                else
                {
                    result = db.InsertAsync(data).Result;
                }
                if (result == 0)
                    return SetError(1, "No fue posible insertar o actualizar el registro de Edificio.");
                else
                    return SetError(0, "Edificio importado.");
            }
            catch (Exception ex)
            {
                return SetError(ex, "No fue posible insertar o actualizar el registro de Edificio.");
            }
        }
        /// <summary>
        /// Public; clsLectura_Envia calls it with the record returned after sending a reading.
        /// </summary>
        public bool Depto_Update(ClsDepto data)
        {
            try
            {
                var db = new SQLiteAsyncConnection(path, true);
                int result = 0;
                if (data.Exists())
                {
                    result = db.UpdateAsync(data).Result;
                }
                else
                {
                    result = db.InsertAsync(data).Result;
                }
                if (result == 0)
                    return SetError(1, "No fue posible insertar o actualizar el registro de Departamento.");
                else
                    return SetError(0, "Departamento importado.");
            }
            catch (Exception ex)
            {
                return SetError(ex, "No fue posible insertar o actualizar el registro de Departamento.");
            }
        }
    }
}
