/*
 * Shows the current script's details: its ID, an optional last-updated date, an optional
 * expiration line and a table of roles with their line and word counts. Each time the page appears
 * it loads the script from AppData if it has no lines, recounts, and binds the roles to
 * ScriptInfoCell rows. Scripts whose ID doesn't start with "000-" also get an expiration label and
 * a button. The button calls AppData.CheckExpirationData and then redraws the label from AppData's
 * performance data.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xfinium.Pdf;
using Xfinium.Pdf.Advanced;
using Xfinium.Pdf.Graphics;
using Xfinium.Pdf.ColorSpaces;
using Xamarin.Forms.Internals;
using Plugin.InAppBilling;
using System.Globalization;

namespace Theatre
{
    /// <summary>
    /// One row of the role table: name, line count and word count in widths of 150, 60 and 60,
    /// which match the page's header labels.
    /// </summary>
    public class ScriptInfoCell : ViewCell {
        StackLayout RowPanel;
        Label RoleNameLabel;
        Label LineCountLabel;
        Label WordCountLabel;

        public ScriptInfoCell () {
            RoleNameLabel = new Label { WidthRequest = 150, TextColor = Color.Black };
            RoleNameLabel.SetBinding (Label.TextProperty, "name");

            LineCountLabel = new Label { WidthRequest = 60, XAlign = TextAlignment.Center, TextColor = Color.Black };
            LineCountLabel.SetBinding (Label.TextProperty, "lineCnt");

            WordCountLabel = new Label { WidthRequest = 60, XAlign = TextAlignment.Center, TextColor = Color.Black };
            WordCountLabel.SetBinding (Label.TextProperty, "wordCnt");

            RowPanel = new StackLayout {
                Padding = 5,
                Orientation = StackOrientation.Horizontal,
                BackgroundColor = App.TextBackground,
                Children = {
                    RoleNameLabel,
                    LineCountLabel,
                    WordCountLabel,                    
                }
            };

            View = RowPanel;
        }

        /// <summary>
        /// Sets the texts directly from the bound Role as well as through the bindings. A null
        /// context returns early and leaves the row as it was.
        /// </summary>
        protected override void OnBindingContextChanged() {
            base.OnBindingContextChanged();
            var item = (Role)BindingContext;
            if (item == null) {
                return;
            }
            RoleNameLabel.Text = item.name;
            LineCountLabel.Text = item.lineCnt.ToString ();
            // The "#,#" pattern groups thousands with commas whatever the device culture, so 12345
            // becomes "12,345". A count of 0 formats to an empty string because '#' drops
            // insignificant zeros, and the next check puts "0" back.
            WordCountLabel.Text = item.wordCnt.ToString ("#,#",CultureInfo.InvariantCulture);
            if (WordCountLabel.Text.Trim () == "") {
                WordCountLabel.Text = "0";
            }
        }
    }

    public class ScriptInfoPage : RightMenuWithPopupsPage {
        ListView ScriptInfoList;
        List<Role> RoleList;
        StackLayout ListHeader;
        AppData ad = AppData.Instance;
        Label RoleNameLabel, LineCountLabel, WordCountLabel;
        Button btnCheckExpire;
		Label lblExpirationDate;

        /// <summary>
        /// Loads the current script if it has no lines yet, then recounts before the roles are
        /// bound, so the table is rebuilt on every appearance.
        /// </summary>
        protected override void OnAppearing () {
            base.OnAppearing ();
            Console.WriteLine ("InfoPage  Appearing");

            if (ad.script.lines.Count == 0) {
                ad.loadScript ();
            }

            ad.script.CountLines ();

            RoleList = ad.script.roles;

            ScriptInfoList.ItemsSource = RoleList;
            ScriptInfoList.ItemTemplate = new DataTemplate (typeof(ScriptInfoCell));



        }

        protected override void OnDisappearing () {
           
            base.OnDisappearing ();
         
        }

        public ScriptInfoPage () {
            Title = "Script Info";

            var pagePanel = new StackLayout {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = App.TextBackground,
                Spacing = 15
            };


            // The update line is added only when ScriptUpdateVersion is non-empty, parses as a
            // date and falls after 2010. Otherwise dateUpdated stays null and is left out of the
            // layout. "f" gives the long date with a short time.
            Label dateUpdated = null;
            DateTime dt;
            if (ad.script.ScriptUpdateVersion != ""
                && DateTime.TryParse (ad.script.ScriptUpdateVersion, out dt)
                && dt.Year > 2010) {
                string udText = "    Updated: " + dt.ToString ("f");
                dateUpdated = new Label {
                    Text = udText,
                    TextColor = Color.Black
                };
            }


            Label scriptIDLabel =  new Label {
                Text = "    ID: " + ad.scriptID,
                TextColor = Color.Black
            };


            // Header labels use the same widths as the ScriptInfoCell columns, so each heading
            // sits above its values.
            RoleNameLabel = new Label { WidthRequest = 150, Text = "Role", TextColor = Color.Black };
            LineCountLabel = new Label { WidthRequest = 60, XAlign = TextAlignment.Center, Text = "Lines", TextColor = Color.Black };
            WordCountLabel = new Label { WidthRequest = 60, XAlign = TextAlignment.Center, Text = "Words", TextColor = Color.Black };

            ListHeader = new StackLayout {
                Padding = 5,
                Orientation = StackOrientation.Horizontal,
                Children = {
                    RoleNameLabel,
                    LineCountLabel,
                    WordCountLabel,                    
                }
            };

            ScriptInfoList = new ListView { 
                RowHeight = 30,
                BackgroundColor = App.TextBackground
            };

            // Expiration controls are built only for IDs not starting with "000-" (ordinal,
            // case-sensitive). For other IDs both fields stay null, which ShowExpirationData and
            // the layout code below check for.
            if (!ad.scriptID.StartsWith ("000-", StringComparison.Ordinal)) {
                btnCheckExpire = new Button {
                    Text = "Check Script Expiration",
                    Command = new Command (() => { CheckExpiration (); })
                };
                Utils.FormatButton (btnCheckExpire, App.MenuText, "");

                lblExpirationDate = new Label ();
                ShowExpirationData ();
            }

            // Children stack top to bottom: ID, optional update date, optional expiration, header,
            // role list, optional button.
            pagePanel.Children.Add (scriptIDLabel);
            if (dateUpdated != null) {
                pagePanel.Children.Add (dateUpdated);
            }
            if (lblExpirationDate != null) {
                pagePanel.Children.Add (lblExpirationDate);
            }
            pagePanel.Children.Add (ListHeader);
            pagePanel.Children.Add (ScriptInfoList);
	        if (btnCheckExpire != null) {
                pagePanel.Children.Add(btnCheckExpire);
            }

            SetupPageTips ("H_ScriptInfo.htm");
            DetailArea = pagePanel;
        }

        /// <summary>
        /// Writes the expiration line from ad.Performance.ProductionExpiration. When
        /// ad.CheckForExpiration is false, or the date is empty or doesn't parse, the label keeps
        /// its current text, which is empty at first. A date before now shows red "Expired:",
        /// otherwise black "Expires:", followed by the long date pattern "D".
        /// </summary>
        void ShowExpirationData() {
            if (lblExpirationDate == null) return;
            string lde = ad.Performance.ProductionExpiration;
            if (! ad.CheckForExpiration) lde = "";
            if (lde != "") {
                DateTime dte;
                if (DateTime.TryParse(lde, out dte)) {
                    if (dte < DateTime.Now) {
                        lblExpirationDate.TextColor = Color.Red;
                        lblExpirationDate.Text = "    Expired: ";
                    } else {
                        lblExpirationDate.TextColor = Color.Black;
                        lblExpirationDate.Text = "    Expires: ";
                    }
                    lblExpirationDate.Text += dte.ToString ("D");
                }
            }
        }

        /// <summary>
        /// Runs from the button's Command. The label is redrawn only after CheckExpirationData has
        /// finished, so it reflects AppData as that call left it.
        /// </summary>
        async void CheckExpiration () {
            await ad.CheckExpirationData(this, true);
            ShowExpirationData();
        }

    }
    
    
}
