using FormsControls.Base;
using Brirevia.Evv.Data.Location;
using Brirevia.Evv.Services;
using Brirevia.Evv.Services.Location.GoogleMaps;
using Brirevia.Mobile.Repository;
using Brirevia.Mobile.Security;
using Syncfusion.XForms.Buttons;
using System;
using System.Linq;
using System.Threading.Tasks;
using Brirevia.Evv.Validations;
using Brirevia.Evv.Resources;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;
using Brirevia.Mobile.Security.Authentication;
using Brirevia.Mobile.Core.Notifications.Custom;
using Brirevia.Mobile.CoreMock;
using Brirevia.Notification.Xamarin.Forms.View;
using Brirevia.Evv.Models;

namespace Brirevia.Evv.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VisitClockInPage : AnimationPage
    {
        readonly VisitClockInViewModel viewModel;

        #region Constructor

        public VisitClockInPage()
        {
            InitializeComponent();

            this.viewModel = new VisitClockInViewModel(this.Navigation);
            this.BindingContext = this.viewModel;

            var loginInfoActual = RepositoryData.GetCouchbaseRepository(LoginViewModel.secretKey);
            // Only the first stored SignatureConfirmationNote is read; any further records are
            // ignored.
            var checkSignatureRepository = loginInfoActual.GetList(typeof(SignatureConfirmationNote).Name).AsNoTracking().FirstOrDefault();
            // When no SignatureConfirmationNote record exists, ClearSignatureStatus is set to an
            // empty string rather than left null.
            viewModel.ClearSignatureStatus = checkSignatureRepository != null ? checkSignatureRepository.GetValue(nameof(SignatureConfirmationNote.IsClearSign)) : string.Empty;
        }

        #endregion Constructor

        #region Event Handlers

        /// <summary>Button click event handler</summary>
        public async void Button_Clicked(object sender, EventArgs e)
        {
            await Task.Delay(DesignTimeLibrary.animationDelay);
            // The start button is hidden and the busy indicator shown before the visit starts, so
            // a second tap cannot start it again while the call runs.
            this.StartVisitButton.IsVisible = false;
            this.StartVisitBusyIndicator.IsVisible = true;
            this.StartVisitBusyIndicator.IsBusy = true;

            var item = sender as SfButton;

            // StartVisitAsync runs only when the tapped button's binding context is a
            // VisitClockInViewModel; otherwise the busy indicator stays shown.
            if (item.BindingContext is VisitClockInViewModel visitClockInModel)
            {
                await this.viewModel.StartVisitAsync();
            }
        }

        /// <summary>Button click event handler</summary>
        public async void ActualVisitTimeButton_Clicked(object sender, EventArgs e)
        {
            // The grid's visibility is the toggle state: visible means an actual start time is
            // being edited, so this tap clears it.
            if (this.EditActualStartTimeGrid.IsVisible)
            {
                this.EditActualStartTimeGrid.IsVisible = false;
                this.ActualVisitTimeButton.Text = string.Empty;
                this.ActualVisitTimeButton.IconImageSource = Application.Current.Resources["plusCircleIconWhite"] as FontImageSource;
                await Task.Delay(DesignTimeLibrary.animationDelay);
                // Errors are cleared after the delay so the collapse animation can finish first.
                this.viewModel.ClearErrors();
            }
            else
            {
                this.EditActualStartTimeGrid.IsVisible = true;
                this.ActualVisitTimeButton.Text = AppResources.VisitClockInClearText;
                this.ActualVisitTimeButton.IconImageSource = Application.Current.Resources["minusCircleIcon"] as FontImageSource;
                await Task.Delay(DesignTimeLibrary.animationDelay);
                // Reopening the editor restores the saved start permission, since the edited time
                // may have changed CanStart.
                this.viewModel.CanStart = this.viewModel.CanStartSaved;
            }
        }

        #endregion Event Handlers
    }
}
