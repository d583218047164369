/*
 * Covers syncing the local database from the web service and sending captured readings, all
 * through TestPhone. The tests check three things: the table counts after a sync, the state after
 * a send the service accepts, and the state after one it refuses.
 */
using System.IO;
using Xunit;

namespace Sydanix.Tests
{
    public class SyncAndSendTests
    {
        [Fact]
        public void Sync_LoadsUsersBuildingsAndApartmentsIntoTheLocalDatabase()
        {
            using var t = new TestPhone();
            t.Phone.Start();
            // The sync button is [4] on the login page. The expected counts are 2 users, 2
            // buildings and 5 apartments.
            Assert.Contains("** Éxito: Base de Datos Actualizada.", t.Run("tap 4"));
            Assert.Equal(new[] { 2, 2, 5 }, new[] { new ClsUsuario().Count(), new ClsEdificio().Count(), new ClsDepto().Count() });
        }

        [Fact]
        public void Send_SendsEachPendingReadingWithItsPhoto_AndTakesTheReply()
        {
            using var t = new TestPhone();
            t.SignIn();
            t.Capture();
            // The photo path is read before sending, because a successful send clears
            // Mle_Imagen_Ruta.
            string photo = TestPhone.Depto(302).Mle_Imagen_Ruta;
            // The Envío page shows how many readings are pending, and its send button is [1].
            Assert.Contains("1 lecturas", t.Run("menu", "tap 3"));
            string screen = t.Run("tap 1");
            // A successful send deletes the local photo, takes Mle_Lectura from the reply, and
            // leaves the service holding two files for apartment 302, the photo and its record.
            Assert.Contains("** Envío de Lecturas: Finalizado. Enviados 1 de 1", screen);
            Assert.Contains("0 lecturas", screen);
            Assert.False(File.Exists(photo));
            ClsDepto depto = TestPhone.Depto(302);
            Assert.Equal(812.5f, depto.Mle_Lectura);
            Assert.True(string.IsNullOrEmpty(depto.Mle_Imagen_Ruta));
            Assert.Equal(2, Directory.GetFiles(Path.Combine(t.Data, "lecturas"), "302-*").Length);
        }

        [Fact]
        public void Send_KeepsAReadingThatTheServiceRefusesPending()
        {
            using var t = new TestPhone();
            t.SignIn();
            t.Capture();
            // With no apartments left, the service answers with an error, so the reading stays
            // pending and its photo is kept.
            File.WriteAllText(Path.Combine(t.Data, "deptos.json"), "[]");
            string screen = t.Run("menu", "tap 3", "tap 1");
            Assert.Contains("Finalizado. Enviados 0 de 1", screen);
            Assert.Contains("1 lecturas", screen);
            Assert.True(File.Exists(TestPhone.Depto(302).Mle_Imagen_Ruta));
            // A reading with no photo is refused before anything is read or sent.
            var sinFoto = new clsLectura_Envia(new ClsDepto { ID_Depto = 301, Mle_Lectura_Actual = 5 });
            // Apartment 301 has a new value but no Mle_Imagen_Ruta, so enviaLectura returns false
            // and sets ErrorDesc.
            Assert.False(sinFoto.enviaLectura());
            Assert.Equal("El Departamento no tiene una nueva lectura para enviar.", sinFoto.ErrorDesc);
        }
    }
}
