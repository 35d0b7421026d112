using System;
using System.IO;
using Xamarin.Forms;

namespace Theatre
{
    /// <summary>
    /// Base of the app's pages: DetailArea is the page's content, the right-hand menu opens the
    /// Scripts, Script Info and Voices pages, and help files show in a popup.
    /// </summary>
    public class RightMenuWithPopupsPage : ContentPage {
        public View DetailArea {
            get { return Content; }
            set { Content = value; }
        }

        public RightMenuWithPopupsPage () {
            AddMenuItem ("Scripts", () => new AvailableScriptsPage ());
            AddMenuItem ("Script Info", () => new ScriptInfoPage ());
            AddMenuItem ("Voices", () => new ScriptVoicesEdit ());
        }

        void AddMenuItem (string text, Func<Page> newPage) {
            ToolbarItems.Add (new ToolbarItem (text, null, () => { Navigation.PushAsync (newPage ()); }, ToolbarItemOrder.Secondary));
        }

        public void SetupPageTips (string htm) {
            ToolbarItems.Add (new ToolbarItem ("Tips", null, () => { ShowHTML (htm); }));
        }

        /// <summary>
        /// Shows the help file htm, embedded in the app, in a popup.
        /// </summary>
        public void ShowHTML (string htm) {
            using (var reader = new StreamReader (typeof(RightMenuWithPopupsPage).Assembly.GetManifestResourceStream (htm))) {
                var html = new HtmlWebViewSource { Html = reader.ReadToEnd () };
                Navigation.PushModalAsync (new ContentPage { Title = "Tips", Content = new WebView { Source = html } });
            }
        }
    }
}
