/*
 * Decides before a sync whether a data refresh is required, optional or blocked, and then sends
 * the user on from that choice. The constructor gets the services from the container and starts
 * DetermineOptions without awaiting it. DetermineOptions reads the stored visits and the last
 * full-sync record, then sets the checkboxes, the labels and the two fields that Continue relies
 * on. Continue awaits that same task and then takes one of three routes: it opens validation for a
 * visit held at the Validate step, starts a sync (asking first when unsubmitted visits would be
 * lost), or opens the appointments page. Purge is one sync step that clears app documents and old
 * submitted messages, then returns a timed result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FormsControls.Base;
using Brirevia.Essentials.CareFabric.Cdm.Entities;
using Brirevia.Essentials.Rigging;
using Brirevia.Essentials.Xam.Extended.Visuals;
using Brirevia.Evv.Bindables;
using Brirevia.Evv.Enumerations;
using Brirevia.Evv.Interfaces;
using Brirevia.Evv.Rigging;
using Brirevia.Evv.Services;
using Newtonsoft.Json;
using Syncfusion.XForms.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace Brirevia.Evv.Pages
{
	// ReSharper disable once RedundantExtendsListEntry
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SyncPage : AnimationPage
	{
		/// <summary>
		/// When true, this forces the refresh box checked after a successful last-sync lookup (see
		/// the end of that branch); it has no effect in the offline, unauthorized or no-record
		/// branches.
		/// </summary>
		private readonly bool isRefreshCheckedWantedByDefault;

		private readonly Essentials.Interfaces.IAppLogger appLogger;

		private readonly IAppSettings appSettings;

		/// <summary>
		/// Keeping the task lets Continue wait on the same run instead of running the checks again.
		/// </summary>
		private readonly Task determineOptionsTask;

		private readonly ILocalDataService localDataService;

		private readonly IRemoteDataService remoteDataService;

		private readonly Essentials.Interfaces.ISerializer serializer;

		private readonly DateTime startTime;

		private readonly SystemService systemService;

		private bool doRefresh;

		/// <summary>
		/// Count of stored EvvVisits with IsSubmitted false, or 0 when the visit lookup fails; only
		/// DetermineOptions writes it.
		/// </summary>
		private int savedVisitCount;

		/// <summary>
		/// The first stored visit whose "WorkFlowStep" extended attribute is "Validate", searched
		/// for only when savedVisitCount is above 0; while it is set, Continue opens validation
		/// instead of syncing.
		/// </summary>
		private EvvVisit inValidationVisit;

		/// <summary>
		/// Initializes a new instance of the <see cref="SyncPage"/> class.
		/// </summary>
		public SyncPage(bool isRefreshCheckedWantedByDefault = false)
		{
			this.isRefreshCheckedWantedByDefault = isRefreshCheckedWantedByDefault;

			appLogger = AppInfrastructure.Container.GetInstance<Essentials.Interfaces.IAppLogger>();
			appSettings = AppInfrastructure.Container.GetInstance<IAppSettings>();
			localDataService = AppInfrastructure.Container.GetInstance<ILocalDataService>();
			remoteDataService = AppInfrastructure.Container.GetInstance<IRemoteDataService>();
			serializer = AppInfrastructure.Container.GetInstance<Essentials.Interfaces.ISerializer>();
			systemService = AppInfrastructure.Container.GetInstance<SystemService>();

			InitializeComponent();

			startTime = DateTime.Now;

			// Not awaited, so the page is shown and this constructor returns before the checks
			// finish; Continue awaits them before it reads savedVisitCount and inValidationVisit.
			determineOptionsTask = DetermineOptions();
			doRefresh = false;
		}


		/// <summary>
		/// Handles the cancel refresh button clicked.
		/// </summary>
		private async void CancelRefreshButtonClicked(object sender, EventArgs e)
		{
			// The page stays off until the finally block of StartSync, so Continue cannot start
			// a second sync while the current step is still finishing.
			IsEnabled = false;
			doRefresh = false;
			// The options border becomes visible at zero opacity before the processing border
			// fades, so it can fade in afterwards without flashing at full opacity.
			OptionsBorder.Opacity = 0;
			OptionsBorder.IsVisible = true;
			await ProcessingBorder.FadeTo(0);
			ProcessingBorder.IsVisible = false;
			await OptionsBorder.FadeTo(1);
		}

		/// <summary>
		/// Handles the continue button tapped
		/// </summary>
		private async void ContinueButtonTapped(object sender, EventArgs e)
		{
			// Disabling blocks repeated taps from starting a second navigation or sync; only
			// declining the confirmation turns the page back on here.
			IsEnabled = false;
			await determineOptionsTask;

			// This is checked before the refresh box, so a visit awaiting validation wins over any
			// refresh choice.
			if (inValidationVisit != null)
			{
				var mobileAppointment =
					await localDataService.GetAsync<MobileAppointment>(DataSourceType.App, "MobileAppointments", inValidationVisit?.AppointmentID?.ID);

				// Navigation happens only when the appointment for the visit's AppointmentID loads
				// successfully.
				if (mobileAppointment != null && mobileAppointment.WasSuccessful())
				{
					await Navigation.PushAsync(new VisitValidationPage(new MobileAppointmentBindable(mobileAppointment.Value, appLogger, appSettings, localDataService, null), inValidationVisit, true)
					{
						PageAnimation = new SlidePageAnimation() { Duration = AnimationDuration.Long, Subtype = AnimationSubtype.FromRight, Type = AnimationType.SlideOnTop }
					}, true);

					// Removing this page after the push means going back from validation does not
					// return to the sync page.
					Navigation.RemovePage(this);
				}
			}
			else if (RefreshDataCheckBox.IsChecked.GetValueOrDefault())
			{
				// if no saved visits, go straight to sync
				if (savedVisitCount > 0)
				{
					// With, for example, 2 unsubmitted visits, the dialog reads "There are 2
					// Visit(s) saved...". Declining re-enables the page so the user can change the
					// options.
					if ((await NorrovioDialogBox.ShowAsync("Confirm?", $"There are {savedVisitCount} Visit(s) saved but not submitted that will be lost. Are you certain you want to continue?", "Yes", "No", "Font Awesome 5 Free-Solid-900", "\uf071", (Color)Application.Current.Resources["AppValidationErrorColor"])).WasSuccessful())
					{
						await StartSync();
					}
					else
					{
						IsEnabled = true;
					}
				}
				else
				{
					await StartSync();
				}
			}
			else
			{
				// When refresh is unchecked, the user goes straight to appointments with no sync.
				await Navigation.PushAsync(new AppointmentsPage()
				{
					PageAnimation = new SlidePageAnimation() { Duration = AnimationDuration.Long, Subtype = AnimationSubtype.FromRight, Type = AnimationType.SlideOnTop }
				}, true);

				Navigation.RemovePage(this);
			}
		}

		/// <summary>
		/// Determines the refresh options
		/// </summary>
		private async Task DetermineOptions()
		{
			// The lifted "!" keeps null as null, so missing settings or configuration fall through
			// to true and leave the image box visible; it is hidden only when the configuration
			// disables image sync.
			RefreshImagesCheckBox.IsVisible = !appSettings.PersistedSettings?.CurrentEvvConfiguration?.IsClientImageSyncDisabled ?? true;

			// An offline login makes a refresh impossible, so both boxes are unchecked and locked.
			if (appSettings.IsLoggedInWhileDisconnected)
			{
				RefreshReasonLabel.Text = "Hello " + appSettings?.PersistedSettings?.CurrentUserName + ".  You logged in offline therefore you cannot refresh.";
				RefreshDataCheckBox.IsChecked = false;
				RefreshDataCheckBox.IsEnabled = false;
				RefreshImagesCheckBox.IsChecked = false;
				RefreshImagesCheckBox.IsEnabled = false;
				DataInProgressLabel.IsVisible = false;
			}
			else if (!(await remoteDataService.IsAuthorized()).WasSuccessful())
			{
				// The page stays disabled, and ForceLogout is sent once the warning's ShowAsync
				// completes.
				IsEnabled = false;

				await NorrovioDetailsMessageBox.ShowAsync("Warning", "Session token has expired.  Please login and try again.");
				MessagingCenter.Send<object>(this, "ForceLogout");
			}
			else
			{
				var evvSavedVisitsResponse = await localDataService.GetAllAsync<EvvVisit>(DataSourceType.App, "EvvVisits");

				var response = await localDataService.GetAsync<SynchronizationDetails>(DataSourceType.System, "FullSyncDetails", "FullSyncDetails01");

				// Example: 3 stored visits, 1 of them submitted, gives 2. A failed or null
				// response gives 0.
				savedVisitCount = (evvSavedVisitsResponse?.WasSuccessful() == true) ? (evvSavedVisitsResponse.Value?.Count(w => !w.IsSubmitted)).GetValueOrDefault() : 0;

				inValidationVisit = savedVisitCount <= 0 ? null : evvSavedVisitsResponse?.Value?.FirstOrDefault(w => w.ExtendedAttributes?.FirstOrDefault(a => a.ID == "WorkFlowStep")?.Value == "Validate");

				if (savedVisitCount > 0)
				{
					DataInProgressLabel.Text = $"There are {savedVisitCount} Visit(s) saved but not submitted.";
					DataInProgressLabel.IsVisible = true;
				}

				// This tests the WasSuccessful flag stored on the last full-sync record, which is
				// separate from whether the lookup itself succeeded.
				if (response?.Value?.WasSuccessful == true)
				{
					// Defaults to 48 hours. Example: a run on Monday at 08:00 makes a refresh
					// required from Wednesday at 08:00 on.
					var requireSyncInHours = appSettings.PersistedSettings?.CurrentEvvConfiguration?.RequireSyncInHours ?? 48;
					var lastSync = $"{response.Value.RunDate.LocalDateTime:dddd, M/d/yyyy} at {response.Value.RunDate.LocalDateTime:h:mm tt}";

					// The "<=" means that reaching the deadline exactly already counts as
					// required.
					if (response.Value.RunDate.AddHours(requireSyncInHours) <= DateTimeOffset.Now)
					{
						RefreshReasonLabel.Text = "Hello " + appSettings.PersistedSettings?.CurrentUserName + ".  Your last refresh was " + lastSync + " . Because of this, a refresh is required.";
						RefreshDataCheckBox.IsChecked = true;
						RefreshDataCheckBox.IsEnabled = false;
						RefreshImagesCheckBox.IsChecked = true;

						if (inValidationVisit != null)
						{
							// The boxes are hidden but stay checked; Continue still routes to
							// validation first, because inValidationVisit is set.
							RefreshDataCheckBox.IsVisible = false;
							RefreshImagesCheckBox.IsVisible = false;
							DataInProgressLabel.IsVisible = false;
							RefreshReasonLabel.Text = "Hello " + appSettings.PersistedSettings?.CurrentUserName + ".  You have a visit that has been completed but not yet submitted. Because of this, you must validate/submit the visit before syncing.";
						}
					}
					else
					{
						RefreshReasonLabel.Text = "Hello " + appSettings?.PersistedSettings?.CurrentUserName + ".  Your last refresh was " + lastSync + ". Because of this, a refresh is optional.";
						RefreshDataCheckBox.IsChecked = false;
						RefreshDataCheckBox.IsEnabled = true;
						RefreshImagesCheckBox.IsChecked = false;
					}

					// The constructor flag can only add a check and never clear one; in the
					// required branch the box is already checked.
					RefreshDataCheckBox.IsChecked = (RefreshDataCheckBox.IsChecked == true) || isRefreshCheckedWantedByDefault;
				}
				else
				{
					// No record, or a failed last run, forces a refresh; the image box stays
					// enabled so the user can skip images.
					RefreshReasonLabel.Text = "Hello " + appSettings?.PersistedSettings?.CurrentUserName + ".  Looks like a refresh was never performed or the last one was unsuccessful.  A refresh is required.";
					RefreshDataCheckBox.IsChecked = true;
					RefreshDataCheckBox.IsEnabled = false;
					RefreshImagesCheckBox.IsChecked = true;
					RefreshImagesCheckBox.IsEnabled = true;
				}
			}
		}


		/// <summary>
		/// Synchronization Step
		/// Purge Local Data (messages)
		/// Deletes the app documents and the submitted messages older than the message history period.
		/// </summary>
		private async Task<SynchronizationStepResult> Purge()
		{
			var start = DateTimeOffset.Now;

			// All app documents are deleted first, whatever the message lookup later returns.
			await localDataService.DeleteAllDocumentsAsync(DataSourceType.App);

			int messageHistoryInDays = appSettings.PersistedSettings.CurrentEvvConfiguration.SaveMessageHistoryInDays;

			// Zero or negative configured values fall back to 30 days.
			if (messageHistoryInDays <= 0)
			{
				messageHistoryInDays = 30;
			}

			var submittedMessagesResponse = await localDataService.GetAllAsync<CareFabricMessage>(DataSourceType.Messages, "Messages.Submitted");

			if (submittedMessagesResponse.WasSuccessful())
			{
				if (submittedMessagesResponse.Value?.Count > 0)
				{
					// Example: with 30 days, a message created 31 days ago is removed. Its
					// MessageID is the key in both the Submitted and the Details stores, so both
					// entries go.
					foreach (var submittedMessageID in submittedMessagesResponse.Value.Where(w => w.CreatedDateTime.AddDays(messageHistoryInDays) <= DateTimeOffset.Now).Select(s => s.MessageID))
					{
						await localDataService.DeleteAsync(DataSourceType.Messages, "Messages.Submitted", submittedMessageID.ToString());
						await localDataService.DeleteAsync(DataSourceType.Messages, "Messages.Details", submittedMessageID.ToString());
					}
				}
			}

			// Success reflects only the submitted-message lookup, not the individual deletes; the
			// duration is measured from the step's start.
			return new SynchronizationStepResult("Purge Local Data", DateTimeOffset.Now - start, submittedMessagesResponse.WasSuccessful(), submittedMessagesResponse.Message);
		}
	}
}
