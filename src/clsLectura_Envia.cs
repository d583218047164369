/*
 * Sends one department's captured reading and image to the remote service. When the service
 * accepts it, the local image is deleted and the returned department record is stored.
 */
using Newtonsoft.Json;
using SQLite;
using System.IO;

namespace Sydanix
{
    public class clsLectura_Envia : ClsDataClass
    {
        public ClsDepto depto { get; set; }
        public clsLectura_Envia(ClsDepto deptoAEnviar) : base()
        {
            depto = deptoAEnviar;
        }

        public bool enviaLectura()
        {
            if (string.IsNullOrWhiteSpace(depto.Mle_Imagen_Ruta))
                return SetError(1, "El Departamento no tiene una nueva lectura para enviar.");
            using (Sydanix.Droid.wsSydanix.wsSydanix ws = new Sydanix.Droid.wsSydanix.wsSydanix())
            {
                // Sends the reading with the logged-in user's ID and the image file's bytes and
                // path; a missing file throws here.
                var result = ws.Depto_Lectura(depto.ID_Depto, depto.ID_Edificio, depto.Mle_Fecha_Lectura_Actual,
                        depto.Mle_Lectura_Actual, ClsDbSupport.ID_Usuario_Autenticado, File.ReadAllBytes(depto.Mle_Imagen_Ruta), depto.Mle_Imagen_Ruta);
                // Only the first returned element is handled because the loop returns from inside;
                // an empty response falls through to the final error.
                foreach (var item in result)
                {
                    using (ClsDepto data = JsonConvert.DeserializeObject<ClsDepto>(item))
                    {
                        if (data.Error == 0)
                        {
                            // Deletes the sent department's image, then upserts the server's copy,
                            // so the stored row takes the server's values.
                            depto.Mle_Imagen_Ruta_Delete();
                            using (var o = new ClsDbSupport())
                            {
                                o.Depto_Update(data);
                            }
                        }
                        return SetError(data.Error, data.ErrorDesc);
                    }
                }
            }
            return SetError(1, "No se realizó ninguna acción concerniente al envío de lecturas..");
        }
    }
}
