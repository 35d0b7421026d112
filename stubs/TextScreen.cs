// Stand-in for the phone's screen: prints the top page as text and taps what a command names,
// showing pages to Forms (IsPlatformEnabled, Appearing, Disappearing) as a platform would.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Stubs
{
    public class TextScreen {
        Application app;
        Page shown;
        public List<string> Alerts = new List<string> ();

        public TextScreen (Application app) {
            this.app = app;
            MessagingCenter.Subscribe<Page, AlertArguments> (this, Page.AlertSignalName, (page, alert) => {
                if (app != Application.Current) {
                    return;
                }
                Console.WriteLine ("! " + alert.Title + ": " + alert.Message);
                Alerts.Add (alert.Message);
                // Answers each alert at once as if its button were pressed, giving false, where a
                // phone waits for the user to tap.
                alert.SetResult (false);
            });
        }

        // Shows the page on top: the modal popup, else the navigation page's current page.
        public Page Show () {
            var nav = app.MainPage.Navigation;
            // A page appears only when Render or Do next asks for it, not as soon as it is pushed,
            // so Appearing fires later than on a phone.
            var top = nav.ModalStack.Count > 0 ? nav.ModalStack.Last () : nav.NavigationStack.Last ();
            if (top != shown) {
                shown?.SendDisappearing ();
                shown = top;
                top.IsPlatformEnabled = true;
                top.SendAppearing ();
            }
            return top;
        }

        public string Render () {
            var page = Show ();
            var text = new StringBuilder ("== " + page.Title + " ==\n");
            text.AppendLine (string.Join (" ", page.ToolbarItems.Select (x => "[" + x.Text + "]")));
            foreach (var element in Walk (page)) {
                if (element is ListView list) {
                    int n = 0;
                    foreach (ViewCell cell in list.TemplatedItems) {
                        text.AppendLine (++n + ". " + string.Join ("  ", Walk (cell.View).Select (Describe).Where (x => x != "")));
                    }
                } else if (Describe (element) != "") {
                    text.AppendLine (Describe (element));
                }
            }
            return text.ToString ();
        }

        // back; N (select row N); N Text (tap that button in row N); Placeholder = value; Text (tap).
        public void Do (string command) {
            var page = Show ();
            var nav = app.MainPage.Navigation;
            var words = command.Split (new [] { ' ' }, 2);
            var typed = command.Split (new [] { " = " }, 2, StringSplitOptions.None);
            if (command == "back") {
                if (nav.ModalStack.Count > 0) {
                    nav.PopModalAsync ();
                } else {
                    nav.PopAsync ();
                }
            } else if (typed.Length == 2) {
                Walk (page).OfType<Entry> ().First (x => x.Placeholder == typed [0]).Text = typed [1];
            } else if (int.TryParse (words [0], out int row)) {
                var list = Walk (page).OfType<ListView> ().First ();
                var cell = list.TemplatedItems [row - 1];
                if (words.Length == 1) {
                    list.NotifyRowTapped (row - 1, cell);
                } else {
                    Tap (((ViewCell)cell).View, words [1]);
                }
            } else {
                var item = page.ToolbarItems.FirstOrDefault (x => x.Text == command);
                if (item != null) {
                    ((IMenuItemController)item).Activate ();
                } else {
                    Tap (page, command);
                }
            }
            Show ();
        }

        static void Tap (Element view, string text) {
            Walk (view).OfType<Button> ().First (x => x.Text == text).SendClicked ();
        }

        static IEnumerable<Element> Walk (Element element) {
            yield return element;
            if (!(element is ListView)) {
                foreach (var child in ((IElementController)element).LogicalChildren) {
                    foreach (var descendant in Walk (child)) {
                        yield return descendant;
                    }
                }
            }
        }

        static string Describe (Element element) {
            switch (element) {
                case Label label when !string.IsNullOrWhiteSpace (label.Text):
                    var color = label.TextColor;
                    return label.Text.Trim () + (color == Color.Black || color.IsDefault ? "" : " (" + (color == Color.Red ? "red" : color.ToHex ()) + ")");
                case Button button:
                    return "[" + button.Text + "]";
                case Entry entry:
                    return entry.Placeholder + ": " + entry.Text;
                case WebView web:
                    // Prints the HTML with its tags and blank lines removed, where a phone's
                    // WebView renders it.
                    return Regex.Replace (((HtmlWebViewSource)web.Source).Html, @"<[^>]+>|\n\s*\n", "").Trim ();
                default:
                    return "";
            }
        }
    }
}
