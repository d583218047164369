// Stand-in for the company's web service: the proxy Sydanix.Droid.wsSydanix.wsSydanix that the Android head's web
// reference generates. The service can't be had here, so this class does the server's work itself. Its records are
// the JSON arrays usuarios.json, edificios.json and deptos.json in the folder that the setting WSSYDANIX_DATA names;
// each reading that it receives is kept, with its photo, in that folder's lecturas/.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Sydanix.Droid.wsSydanix
{
    public class wsSydanix : IDisposable
    {
        private readonly string carpeta = Environment.GetEnvironmentVariable("WSSYDANIX_DATA") ?? "";

        private string Lecturas { get { return Path.Combine(carpeta, "lecturas"); } }

        public string[] Usuarios_Listado()
        {
            return Listado("usuarios.json").Select(Texto).ToArray();
        }

        public string[] Edificio_Listado()
        {
            return Listado("edificios.json").Select(Texto).ToArray();
        }

        /// <summary>Each apartment with the last reading received for it.</summary>
        public string[] Depto_Listado()
        {
            return Listado("deptos.json").Select(d => Texto(UltimaLectura(d))).ToArray();
        }

        /// <summary>Keeps a reading and its photo, and answers with the apartment that has taken it in.</summary>
        public string[] Depto_Lectura(int ID_Depto, int ID_Edificio, DateTime fecha, float lectura, int ID_Usuario, byte[] imagen, string ruta)
        {
            JObject depto = Listado("deptos.json")
                .FirstOrDefault(d => (int)d["ID_Depto"] == ID_Depto && (int)d["ID_Edificio"] == ID_Edificio);
            if (depto == null)
                return new[] { Texto(new JObject {
                    ["ID_Depto"] = ID_Depto, ["ID_Edificio"] = ID_Edificio, ["Error"] = 1,
                    ["ErrorDesc"] = string.Format("El departamento {0} del edificio {1} no existe.", ID_Depto, ID_Edificio) }) };

            Directory.CreateDirectory(Lecturas);
            string nombre = string.Format("{0}-{1:yyyyMMddHHmmssfff}", ID_Depto, DateTime.Now);
            string foto = nombre + Path.GetExtension(ruta);
            File.WriteAllBytes(Path.Combine(Lecturas, foto), imagen);
            var recibida = new JObject
            {
                ["ID_Depto"] = ID_Depto, ["ID_Edificio"] = ID_Edificio, ["ID_Usuario"] = ID_Usuario,
                ["Mle_Lectura"] = lectura, ["Mle_FechaLectura"] = fecha, ["Imagen"] = foto
            };
            File.WriteAllText(Path.Combine(Lecturas, nombre + ".json"), recibida.ToString());

            UltimaLectura(depto);
            depto["Mle_Lectura_Actual"] = 0;
            depto["Mle_Imagen_Ruta"] = "";
            depto["Error"] = 0;
            depto["ErrorDesc"] = "Lectura recibida.";
            return new[] { Texto(depto) };
        }

        private IEnumerable<JObject> Listado(string archivo)
        {
            return JArray.Parse(File.ReadAllText(Path.Combine(carpeta, archivo))).Cast<JObject>();
        }

        private JObject UltimaLectura(JObject depto)
        {
            if (Directory.Exists(Lecturas))
            {
                string ultima = Directory.GetFiles(Lecturas, depto["ID_Depto"] + "-*.json")
                    .OrderBy(f => f, StringComparer.Ordinal).LastOrDefault();
                if (ultima != null)
                {
                    JObject lectura = JObject.Parse(File.ReadAllText(ultima));
                    depto["Mle_Lectura"] = lectura["Mle_Lectura"];
                    depto["Mle_FechaLectura"] = lectura["Mle_FechaLectura"];
                }
            }
            return depto;
        }

        private static string Texto(JObject registro)
        {
            return registro.ToString(Formatting.None);
        }

        public void Dispose()
        {
        }
    }
}
