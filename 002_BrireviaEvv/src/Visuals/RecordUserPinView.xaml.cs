/*
 * Shows a popup that asks the user to set a sign-in PIN and, where available, to turn on
 * biometrics. The constructor sets up the given popup layout and fills the entry from the saved
 * settings. Once the entry holds at least four characters, the proceed button is enabled. Tapping
 * it saves the PIN and biometrics choice, closes the popup and runs its accept command.
 */
using System;
using Brirevia.Evv.Interfaces;
using Brirevia.Evv.Rigging;
using Plugin.Fingerprint;
using Syncfusion.XForms.Buttons;
using Syncfusion.XForms.PopupLayout;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brirevia.Evv.Visuals
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RecordUserPinView : ContentView
    {
        private readonly IAppSettings appSettings;
        private readonly SfPopupLayout parentPopupLayout;

        public RecordUserPinView(SfPopupLayout popupLayout)
        {
            appSettings = AppInfrastructure.Container.GetInstance<IAppSettings>();
            parentPopupLayout = popupLayout;
            InitializeComponent();

            // With the back button, outside taps and the close button all disabled, the proceed
            // button is the only way out of the popup.
            parentPopupLayout.ClosePopupOnBackButtonPressed = false;
            parentPopupLayout.ShowOverlayAlways = true;
            parentPopupLayout.StaysOpen = true;
            parentPopupLayout.PopupView.AutoSizeMode = AutoSizeMode.Height;
            parentPopupLayout.PopupView.SetDynamicResource(VisualElement.BackgroundColorProperty, "AppBackgroundColor");
            
            parentPopupLayout.PopupView.PopupStyle.BorderThickness = 0;
            parentPopupLayout.PopupView.PopupStyle.SetDynamicResource(PopupStyle.OverlayOpacityProperty, "AppOverlayOpacity");
            parentPopupLayout.PopupView.PopupStyle.SetDynamicResource(PopupStyle.OverlayColorProperty, "AppOverlayColor");

            parentPopupLayout.PopupView.ShowCloseButton = false;
            parentPopupLayout.PopupView.ShowFooter = false;
            parentPopupLayout.PopupView.ShowHeader = false;

            TitleLabel.Text = "To simplify logging into Caregiver, please create a PIN instead of using your user name and password each time.";
            PasswordEntry.Text = appSettings.PersistedSettings.CurrentSecurityPin;
            // A null PIN makes the length comparison false, so the status is left empty.
            StatusLabel.Text = (appSettings.PersistedSettings.CurrentSecurityPin?.Length > 0) ? "Previous value retained." : string.Empty;

            // Reading Result blocks the constructor until the availability check finishes.
            var isBiometricsAvailable = CrossFingerprint.Current.IsAvailableAsync().Result;
            BiometricsCheckBox.IsVisible = isBiometricsAvailable;
            BiometricsCheckBox.IsChecked = appSettings.PersistedSettings.IsSecurityBiometricsEnabled;
        }

        private void PasswordTextChanged(object sender, TextChangedEventArgs e)
        {
            // Null text compares false, so "123" keeps the button disabled and "1234" enables it.
            ProceedButton.IsEnabled = PasswordEntry.Text?.Length >= 4;
            StatusLabel.Text = ProceedButton.IsEnabled ? "Please remember for future" : "Must be at least 4 digits long.";
        }

        private void ProceedButtonTapped(object sender, EventArgs e)
        {
            // Disabling the whole view blocks a second tap while the values are saved.
            IsEnabled = false;
            appSettings.PersistedSettings.CurrentSecurityPin = PasswordEntry.Text;
            // An unset checkbox state is saved as false.
            appSettings.PersistedSettings.IsSecurityBiometricsEnabled = BiometricsCheckBox.IsChecked.GetValueOrDefault(false);
            parentPopupLayout.IsOpen = false;
            // The accept command runs only if one is assigned, and only after the popup has
            // closed.
            parentPopupLayout.PopupView.AcceptCommand?.Execute(null);
        }
    }
}
