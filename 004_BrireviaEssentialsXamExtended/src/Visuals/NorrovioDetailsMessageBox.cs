using System.Threading.Tasks;
using Brirevia.Essentials.Interfaces;
using Xamarin.Forms;

namespace Brirevia.Essentials.Xam.Extended.Visuals
{
    /// <summary>
    /// A popup that shows a message and its details with one button.
    /// </summary>
    public class NorrovioDetailsMessageBox : NorrovioDialogBox
    {
        private NorrovioDetailsMessageBox(string title, string message, string details, string buttonText, string iconFontFamily,
            string iconGlyph, Color? iconColor, bool isDetailsCollapsible, bool isDetailsInitiallyCollapsed, bool canCopyDetailsToClipboard)
            : base(title, message, details, buttonText, null, iconFontFamily, iconGlyph, iconColor, isDetailsCollapsible,
                isDetailsInitiallyCollapsed, canCopyDetailsToClipboard)
        {
        }

        /// <summary>
        /// Shows the message and its details, which the user can expand and collapse when
        /// <paramref name="isDetailsCollapsible"/> and copy when <paramref name="canCopyDetailsToClipboard"/>, and
        /// completes with Successful when the user taps <paramref name="buttonText"/>.
        /// </summary>
        public static Task<IResponse> ShowAsync(string title, string message, string details = null, string buttonText = "Ok",
            string iconFontFamily = null, string iconGlyph = null, Color? iconColor = null, bool isDetailsCollapsible = false,
            bool isDetailsInitiallyCollapsed = false, bool canCopyDetailsToClipboard = false)
        {
            return new NorrovioDetailsMessageBox(title, message, details, buttonText, iconFontFamily, iconGlyph, iconColor,
                isDetailsCollapsible, isDetailsInitiallyCollapsed, canCopyDetailsToClipboard).OpenAsync();
        }
    }
}
