/*
 * Shows a title and a block of text, with an optional button that copies the text to the clipboard
 * and can encrypt it first. When pushed normally, the back tap pops the page. DisplayModalAsync
 * instead pushes it modally, awaits a TaskCompletionSource that GetPromise creates and the back
 * tap completes, then pops it. That path needs the push, then GetPromise, then the await, in that
 * order.
 */
using FormsControls.Base;
using Brirevia.Essentials.Interfaces;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brirevia.Essentials.Xam.Extended.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FullTextPage : AnimationPage
    {
        private readonly IEncryptor encryptor;
        private readonly bool encryptToClipboardContents;
        /// <summary>
        /// True selects modal mode, where BackTapped completes the promise instead of popping the
        /// page itself.
        /// </summary>
        private readonly bool isStatic;
        /// <summary>
        /// Only GetPromise creates this, so it stays null until the modal flow has started waiting.
        /// </summary>
        private TaskCompletionSource<bool> taskCompletionSource;

        public FullTextPage(
                string title,
                string text,
                bool isStatic = false,
                bool canCopyToClipboard = false,
                bool encryptToClipboardContents = false,
                IEncryptor encryptor = null
            )
        {
            this.isStatic = isStatic;
            this.encryptToClipboardContents = encryptToClipboardContents;
            this.encryptor = encryptor;
            this.InitializeComponent();
            // A null, empty or whitespace title falls back to "License".
            this.TitleLabel.Text = string.IsNullOrWhiteSpace(title) ? "License" : title;
            this.TextLabel.Text = text;
            this.CopyToClipBoardButton.IsVisible = canCopyToClipboard;
        }

        public static async Task<bool> DisplayModalAsync(
                    INavigation navigation,
                    string title,
                    string text,
                    bool canCopyToClipboard = false,
                    bool encryptToClipboardContents = false,
                    IEncryptor encryptor = null
            )
        {
            try
            {
                var page = new FullTextPage(title, text, true, canCopyToClipboard, encryptToClipboardContents, encryptor);

                // The page is pushed before GetPromise runs, so a back tap landing in between
                // finds no TaskCompletionSource in modal mode and does nothing.
                await navigation.PushModalAsync(page, true);
                // this waits for someone to call TaskCompletionSource.SetResult()
                var result = await page.GetPromise();

                await navigation.PopModalAsync();
                return result;
            }
            catch (Exception x)
            {
                // A failure while pushing, waiting or popping is rethrown as a new Exception that
                // carries only the original message.
                throw new Exception($"Error in FullTextPage.DisplayModalAsync({x.Message})");
            }
        }

        private async void BackTapped(object sender, EventArgs e)
        {
            if (this.isStatic)
            {
                // In modal mode this only completes the promise; DisplayModalAsync does the pop.
                // A second tap before the page closes finds the promise completed and does nothing.
                this.taskCompletionSource?.TrySetResult(true);
            }
            else
            {
                await this.Navigation.PopAsync(true);
            }
        }

        private async void CopyToClipBoardButtonTapped(object sender, EventArgs e)
        {
            string text = this.TextLabel.Text;

            // Encryption runs only when it was requested, an encryptor was given and the text has
            // visible characters; otherwise the label's text is copied unchanged.
            if (this.encryptToClipboardContents && !string.IsNullOrWhiteSpace(text) && this.encryptor != null)
            {
                text = this.encryptor.Encrypt(text, null).Value;
            }

            await Clipboard.SetTextAsync(text);
        }

        private Task<bool> GetPromise()
        {
            // Each call replaces the source, so BackTapped can complete only the one returned
            // last.
            this.taskCompletionSource = new TaskCompletionSource<bool>();
            return this.taskCompletionSource.Task;
        }
    }
}
