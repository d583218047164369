/*
 * Drives the Lecturas and building query pages through TestPhone, after signing in. The tests
 * check that each autocomplete searches its own table and that the apartment box searches only the
 * chosen building. They also check that a photo is taken only once an apartment is chosen, and
 * that it leaves the reading stored as pending.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace Sydanix.Tests
{
    public class CaptureTests
    {
        [Fact]
        public void AutoComplete_EachTypeSearchesItsTable_DeptoWithinTheChosenBuilding()
        {
            using var t = new TestPhone();
            t.SignIn();
            // Setting Text alone fills Suggestions, so a box built outside any page searches too.
            // The assertion expects two users for this text.
            var usuarios = new ricAutoComplete { Type = "Usuario", Text = "juan maría" };
            Assert.Equal(2, usuarios.Suggestions.Cast<ClsUsuario>().Count());

            // On Lecturas the building entry is [1], and its visible rows are numbered right after
            // it, so [2] is the first match.
            string edificios = t.Run("type 1 pinos");
            Assert.Contains("[2] - ED-002 Residencial Los Pinos, Calle Pino 45", edificios);
            Assert.DoesNotContain("ED-001", edificios);
            // Once a building is picked its list hides, making the apartment entry [2], and that
            // entry's rows follow. The ○ mark is on a row not yet captured. Ana Ruiz belongs to
            // the other building.
            string deptos = t.Run("tap 2", "type 2 a");
            Assert.Contains("[4] - ○ A-2 Elena Torres", deptos);
            Assert.DoesNotContain("Ana Ruiz", deptos);
            // Choosing another building clears the chosen apartment.
            Assert.Contains("[2] \"\"", t.Run("tap 4", "type 1 alameda", "tap 2"));
        }

        [Fact]
        public void BuildingQuery_ListsTheApartmentsOfTheBuildingFoundByPartOfItsName()
        {
            using var t = new TestPhone();
            t.SignIn();
            // The menu's second row opens the building query page, where entry [1] searches
            // buildings and row [2] picks the first match. Apartment rows join their labels with
            // two spaces.
            string screen = t.Run("menu", "tap 2", "type 1 torre", "tap 2");
            Assert.Contains("[2] - 101 Ana Ruiz  Último Recibo: 9001", screen);
            Assert.Contains("[4] - 201 Rosa Díaz", screen);
            Assert.DoesNotContain("Pedro", screen);
        }

        [Fact]
        public void Capture_TakesThePhotoForTheChosenApartmentOnly_AndLeavesTheReadingPending()
        {
            using var t = new TestPhone();
            t.SignIn();
            // The photo button is [4], and it alerts while no apartment is chosen.
            Assert.Contains("** Alerta: Debe seleccionar un departamento.", t.Run("tap 4"));
            Assert.Empty(Directory.GetFiles(t.Personal, "foto_*"));
            // The count "1 de 2" is of apartments in the chosen building that have a reading.
            string screen = t.Capture();
            Assert.Contains("** Mensaje: Departamento importado.", screen);
            Assert.Contains("1 de 2", screen);
            ClsDepto depto = TestPhone.Depto(302);
            Assert.Equal(812.5f, depto.Mle_Lectura_Actual);
            Assert.True(File.Exists(depto.Mle_Imagen_Ruta));
            // After capture the apartment's row mark turns from ○ to ●.
            Assert.Contains("● A-2 Elena Torres", t.Run("type 2 A-2"));
        }
    }
}
