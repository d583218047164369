/*
 * Creates the local database before any page exists, then shows MainPage inside a navigation
 * stack.
 */
using Xamarin.Forms;

namespace Sydanix
{
    public class App : Application
    {
        public App()
        {
            using (ClsDbSupport o = new ClsDbSupport())
            {
                o.CreateDB();
            }
            MainPage = new NavigationPage(new MainPage());
        }
    }
}
