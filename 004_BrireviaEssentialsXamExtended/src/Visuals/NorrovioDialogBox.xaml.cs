using System;
using System.Threading.Tasks;
using Brirevia.Essentials.Enumerations;
using Brirevia.Essentials.Interfaces;
using Brirevia.Essentials.Rigging;
using Syncfusion.XForms.PopupLayout;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brirevia.Essentials.Xam.Extended.Visuals
{
    /// <summary>
    /// A popup that shows a title, a message, optional details and an optional icon, and waits for the user to tap
    /// the accept button or the cancel button.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NorrovioDialogBox : SfPopupLayout
    {
        private TaskCompletionSource<IResponse> taskCompletionSource;

        /// <summary>
        /// Builds the popup; a null <paramref name="cancelText"/> hides the cancel button, null
        /// <paramref name="details"/> the details and a null <paramref name="iconGlyph"/> the icon.
        /// </summary>
        protected NorrovioDialogBox(string title, string message, string details, string acceptText, string cancelText,
            string iconFontFamily, string iconGlyph, Color? iconColor, bool isDetailsCollapsible = false,
            bool isDetailsInitiallyCollapsed = false, bool canCopyDetailsToClipboard = false)
        {
            Title = title;
            Message = message;
            Details = details;
            AcceptText = acceptText;
            CancelText = cancelText;
            IconFontFamily = iconFontFamily;
            IconGlyph = iconGlyph;
            IconColor = iconColor ?? Color.Default;
            IsDetailsCollapsible = isDetailsCollapsible;
            // Details that cannot be collapsed are always shown.
            IsDetailsExpanded = !(isDetailsCollapsible && isDetailsInitiallyCollapsed);
            CanCopyDetailsToClipboard = canCopyDetailsToClipboard;
            BindingContext = this;
            InitializeComponent();
        }

        public string AcceptText { get; }

        public bool CanCopyDetailsToClipboard { get; }

        public string CancelText { get; }

        public string Details { get; }

        public bool HasCancel => CancelText != null;

        public bool HasDetails => Details != null;

        public bool HasIcon => IconGlyph != null;

        public Color IconColor { get; }

        public string IconFontFamily { get; }

        public string IconGlyph { get; }

        public bool IsDetailsCollapsible { get; }

        public bool IsDetailsExpanded { get; }

        public string Message { get; }

        public string Title { get; }

        /// <summary>
        /// Shows the dialog and completes with Successful when the user taps <paramref name="acceptText"/>, or with
        /// Cancelled when the user taps <paramref name="cancelText"/>.
        /// </summary>
        public static Task<IResponse> ShowAsync(string title, string message, string acceptText, string cancelText,
            string iconFontFamily, string iconGlyph, Color iconColor)
        {
            return new NorrovioDialogBox(title, message, null, acceptText, cancelText, iconFontFamily, iconGlyph, iconColor).OpenAsync();
        }

        /// <summary>
        /// Shows the popup and returns the promise that a button tap completes.
        /// </summary>
        protected Task<IResponse> OpenAsync()
        {
            Show();
            taskCompletionSource = new TaskCompletionSource<IResponse>();
            return taskCompletionSource.Task;
        }

        private void CancelButtonTapped(object sender, EventArgs e)
        {
            // The IsOpen check lets only the first tap complete the task.
            if (IsOpen)
            {
                IsOpen = false;
                taskCompletionSource.SetResult(new Response(ExecutionStatus.Cancelled, "User tapped " + CancelText + "."));
            }
        }

        private async void CopyButtonTapped(object sender, EventArgs e)
        {
            await Clipboard.SetTextAsync(Details);
        }

        private void OkButtonTapped(object sender, EventArgs e)
        {
            if (IsOpen)
            {
                IsOpen = false;
                taskCompletionSource.SetResult(new Response(ExecutionStatus.Successful, "User tapped " + AcceptText + "."));
            }
        }
    }
}
