/*
 * Shows the list of available scripts and opens the chosen one. AvailableScriptsPage fills a
 * ListView from AppData.AvailableScripts each time it appears, and each row is a SelectScriptCell
 * built from an AvailScriptInfo. Tapping a row stores that script's ID in the shared AppData,
 * loads the script and pushes ScriptInfoPage, which reads the same AppData state.
 */
using System;
using Xamarin.Forms;
using Xfinium.Pdf;
using Xfinium.Pdf.Advanced;
using Xfinium.Pdf.Graphics;
using Xfinium.Pdf.ColorSpaces;
using Xamarin.Forms.Internals;
using Plugin.InAppBilling;

namespace Theatre
{
    class SelectScriptCell : ViewCell {
        Label nameLabel;
        Label idLabel;
        StackLayout layout;
        public SelectScriptCell () {
            nameLabel = new Label { 
                VerticalOptions = LayoutOptions.Center,
                TextColor = Color.Black,
                HorizontalOptions = LayoutOptions.Fill
            };
            idLabel = new Label { 
                VerticalOptions = LayoutOptions.Center,
                TextColor = Color.Black,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            idLabel.FontSize = 12;

            nameLabel.SetBinding (Label.TextProperty, "Name");

            layout = new StackLayout {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness (10, 10, 10, 10),
                Children = {
                    nameLabel,
                    idLabel
                }
            };

            View = layout;
        }
        /// <summary>
        /// Fills the labels from the bound AvailScriptInfo. The ID label stays blank when the
        /// trimmed name equals the trimmed ID, or when the ID is the sample script's ID. For
        /// example, name "Hamlet" with ID "Hamlet" shows only the name, while a different ID is
        /// shown at the row's right end.
        /// </summary>
        protected override void OnBindingContextChanged() {
            base.OnBindingContextChanged();
 
            if (BindingContext != null) {
                var item = (AvailScriptInfo)BindingContext;
                nameLabel.Text = item.Name;
                if (item.Name.Trim () == item.ID.Trim() || item.ID.Trim () == AppData.Instance.SampleScriptId) {
                    idLabel.Text = "";
                    nameLabel.TextColor = Color.Black;
                } else {
                    idLabel.Text = item.ID;
                    nameLabel.TextColor = Color.Black;
                }
            }
        }
    }




    public class AvailScriptInfo {
        public string ID { get; set; }

        public string Name { get; set; }

        public bool ContainsScript { get; set; }
    }

    /// <summary>
    /// The start page: the available scripts; selecting one makes it current and opens its info.
    /// </summary>
    public class AvailableScriptsPage : RightMenuWithPopupsPage {
        ListView ScriptList;
        AppData ad = AppData.Instance;

        /// <summary>
        /// Reloads the list from AppData each time the page shows, so the list is rebuilt when the
        /// user returns from a page pushed on top.
        /// </summary>
        protected override void OnAppearing () {
            base.OnAppearing ();
            ScriptList.ItemsSource = ad.AvailableScripts ();
        }

        public AvailableScriptsPage () {
            Title = "Scripts";
            ScriptList = new ListView { ItemTemplate = new DataTemplate (typeof(SelectScriptCell)) };
            ScriptList.ItemTapped += (sender, e) => {
                // The tapped ID is stored before loading, because ScriptInfoPage reads ad.scriptID
                // and ad.script when it is constructed.
                ad.scriptID = ((AvailScriptInfo)e.Item).ID;
                ad.loadScript ();
                Navigation.PushAsync (new ScriptInfoPage ());
            };
            DetailArea = ScriptList;
        }
    }

}
