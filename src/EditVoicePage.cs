using Xamarin.Forms;

namespace Theatre
{
    /// <summary>
    /// Voice editor of one role: what is typed goes straight to the role, so the Voices page's
    /// Speak uses it; a speed or pitch that is no number leaves the value as it was.
    /// </summary>
    public class EditVoicePage : ContentPage {
        public EditVoicePage (int roleIndex) {
            var role = AppData.Instance.script.roles [roleIndex];
            Title = role.name;
            BindingContext = role;
            Content = new StackLayout {
                Padding = 10,
                Children = {
                    VoiceEntry ("Language", "VoiceLanguage"),
                    VoiceEntry ("Voice name", "VoiceName"),
                    VoiceEntry ("Speed", "VoiceSpeed"),
                    VoiceEntry ("Pitch", "VoicePitch"),
                }
            };
        }

        static Entry VoiceEntry (string placeholder, string path) {
            var entry = new Entry { Placeholder = placeholder };
            entry.SetBinding (Entry.TextProperty, path, BindingMode.TwoWay);
            return entry;
        }
    }
}
