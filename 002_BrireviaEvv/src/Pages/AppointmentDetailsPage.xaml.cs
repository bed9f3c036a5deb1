using Brirevia.Essentials.Xam.Events;
using Brirevia.Evv.Bindables;
using Brirevia.Evv.Interfaces;
using Brirevia.Evv.Rigging;
using Brirevia.Evv.Services;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brirevia.Evv.Pages
{
	/// <summary>
	/// Displays appointment information.
	/// </summary>
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AppointmentDetailsPage : FormsControls.Base.AnimationPage
	{
		private readonly DateTime startTime;
        private readonly Essentials.Interfaces.IAppLogger appLogger;
        private readonly IAppSettings appSettings;

        /// <summary>
        /// Initializes the component.
        /// </summary>
        /// <param name="mobileAppointmentBindable">The see <see cref="MobileAppointmentBindable" />.</param>
        public AppointmentDetailsPage(MobileAppointmentBindable mobileAppointmentBindable)
        {
            InitializeComponent();
                        
            // AppointmentDetailsCard is the x:Name element created by InitializeComponent, so this
            // binding must come after that call or the field is still null.
            AppointmentDetailsCard.BindingContext = mobileAppointmentBindable;            

            // Resolved from the shared container rather than passed in, so callers only supply the
            // appointment.
            appLogger = AppInfrastructure.Container.GetInstance<Essentials.Interfaces.IAppLogger>();
            appSettings = AppInfrastructure.Container.GetInstance<IAppSettings>();
			// Taken once at construction, so the reported viewing length counts from page
			// creation, not from when the page appeared.
			startTime = DateTime.Now;
		}

		/// <summary>
		/// Returns to the previous page when the back arrow is tapped.
		/// </summary>
		/// <param name="sender">The Back button.</param>
		/// <param name="e">The tap event.</param>
		async void BackTapped(object sender, EventArgs e)
        {
            // Disable the control
            IsEnabled = false;

            // Log viewing and length of viewing the page
            MessagingCenter.Send<object, PageViewedEventArgs>(
				this,
				"XamarinPageViewed",
				new PageViewedEventArgs(
					GetType().Name,
					"Successful",
					(DateTimeOffset.Now - startTime).TotalSeconds));
			
            // Back to the previous page.
			await Navigation.PopAsync();

            // Re-enabled after the pop completes, so a second tap while navigation is in progress
            // cannot send another page-viewed message or pop a second page.
            IsEnabled = true;
		}
	}
}
