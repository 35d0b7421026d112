/*
 * Lets the user try out and edit the text-to-speech voice of each role in the current script.
 * ScriptVoicesEdit binds the script's roles to VoiceEditCell rows each time it appears, loading
 * and recounting the script first. It also registers itself in AppData.VoicesEditInstance. Each
 * row's Speak button reads the bound Role's voice settings. Each row's Edit button finds the
 * role's index in the script and pushes an EditVoicePage through that registered page.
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

namespace Theatre
{
    public class VoiceEditCell : ViewCell {
        StackLayout RowPanel;
        Label RoleNameLabel, LineCountLabel, WordCountLabel;
        string RoleName;
        Role CurRole;

        public VoiceEditCell () {
            RoleNameLabel = new Label { TextColor = Color.Black, WidthRequest = 220 };
            RoleNameLabel.SetBinding (Label.TextProperty, "name");
            // Only on Android does the role name wrap onto more lines within its 220-wide label.
            if (Xamarin.Forms.Device.OS == TargetPlatform.Android) {
                RoleNameLabel.LineBreakMode = LineBreakMode.WordWrap;
            }

            Button btnSpeak = new Button { Text = "Speak", WidthRequest = 80, IsEnabled = true };
            btnSpeak.Command = new Command(() => { TestSpeaking(); }); 
            Button btnEdit = new Button { Text = "Edit", WidthRequest = 60, IsEnabled = true };
            btnEdit.Command = new Command(() => { EditVoice(); });
            Utils.FormatButton (btnSpeak, App.TextBackground, "");
            Utils.FormatButton (btnEdit, App.TextBackground, "");


            RowPanel = new StackLayout {
                Padding = 5,
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = App.TextBackground,
                Children = {
                    RoleNameLabel,
                    btnSpeak,
                    btnEdit,        
                }
            };

            View = RowPanel;
        }

        /// <summary>
        /// Speaks a fixed sample sentence with the role's language, speed, pitch and voice name
        /// through the platform ITextToSpeech service. CurRole is set in OnBindingContextChanged,
        /// so this relies on the cell having been bound.
        /// </summary>
        void TestSpeaking () {
            Console.WriteLine ("-----  Speak: {0} lang:{1} speed:{2} pitch:{3} VoiceName:[{4}] ",
                RoleName, CurRole.VoiceLanguage,CurRole.VoiceSpeed, CurRole.VoicePitch, CurRole.VoiceName);
            var text = "Now is the time for all good men to come to the aid of their country";
            DependencyService.Get<ITextToSpeech>().Speak(text, CurRole.VoiceLanguage, CurRole.VoiceSpeed, CurRole.VoicePitch, CurRole.VoiceName);
        }

        void EditVoice() {
            Console.WriteLine ("Edit: " + RoleName);
            var ad = AppData.Instance;
            // RoleName was upper-cased at binding, so comparing it with each role's upper-cased
            // name makes the match case-insensitive. The first match wins; -1 opens nothing.
            int roleIndex =  ad.script.roles.FindIndex (x => x.name.ToUpper () == RoleName);
            if (roleIndex >= 0) {
                // found
                var editPage = new EditVoicePage (roleIndex);
                // A cell has no navigation stack of its own, so it pushes through the page that
                // stored itself in ad.VoicesEditInstance.
                ad.VoicesEditInstance.Navigation.PushAsync (editPage);
            }
        }

        protected override void OnBindingContextChanged() {
            base.OnBindingContextChanged();
            var item = (Role)BindingContext;
            if (item == null) {
                return;
            }
            RoleNameLabel.Text = item.name;
            RoleName = item.name.ToUpper ();
            CurRole = item;
        }
    }

    public class ScriptVoicesEdit : RightMenuWithPopupsPage {
        ListView ScriptInfoList;
        List<Role> RoleList;
        StackLayout ListHeader;
        AppData ad = AppData.Instance;
        Label RoleNameLabel;

        /// <summary>
        /// Loads the script if it is empty, recounts, then rebinds the roles with the voice-edit
        /// cell template on every appearance.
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
            ScriptInfoList.ItemTemplate = new DataTemplate (typeof(VoiceEditCell));

        }

        protected override void OnDisappearing () {

            base.OnDisappearing ();

        }


        void ShowTip() {
            ShowHTML ("H_Voices.htm");
        }

        public ScriptVoicesEdit () {
            Title = "Voices";

            var tipItem = new ToolbarItem("Tips",null, () => { ShowTip(); });
            ToolbarItems.Add(tipItem);

            var pagePanel = new StackLayout {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.White,
                Spacing = 15
            };
            // Stored before any cell can exist, because VoiceEditCell.EditVoice navigates through
            // this reference.
            ad.VoicesEditInstance = this;
            // Rows are 30 high on Android and 50 elsewhere, leaving room for the buttons.
            ScriptInfoList = new ListView { 
                RowHeight = Xamarin.Forms.Device.OS == TargetPlatform.Android ? 30 : 50
            };

            pagePanel.Children.Add (ScriptInfoList);

            DetailArea = pagePanel;
        }



    }
    
    
}
