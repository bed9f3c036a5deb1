using System.Threading.Tasks;
using Brirevia.Essentials.Interfaces;
using Xamarin.Forms;

namespace Brirevia.Essentials.Xam.Extended.Visuals
{
    /// <summary>
    /// A popup that shows a message with one button.
    /// </summary>
    public class NorrovioMessageBox : NorrovioDialogBox
    {
        private NorrovioMessageBox(string title, string message, string buttonText, string iconFontFamily, string iconGlyph, Color? iconColor)
            : base(title, message, null, buttonText, null, iconFontFamily, iconGlyph, iconColor)
        {
        }

        /// <summary>
        /// Shows the message and completes with Successful when the user taps <paramref name="buttonText"/>.
        /// </summary>
        public static Task<IResponse> ShowAsync(string title, string message, string buttonText = "Ok",
            string iconFontFamily = null, string iconGlyph = null, Color? iconColor = null)
        {
            return new NorrovioMessageBox(title, message, buttonText, iconFontFamily, iconGlyph, iconColor).OpenAsync();
        }
    }
}
