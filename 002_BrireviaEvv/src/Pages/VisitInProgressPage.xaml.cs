/*
 * Shows an EVV visit that is already clocked in: appointment details, the visit's tasks and
 * comments across three tabs, the clock-in time and a running duration. The constructor resolves
 * services from the app container and fills the controls. OnAppearing and OnDisappearing pair a
 * "DisplayClockOutVisual" subscription with a half-second timer, both gated by isTimerEnabled.
 * Going back saves the visit into the local "EvvVisits" store, keyed by the appointment ID. Undo
 * deletes that local record, queues an "UndoEvvVisit" message for the services API, returns to the
 * root page and then tries to submit the queued messages.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using FormsControls.Base;
using Brirevia.Essentials.CareFabric.Cdm.Entities;
using Brirevia.Evv.Bindables;
using Brirevia.Evv.Enumerations;
using Brirevia.Evv.Interfaces;
using Brirevia.Evv.Rigging;
using Brirevia.Evv.Services;
using Brirevia.Essentials.Enumerations;
using Brirevia.Essentials.Rigging;
using Brirevia.Essentials.Xam.Events;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Brirevia.Essentials.CareFabric.Sdk.Rigging;
using Brirevia.Essentials.Interfaces;
using Brirevia.Essentials.Xam.Extended.Visuals;
using Xamarin.Essentials;
using Extensions = Brirevia.Essentials.Rigging.Extensions;
using Environment = System.Environment;

namespace Brirevia.Evv.Pages
{
	/// <summary>
	///     Page to display details about an EVV visit in progress.
	/// </summary>
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class VisitInProgressPage : AnimationPage
	{
		// Declarations.
		private readonly IAppLogger appLogger;
		private readonly IAppSettings appSettings;
		private readonly EvvVisit evvVisit;
		private readonly ILocalDataService localDataService;
		private readonly MobileAppointmentBindable mobileAppointmentBindable;
		private readonly ISerializer serializer;
		/// <summary>
		/// Captured when the page is built. Page-view events and the undo log entry subtract it
		/// from the current time to report seconds spent on the page.
		/// </summary>
		private readonly DateTime startTime;
		private readonly SystemService systemService;
		/// <summary>
		/// Set in OnAppearing and cleared in OnDisappearing. UpdateVisitDuration writes nothing
		/// while it is false, so a hidden page never updates its duration label.
		/// </summary>
		private bool isTimerEnabled;
		/// <summary>
		/// Starts from the global EVV configuration, or false if that is absent. A non-null
		/// override on the appointment replaces it.
		/// </summary>
		private readonly bool enforceClockInDayMustMatchScheduledStartDay;

		/// <summary>
		///     Initializes a new instance of the <see cref="VisitInProgressPage" /> class.
		/// </summary>
		/// <param name="mobileAppointmentBindable">An instance of <see cref="MobileAppointmentBindable" /> containing the details about the appointment being clocked into.</param>
		/// <param name="evvVisit">An instance of <see cref="EvvVisit" /> containing data about the visit.</param>
		public VisitInProgressPage(MobileAppointmentBindable mobileAppointmentBindable, EvvVisit evvVisit)
		{
			// Every service comes from the shared container, so these registrations must exist
			// before the page is constructed.
			this.appLogger = AppInfrastructure.Container.GetInstance<IAppLogger>();
			this.appSettings = AppInfrastructure.Container.GetInstance<IAppSettings>();
			this.localDataService = AppInfrastructure.Container.GetInstance<ILocalDataService>();
			this.serializer = AppInfrastructure.Container.GetInstance<ISerializer>();
			this.systemService = AppInfrastructure.Container.GetInstance<SystemService>();

			this.mobileAppointmentBindable = mobileAppointmentBindable;
			this.evvVisit = evvVisit;

			// Must run before any named control below is touched, because the XAML-generated
			// fields are assigned here.
			InitializeComponent();
			AppointmentDetailsCard.BindingContext = this.mobileAppointmentBindable;
			// Each visit task is projected into a bindable for the list. Tasks is dereferenced
			// directly, so it must not be null.
			TasksListView.ItemsSource = this.evvVisit.Tasks.Select(CreateTaskBindable).ToList();
			// The null-conditional chain leaves the label empty when there is no clock-in date or
			// it cannot be parsed.
			ActualVisitTimeLabel.Text = this.evvVisit?.ClockInDetails?.UserDocumentedDate?.ToDateTimeOffsetFromSdkString()?.ToString("M/d/yyy h:mm tt");
			Comments = this.evvVisit.Comments;
			ClientNameLabel.Text = this.mobileAppointmentBindable.ClientName;
			ServiceNameLabel.Text = this.mobileAppointmentBindable.ServiceDescription;
			// The map and call buttons are hidden here, so the card shows read-only details for a
			// visit in progress.
			AppointmentDetailsCard.MapAtAddressButton.IsVisible = false;
			AppointmentDetailsCard.CallCellPhoneButton.IsVisible = false;
			AppointmentDetailsCard.CallHomePhoneButton.IsVisible = false;
			this.startTime = DateTime.Now;
			this.enforceClockInDayMustMatchScheduledStartDay = this.appSettings?.PersistedSettings?.CurrentEvvConfiguration?.IsClockInDayMustMatchScheduledStartDayEnforced ?? false;

			// For example, a global setting of true with an appointment override of false yields
			// false. A null override keeps the global value.
			if (this.mobileAppointmentBindable.MobileAppointment?.ConfigurationOverrides?.IsClockInDayMustMatchScheduledStartDayEnforced != null)
			{
				this.enforceClockInDayMustMatchScheduledStartDay = this.mobileAppointmentBindable.MobileAppointment.ConfigurationOverrides.IsClockInDayMustMatchScheduledStartDayEnforced.Value;
			}
		}

		/// <summary>
		/// Because this is async void, callers cannot await the save or catch its exceptions. It
		/// only starts the upsert.
		/// </summary>
		public async void SaveChangeToEvvVisit()
		{
			await this.SaveVisit();
		}

		/// <summary>
		///     Gets or sets the visit comments.
		/// </summary>
		public string Comments
		{
			get => (string)this.GetValue(CommentsProperty);
			set => this.SetValue(CommentsProperty, value);
		}

		/// <summary>
		///     Fires when the page is shown.
		/// </summary>
		protected override void OnAppearing()
		{
			base.OnAppearing();
			MessagingCenter.Subscribe<object>(this, "DisplayClockOutVisual", this.OnDisplayClockOutVisual);
			this.isTimerEnabled = true;
			// The callback's return value decides whether the timer repeats. Once OnDisappearing
			// clears isTimerEnabled, the next tick returns false and the timer stops; the next
			// appearance starts it again.
			Device.StartTimer(TimeSpan.FromSeconds(0.5), OnVisitTimerTick);
			// Initial visibility comes from the configured minutes past the scheduled end.
			// OnDisplayClockOutVisual can later force the grid visible.
			this.PastEndDateNotificationGrid.IsVisible = AppUtils.IsCurrentEvvVisitPastEndDate(this.appSettings?.PersistedSettings?.CurrentEvvConfiguration?.NotifyWhenPastScheduledEndDateInMinutes, this.localDataService);
		}

		/// <summary>
		///     Fires when the page is hidden.
		/// </summary>
		protected override void OnDisappearing()
		{
			this.isTimerEnabled = false;
			// Matches the subscription made in OnAppearing. Along with stopping the timer,
			// this keeps messages from reaching a page that is no longer shown.
			MessagingCenter.Unsubscribe<object>(this, "DisplayClockOutVisual");
			base.OnDisappearing();
		}

		/// <summary>
		/// Disabling the page blocks repeated taps while the save and navigation are awaited. The
		/// visit is persisted before the page is popped, and the analytics event reports the
		/// seconds spent on the page.
		/// </summary>
		private async void BackTapped(object sender, EventArgs e)
		{
			IsEnabled = false;
			await this.SaveVisit();
			MessagingCenter.Send<object, PageViewedEventArgs>(this, "XamarinPageViewed", new PageViewedEventArgs(GetType().Name, "Successful", (DateTimeOffset.Now - this.startTime).TotalSeconds));
			await Navigation.PopAsync();
			IsEnabled = true;
		}

		private async void CommentTabItemButtonClicked(object sender, EventArgs e)
		{
			// Index 2 is the comments tab.
			this.SetSelectedTabItem(2);
			var currentComments = this.Comments;
			Comments = currentComments + Environment.NewLine; // needed to trigger a change event on the control
			// The short delay lets the control observe the changed text before the original
			// comments are put back.
			await Task.Delay(100);
			Comments = currentComments;
		}

		private void DetailsTabItemButtonClicked(object sender, EventArgs e)
		{
			this.SetSelectedTabItem(0);
		}

		/// <summary>
		/// The message may arrive off the UI thread, so all view changes are marshalled to the main
		/// thread. The grid pulses between 1.1 and 0.9 twice, then settles at 1.0, about 1.7
		/// seconds in total (4 × 300 ms + 500 ms).
		/// </summary>
		private void OnDisplayClockOutVisual(object sender)
		{
			Device.BeginInvokeOnMainThread(async () =>
			{
				this.PastEndDateNotificationGrid.IsVisible = true;
				await this.PastEndDateNotificationGrid.ScaleTo(1.1, 300);
				await this.PastEndDateNotificationGrid.ScaleTo(.9, 300);
				await this.PastEndDateNotificationGrid.ScaleTo(1.1, 300);
				await this.PastEndDateNotificationGrid.ScaleTo(.9, 300);
				await this.PastEndDateNotificationGrid.ScaleTo(1.0, 500);
			});
		}

		/// <summary>
		/// An upsert keyed by the visit's appointment ID, so saving again replaces the same record
		/// instead of adding one.
		/// </summary>
		private async Task SaveVisit()
		{
			await this.localDataService.UpsertAsync(DataSourceType.App, "EvvVisits", this.evvVisit, this.evvVisit.AppointmentID.ID);
		}

		/// <summary>
		/// Nothing changes if the target tab is already selected. Indices 0, 1 and 2 map to
		/// details, tasks and comments. Any other index changes SelectedIndex but restyles no
		/// header.
		/// </summary>
		private void SetSelectedTabItem(int targetSelectedIndex)
		{
			if (DetailsTabView.SelectedIndex != targetSelectedIndex)
			{
				DetailsTabView.SelectedIndex = targetSelectedIndex;

				switch (targetSelectedIndex)
				{
					// The selected header gets the secondary background, bold font and
					// background-coloured text. The other two get the plain background, regular
					// font and disabled text colour.
					case 0:
						this.DetailsTabItemGrid.BackgroundColor = (Color)Application.Current.Resources["AppSecondaryColor"];
						this.TasksTabItemGrid.BackgroundColor = (Color)Application.Current.Resources["AppBackgroundColor"];
						this.CommentTabItemGrid.BackgroundColor = (Color)Application.Current.Resources["AppBackgroundColor"];
						this.DetailsTabItemLabel.FontFamily = Application.Current.Resources["AppBoldFontFamily"].ToString();
						this.TasksTabItemLabel.FontFamily = Application.Current.Resources["AppRegularFontFamily"].ToString();
						this.CommentTabItemLabel.FontFamily = Application.Current.Resources["AppRegularFontFamily"].ToString();
						this.DetailsTabItemIconLabel.TextColor = (Color)Application.Current.Resources["AppBackgroundColor"];
						this.DetailsTabItemLabel.TextColor = (Color)Application.Current.Resources["AppBackgroundColor"];
						this.TasksTabItemIconLabel.TextColor = (Color)Application.Current.Resources["AppButtonDisabledTextColor"];
						this.TasksTabItemLabel.TextColor = (Color)Application.Current.Resources["AppButtonDisabledTextColor"];
						this.CommentTabItemIconLabel.TextColor = (Color)Application.Current.Resources["AppButtonDisabledTextColor"];
						this.CommentTabItemLabel.TextColor = (Color)Application.Current.Resources["AppButtonDisabledTextColor"];
						break;
					case 1:
						this.DetailsTabItemGrid.BackgroundColor = (Color)Application.Current.Resources["AppBackgroundColor"];
						this.TasksTabItemGrid.BackgroundColor = (Color)Application.Current.Resources["AppSecondaryColor"];
						this.CommentTabItemGrid.BackgroundColor = (Color)Application.Current.Resources["AppBackgroundColor"];
						this.DetailsTabItemLabel.FontFamily = Application.Current.Resources["AppRegularFontFamily"].ToString();
						this.TasksTabItemLabel.FontFamily = Application.Current.Resources["AppBoldFontFamily"].ToString();
						this.CommentTabItemLabel.FontFamily = Application.Current.Resources["AppRegularFontFamily"].ToString();
						this.DetailsTabItemIconLabel.TextColor = (Color)Application.Current.Resources["AppButtonDisabledTextColor"];
						this.DetailsTabItemLabel.TextColor = (Color)Application.Current.Resources["AppButtonDisabledTextColor"];
						this.TasksTabItemIconLabel.TextColor = (Color)Application.Current.Resources["AppBackgroundColor"];
						this.TasksTabItemLabel.TextColor = (Color)Application.Current.Resources["AppBackgroundColor"];
						this.CommentTabItemIconLabel.TextColor = (Color)Application.Current.Resources["AppButtonDisabledTextColor"];
						this.CommentTabItemLabel.TextColor = (Color)Application.Current.Resources["AppButtonDisabledTextColor"];
						break;
					case 2:
						this.DetailsTabItemGrid.BackgroundColor = (Color)Application.Current.Resources["AppBackgroundColor"];
						this.TasksTabItemGrid.BackgroundColor = (Color)Application.Current.Resources["AppBackgroundColor"];
						this.CommentTabItemGrid.BackgroundColor = (Color)Application.Current.Resources["AppSecondaryColor"];
						this.DetailsTabItemLabel.FontFamily = Application.Current.Resources["AppRegularFontFamily"].ToString();
						this.TasksTabItemLabel.FontFamily = Application.Current.Resources["AppRegularFontFamily"].ToString();
						this.CommentTabItemLabel.FontFamily = Application.Current.Resources["AppBoldFontFamily"].ToString();
						this.DetailsTabItemIconLabel.TextColor = (Color)Application.Current.Resources["AppButtonDisabledTextColor"];
						this.DetailsTabItemLabel.TextColor = (Color)Application.Current.Resources["AppButtonDisabledTextColor"];
						this.TasksTabItemIconLabel.TextColor = (Color)Application.Current.Resources["AppButtonDisabledTextColor"];
						this.TasksTabItemLabel.TextColor = (Color)Application.Current.Resources["AppButtonDisabledTextColor"];
						this.CommentTabItemIconLabel.TextColor = (Color)Application.Current.Resources["AppBackgroundColor"];
						this.CommentTabItemLabel.TextColor = (Color)Application.Current.Resources["AppBackgroundColor"];
						break;
				}
			}
		}

		private void TasksTabItemButtonClicked(object sender, EventArgs e)
		{
			this.SetSelectedTabItem(1);
		}

		/// <summary>
		/// The page stays disabled while the confirmation dialog is open and throughout the undo
		/// work. The finally block re-enables it whether the user declines, the undo succeeds or an
		/// exception is logged.
		/// </summary>
		private async void UndoVisitButtonClicked(object sender, EventArgs e)
		{
			IsEnabled = false;
			var dialogResponse = await NorrovioDialogBox.ShowAsync("Confirm the restart of this visit?", "Are you certain that you want to restart this visit?  All previously entered data related to this visit will be removed.", "Yes", "No", "Font Awesome 5 Free-Solid-900", "\uf0e2", (Color)Application.Current.Resources["AppValidationErrorColor"]);

			try
			{
				// Only a successful dialog result (the "Yes" choice) proceeds. Any other answer
				// leaves the visit and the queue untouched.
				if (dialogResponse.WasSuccessful())
				{
					// The local visit is removed first, using the appointment ID from the
					// bindable. A null ID is passed through as is.
					await this.localDataService.DeleteAsync(DataSourceType.App, "EvvVisits", this.mobileAppointmentBindable.AppointmentID?.ID);
					GpsCoordinates gpsCoordinates = null;

					// Location is looked up only when internet access is reported, and only the
					// last known fix is used. Otherwise the payload carries null coordinates.
					if (Connectivity.NetworkAccess == NetworkAccess.Internet)
					{
						var location = await Geolocation.GetLastKnownLocationAsync();

						if (location != null)
						{
							gpsCoordinates = new GpsCoordinates { Latitude = location.Latitude, Longitude = location.Longitude };
						}
					}

					// The full visit object travels with the undo request, together with the undo
					// time as an SDK UTC string.
					var undoEvvVisitInputPayload = new UndoEvvVisitInputPayload
					{
						UndoDate = DateTimeOffset.Now.ToSdkUtcString(false),
						UndoGpsCoordinates = gpsCoordinates,
						EvvVisit = this.evvVisit
					};

					// The description puts client name, service, short start date and time range
					// on separate lines. The message gets a fresh GUID and is typed for the
					// services API.
					var careFabricMessage = new CareFabricMessage
					{
						CreatedDateTime = DateTimeOffset.Now,
						Description = string.Format("{0}{1}{2}{3}{4:d}{5}{6}", mobileAppointmentBindable.ClientName, Environment.NewLine, mobileAppointmentBindable.ServiceDescription, Environment.NewLine, mobileAppointmentBindable.StartDate, Environment.NewLine, mobileAppointmentBindable.AppointmentTimeRange),
						MessageID = Guid.NewGuid(),
						MessageType = Essentials.CareFabric.Sdk.Enumerations.MessageType.ServicesApi,
						MessageName = "UndoEvvVisit",
						Json = serializer.ToJsonString(undoEvvVisitInputPayload),
						UserID = this.appSettings.PersistedSettings?.CurrentStaffMemberID
					};

					// The message is stored in the queued-messages collection, keyed by its GUID,
					// before any network send is attempted.
					await this.localDataService.UpsertAsync(DataSourceType.Messages, "Messages.Queued", careFabricMessage, careFabricMessage.MessageID.ToString());
					MessagingCenter.Send<object, PageViewedEventArgs>(this, "XamarinPageViewed", new PageViewedEventArgs(GetType().Name, "Successful", (DateTimeOffset.Now - this.startTime).TotalSeconds));
					this.appLogger.Log("VisitDeleted", "Successful", null, null, LogTarget.Usage, LogTarget.Debug, new LogParameter("DurationInSeconds", (DateTimeOffset.Now - this.startTime).TotalSeconds.ToString("F2"), LogTarget.Debug));
					// Navigation returns to the root before submission starts, so the user is not
					// kept waiting on the network.
					await this.Navigation.PopToRootAsync(true);

					// This tries to send all queued messages, including the one just stored. An
					// exception here is caught and logged below.
					await this.systemService.SubmitCareFabricMessagesAsync();
				}
			}
			catch (Exception ex)
			{
				this.appLogger.Log(ex, null, null, LogTarget.Error, LogTarget.Error, new LogParameter("ExceptionCategory", "Xamarin", LogTarget.Error), new LogParameter("LogEventName", "UndoVisit", LogTarget.Error), new LogParameter("Method", "VisitClockInPage.UndoVisitButtonClicked", LogTarget.Error));
			}
			finally
			{
				IsEnabled = true;
			}
		}

		/// <summary>
		/// Elapsed time since the documented clock-in is shown in three ranges. For example, 45 s
		/// shows "&lt;1m", 59 min 30 s shows "59m", and 125 min shows "2h 5m". The hours part is
		/// the floor of TotalHours (2.08 becomes 2), and the minutes part is the 0–59 component.
		/// </summary>
		private void UpdateVisitDuration()
		{
			if (this.isTimerEnabled)
			{
				// If there is no parsable clock-in date, the label keeps whatever it last showed.
				if (this.evvVisit.ClockInDetails?.UserDocumentedDate?.ToDateTimeOffsetFromSdkString() != null)
				{
					var tsVisitDuration = DateTimeOffset.Now - this.evvVisit.ClockInDetails.UserDocumentedDate.ToDateTimeOffsetFromSdkString().Value;

					if (tsVisitDuration.TotalSeconds < 60)
					{
						this.VisitDurationLabel.Text = "<1m";
					}
					else if (tsVisitDuration.TotalMinutes < 60)
					{
						this.VisitDurationLabel.Text = string.Format("{0:F0}m", Math.Floor(tsVisitDuration.TotalMinutes));
					}
					else
					{
						this.VisitDurationLabel.Text = string.Format("{0:F0}h {1}m", Math.Floor(tsVisitDuration.TotalHours), tsVisitDuration.Minutes);
					}
				}
			}
		}
	}
}
