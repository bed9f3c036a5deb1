/*
 * Shows a PIN prompt inside a popup, checks each edit of the entry against the persisted security
 * PIN, and closes the host popup by running its accept or decline command. The constructor sets up
 * the popup so that the back button and taps outside it do not dismiss it, with no header, footer
 * or close button. Failed Proceed taps are counted, and the third failure declines.
 */
using Brirevia.Evv.Interfaces;
using Brirevia.Evv.Rigging;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brirevia.Evv.Visuals
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class ValidateUserPinView : ContentView

    {
        private readonly IAppSettings appSettings;
        private readonly Syncfusion.XForms.PopupLayout.SfPopupLayout parentPopupLayout;
        /// <summary>
        /// Counts failed Proceed taps; it is never reset, so the limit of three covers the whole
        /// life of this view.
        /// </summary>
        private int tryCount;

        public ValidateUserPinView(Syncfusion.XForms.PopupLayout.SfPopupLayout popupLayout)
        {
            appSettings = AppInfrastructure.Container.GetInstance<IAppSettings>();
            parentPopupLayout = popupLayout;
            tryCount = 0;

            InitializeComponent();

            parentPopupLayout.ClosePopupOnBackButtonPressed = false;
            parentPopupLayout.ShowOverlayAlways = true;
            parentPopupLayout.StaysOpen = true;
            parentPopupLayout.PopupView.AutoSizeMode = Syncfusion.XForms.PopupLayout.AutoSizeMode.Height;
            parentPopupLayout.PopupView.SetDynamicResource(BackgroundColorProperty, "AppBackgroundColor");
            parentPopupLayout.PopupView.PopupStyle.BorderThickness = 0;
            parentPopupLayout.PopupView.PopupStyle.SetDynamicResource(Syncfusion.XForms.PopupLayout.PopupStyle.OverlayOpacityProperty, "AppOverlayOpacity");
            parentPopupLayout.PopupView.PopupStyle.SetDynamicResource(Syncfusion.XForms.PopupLayout.PopupStyle.OverlayColorProperty, "AppOverlayColor");
            parentPopupLayout.PopupView.ShowCloseButton = false;
            parentPopupLayout.PopupView.ShowFooter = false;
            parentPopupLayout.PopupView.ShowHeader = false;
        }

        public bool IsValidated { get; internal set; }

        private void CancelButtonTapped(object sender, EventArgs e)
        {
            // Disabling the view first stops a repeat tap from running the decline command again
            // while the popup closes.
            IsEnabled = false;
            parentPopupLayout.IsOpen = false;
            parentPopupLayout.PopupView.DeclineCommand?.Execute(null);
        }

        private void PasswordTextChanged(object sender, TextChangedEventArgs e)
        {
            // Recomputed on every keystroke so Proceed reads the latest match; a null entry text
            // compares false against the stored PIN.
            IsValidated = appSettings.PersistedSettings.CurrentSecurityPin.Equals(PasswordEntry.Text);
        }

        private void ProceedButtonTapped(object sender, EventArgs e)
        {
            IsEnabled = false;

            if (IsValidated)
            {
                parentPopupLayout.IsOpen = false;
                parentPopupLayout.PopupView.AcceptCommand?.Execute(null);
            }
            else
            {
                tryCount++;

                // Example: the third wrong PIN makes tryCount 3, so the popup declines instead of
                // showing "Attempts: 3/3".
                if (tryCount >= 3)
                {
                    parentPopupLayout.IsOpen = false;
                    parentPopupLayout.PopupView.DeclineCommand?.Execute(null);
                }
                else
                {
                    StatusLabel.Text = $"Attempts: {tryCount}/3";
                    // Re-enabled only on the retry path, since every other path closes the popup.
                    IsEnabled = true;
                }
            }
        }
    }
}
