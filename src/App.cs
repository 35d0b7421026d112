/*
 * Loads the current script before building any page, then shows AvailableScriptsPage inside a
 * NavigationPage so other pages can be pushed over it.
 */
using Xamarin.Forms;

namespace Theatre
{
    public class App : Application {
        public static Color TextBackground = Color.FromHex ("#FFF8E7");
        public static Color MenuText = Color.White;

        public App () {
            AppData.Instance.loadScript ();
            MainPage = new NavigationPage (new AvailableScriptsPage ());
        }
    }
}
