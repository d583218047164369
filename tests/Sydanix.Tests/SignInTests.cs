/*
 * Checks the login page and the side menu through TestPhone. The tests cover the order of sign-in
 * alerts, remembering the signed-in user across restarts, forgetting that user on a failed sign-in
 * or on Cerrar Sesión, and which page each menu row opens.
 */
using System;
using Xunit;

namespace Sydanix.Tests
{
    public class SignInTests
    {
        [Fact]
        public void SignIn_AlertsUntilTheUsersAreLoadedAndBothFieldsAreGiven()
        {
            using var t = new TestPhone();
            // The login page has the user entry [1], the password entry [2], the sign-in button
            // [3] and the sync button [4], the same targets SignIn uses.
            t.Phone.Start();
            // The checks run in order: loaded users first, then the user name, then the password.
            Assert.Contains("** Alerta: No se ha cargado la base de datos.", t.Run("tap 3"));
            t.Run("tap 4");
            Assert.Contains("** Alerta: Debe indicar su nombre de usuario.", t.Run("tap 3"));
            Assert.Contains("** Alerta: Debe indicar su contraseña.", t.Run("type 1 lector", "tap 3"));
        }

        [Fact]
        public void SignIn_OpensLecturasAndIsRemembered_SoTheNextStartSignsInByItself()
        {
            using var t = new TestPhone();
            Assert.Contains("=== Captura de Lecturas ===", t.SignIn());
            ClsUsuarioFirmado firmado = new ClsUsuarioFirmado().GetFirst();
            Assert.Equal("lector", firmado.Usu_Alias);
            // The remembered password is stored as DoubleHashString of what was typed, not as the
            // typed text.
            Assert.Equal("sydanix".DoubleHashString(), firmado.Usu_Contraseña);
            // Restart builds a new App on the same storage, so the remembered user signs in
            // without any typing.
            Assert.Contains("=== Captura de Lecturas ===", t.Restart());
        }

        [Fact]
        public void SignIn_WrongCredentialsAlertAndForgetTheRememberedUser()
        {
            using var t = new TestPhone();
            t.SignIn();
            // The remembered password no longer matches, as when it has been changed since.
            new ClsDbSupport().UsuarioFirmado_Update(new ClsUsuarioFirmado { ID_UsuarioFirmado = 1, Usu_Alias = "lector", Usu_Contraseña = "vieja" });
            string screen = t.Restart();
            Assert.Contains("** Alerta: Nombre de usuario o contraseña no válidos.", screen);
            Assert.Contains("=== Sydanix ===", screen);
            // A failed automatic sign-in deletes the remembered user, leaving no rows.
            Assert.Equal(0, new ClsUsuarioFirmado().Count());
        }

        [Fact]
        public void SideMenu_OpensEachPage_AndCerrarSesionForgetsTheUser()
        {
            using var t = new TestPhone();
            t.SignIn();
            // The open menu lists only rows: [1] Captura, [2] Edificio Consulta, [3] Envío and [4]
            // Cerrar Sesión.
            Assert.Contains("[4] - Cerrar Sesión", t.Run("menu"));
            Assert.Contains("=== Envío de Lecturas ===", t.Run("tap 3"));
            Assert.Contains("=== Captura de Lecturas ===", t.Run("menu", "tap 1"));
            // Edificio Consulta has no title: its building box alone.
            Assert.Contains("===  ===" + Environment.NewLine + "[1] \"\"", t.Run("menu", "tap 2"));
            Assert.Contains("=== Sydanix ===", t.Run("menu", "tap 4"));
            Assert.Equal(0, new ClsUsuarioFirmado().Count());
        }
    }
}
