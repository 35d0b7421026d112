using Xamarin.Forms;

namespace Theatre
{
    public static class Utils {
        static Color ButtonColor = Color.FromHex ("#5C3D2E");

        /// <summary>
        /// Gives a button the app's look: textColor on the darker button colour, and the named
        /// image when one is given.
        /// </summary>
        public static void FormatButton (Button btn, Color textColor, string image) {
            btn.TextColor = textColor;
            btn.BackgroundColor = ButtonColor;
            if (image != "") {
                btn.ImageSource = image;
            }
        }
    }
}
