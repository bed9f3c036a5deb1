/*
 * Shows a visit's client, service and actual clock-in and clock-out times, lets the user re-pick
 * either time under scheduling rules, and saves each accepted change to the local "EvvVisits"
 * store. The constructor works out the effective rules once: each starts from the global EVV
 * configuration and is replaced by the appointment's own override when one is set. OnAppearing
 * subscribes to a message, shows the past-end notice and signature state, and builds a map. When
 * online, it geocodes the client address if coordinates are missing and stores them on both the
 * appointment and the visit, then pins the client and zooms to include the device. The two time
 * handlers disable the page while dialogs are open and re-enable it in finally, and OnDisappearing
 * removes the subscription.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using FormsControls.Base;
using Brirevia.Essentials.CareFabric.Cdm.Entities;
using Brirevia.Essentials.CareFabric.Sdk.Rigging;
using Brirevia.Essentials.Enumerations;
using Brirevia.Essentials.Interfaces;
using Brirevia.Essentials.Rigging;
using Brirevia.Essentials.Xam.Events;
using Brirevia.Essentials.Xam.Extended.Visuals;
using Brirevia.Evv.Bindables;
using Brirevia.Evv.Enumerations;
using Brirevia.Evv.Interfaces;
using Brirevia.Evv.Rigging;
using Brirevia.Evv.Visuals;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;
using Extensions = Brirevia.Essentials.Rigging.Extensions;

namespace Brirevia.Evv.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class VisitClockOutPage : AnimationPage
	{
		private readonly IAppLogger appLogger;
		private readonly IAppSettings appSettings;
		
		
		/// <summary>
		/// Source of the scheduled StartDate and EndDate, the client address and the
		/// per-appointment configuration overrides.
		/// </summary>
		private readonly MobileAppointmentBindable mobileAppointmentBindable;
		/// <summary>
		/// Local time at construction; BackTapped reports the seconds elapsed since then.
		/// </summary>
		private readonly DateTime startTime;
		/// <summary>
		/// Stays null until OnAppearing creates it, and stays null if creation throws, so every
		/// later use goes through ?.
		/// </summary>
		private Xamarin.Forms.Maps.Map theLocationMap;
		
		/// <summary>
		/// The record being edited; its clock-in and clock-out UserDocumentedDate values are SDK
		/// date strings that are parsed again each time they are read.
		/// </summary>
		private readonly EvvVisit evvVisit;
		private readonly ILocalDataService localDataService;
		
		private readonly bool enforceClockOutDayMustMatchScheduledEndDay;
		private readonly int gracePeriodInMinutes;
		/// <summary>
		/// True when the scheduled end falls close enough to midnight for a next-day clock-out to
		/// be allowed; computed in the constructor.
		/// </summary>
		private readonly bool isScheduledEndTimeInGracePeriod;
		private readonly bool enforceClockInDayMustMatchScheduledStartDay;
		
		/// <summary>
		///     Constructor
		/// </summary>
		public VisitClockOutPage(MobileAppointmentBindable mobileAppointmentBindable, EvvVisit evvVisit)
		{
			this.mobileAppointmentBindable = mobileAppointmentBindable;
			this.evvVisit = evvVisit;

			// Services come from the app container rather than the constructor, so callers pass
			// only the appointment and the visit.
			appLogger = AppInfrastructure.Container.GetInstance<IAppLogger>();
			appSettings = AppInfrastructure.Container.GetInstance<IAppSettings>();
			localDataService = AppInfrastructure.Container.GetInstance<ILocalDataService>();

			InitializeComponent();
			this.ClientNameLabel.Text = this.mobileAppointmentBindable.ClientName;
			this.ServiceNameLabel.Text = this.mobileAppointmentBindable.ServiceDescription;
			// A missing or unparseable clock-in or clock-out date leaves the label empty, because
			// each ?. step yields null.
			ActualVisitStartTimeLabel.Text = this.evvVisit.ClockInDetails?.UserDocumentedDate?.ToDateTimeOffsetFromSdkString()?.ToString("M/d/yyy h:mm tt");
			ActualVisitEndTimeLabel.Text = this.evvVisit.ClockOutDetails?.UserDocumentedDate?.ToDateTimeFromSdkString()?.ToString("M/d/yyyy h:mm tt");
			// Kept as local time; BackTapped subtracts it from DateTimeOffset.Now to get seconds
			// on the page.
			startTime = DateTime.Now;

			// When settings are missing the default is false, or 0 for the grace period. A
			// nullable override with any value wins, so an explicit false override turns off a
			// globally enforced rule.
			this.enforceClockInDayMustMatchScheduledStartDay = this.appSettings?.PersistedSettings?.CurrentEvvConfiguration?.IsClockInDayMustMatchScheduledStartDayEnforced ?? false;
			if (this.mobileAppointmentBindable.MobileAppointment?.ConfigurationOverrides?.IsClockInDayMustMatchScheduledStartDayEnforced != null)
				this.enforceClockInDayMustMatchScheduledStartDay = this.mobileAppointmentBindable.MobileAppointment.ConfigurationOverrides.IsClockInDayMustMatchScheduledStartDayEnforced.Value;

			this.enforceClockOutDayMustMatchScheduledEndDay = this.appSettings?.PersistedSettings?.CurrentEvvConfiguration?.IsClockOutDayMustMatchScheduledEndDayEnforced ?? false;
			if (this.mobileAppointmentBindable.MobileAppointment?.ConfigurationOverrides?.IsClockOutDayMustMatchScheduledEndDayEnforced != null)
				this.enforceClockOutDayMustMatchScheduledEndDay = this.mobileAppointmentBindable.MobileAppointment.ConfigurationOverrides.IsClockOutDayMustMatchScheduledEndDayEnforced.Value;

			this.gracePeriodInMinutes = this.appSettings?.PersistedSettings?.CurrentEvvConfiguration?.ClockOutPastMidnightGracePeriodInMinutes ?? 0;
			if (this.mobileAppointmentBindable.MobileAppointment?.ConfigurationOverrides?.ClockOutPastMidnightGracePeriodInMinutes != null)
				this.gracePeriodInMinutes = this.mobileAppointmentBindable.MobileAppointment.ConfigurationOverrides.ClockOutPastMidnightGracePeriodInMinutes.Value;

			// Measures the minutes from the scheduled end to the following midnight. An end at
			// 23:30 gives 30, so with a 60-minute grace this is true; an end at 22:00 gives 120
			// and is false. With a grace of 0 it is never true, because the gap is always above
			// zero.
			this.isScheduledEndTimeInGracePeriod = (this.mobileAppointmentBindable.EndDate.Date.AddDays(1) - this.mobileAppointmentBindable.EndDate).TotalMinutes <= this.gracePeriodInMinutes;
		}
		
		/// <summary>
		/// Overridden to handle tasks when the page is appearing
		/// </summary>
		protected override async void OnAppearing()
		{
			base.OnAppearing();

			// Removed again in OnDisappearing, so the handler is live only while this page is
			// showing.
			MessagingCenter.Subscribe<object>(this, "DisplayClockOutVisual", OnDisplayClockOutVisual);

			// The notice's threshold in minutes comes from the global configuration; AppUtils
			// decides from the local data whether the current visit is past its end.
			this.PastEndDateNotificationGrid.IsVisible =
				AppUtils.IsCurrentEvvVisitPastEndDate(this.appSettings?.PersistedSettings?.CurrentEvvConfiguration?.NotifyWhenPastScheduledEndDateInMinutes, this.localDataService);

			// The signature icon turns light green once any non-blank signature string is stored
			// on the visit.
			this.SignatureCaptureIconLabel.TextColor = string.IsNullOrWhiteSpace(this.evvVisit.ClientSignatureBase64String) ? Color.White : Color.LightGreen;

			try
			{
				// The map is built once per page instance; later appearances reuse it, and the
				// client pin below replaces the earlier one.
				if (this.theLocationMap == null)
				{
					// Returns null when the device has no cached fix, and the map then opens
					// without a starting region.
					var location = await Geolocation.GetLastKnownLocationAsync();
					if (location != null)
						this.theLocationMap = new Xamarin.Forms.Maps.Map(MapSpan.FromCenterAndRadius(new Position(location.Latitude, location.Longitude), Distance.FromMiles(0.3))) {IsShowingUser = true, MapType = MapType.Street};
					else
						this.theLocationMap = new Xamarin.Forms.Maps.Map() {IsShowingUser = true, MapType = MapType.Street};
		
					this.TheLocationMapFrame.Content = this.theLocationMap;
				}
			}
			catch (Exception e)
			{
				// A map failure is logged and swallowed; the pin and regions below are then
				// skipped, as theLocationMap stays null.
				this.appLogger.Log(e, null, null, LogTarget.HockeyApp, LogTarget.HockeyApp, new LogParameter("ExceptionCategory", "Xamarin", LogTarget.HockeyApp), new LogParameter("LogEventName", "CreateMap", LogTarget.HockeyApp), new LogParameter("Method", "VisitClockOutPage.OnAppearing", LogTarget.HockeyApp));
			}

			// Geocoding and the client pin need internet access; offline, the map keeps its
			// device-based view.
			if (Connectivity.NetworkAccess == NetworkAccess.Internet)
			{
				// Street, city and state must all be non-blank before any geocoding or pinning is
				// attempted.
				if (!string.IsNullOrWhiteSpace(mobileAppointmentBindable.AtAddress?.Street1))
				{
					if (!string.IsNullOrWhiteSpace(mobileAppointmentBindable.AtAddress?.City))
					{
						if (!string.IsNullOrWhiteSpace(mobileAppointmentBindable.AtAddress?.StateCode))
						{
							// Geocoding runs only when either coordinate is missing; stored
							// coordinates are used as they are.
							if (!mobileAppointmentBindable.AtAddress.Latitude.HasValue || !mobileAppointmentBindable.AtAddress.Longitude.HasValue)
							{
								await Task.Delay(100);
								
								// Up to three attempts. A failed or empty attempt waits one second
								// before the next, while a hit exits through break without
								// waiting.
								for (var i = 0; i < 3; i++)
								{
									try
									{
										var geocoder = new Geocoder();
										// The query is Street1, a comma, then CityStateZip, for
										// example "12 Oak St, Springfield, IL 62701".
										var address = mobileAppointmentBindable.AtAddress.Street1 + ", " + mobileAppointmentBindable.AtAddress.CityStateZip;
										var addressPositions = await geocoder.GetPositionsForAddressAsync(address);
										var possiblePositionList = addressPositions?.ToList();
										// The first candidate returned is taken as the client
										// position; the rest are ignored.
										if (possiblePositionList?.Count > 0)
										{
											mobileAppointmentBindable.MobileAppointment.AtAddress.Latitude = (float) possiblePositionList[0].Latitude;
											mobileAppointmentBindable.MobileAppointment.AtAddress.Longitude = (float) possiblePositionList[0].Longitude;
											// Upserted under the appointment ID so a later load of
											// this appointment already has coordinates and skips
											// geocoding.
											await localDataService.UpsertAsync(DataSourceType.App, "MobileAppointments", mobileAppointmentBindable.MobileAppointment, mobileAppointmentBindable.MobileAppointment.AppointmentID.ID);
											
											// The visit keeps its own copy of the address, so it
											// is updated and saved as well.
											evvVisit.AppointmentAddress.Latitude = (float) possiblePositionList[0].Latitude;
											evvVisit.AppointmentAddress.Longitude = (float) possiblePositionList[0].Longitude;
											await localDataService.UpsertAsync(DataSourceType.App, "EvvVisits", evvVisit, evvVisit.AppointmentID?.ID);

											break;
										}
									}
									catch (Exception exception)
									{
										appLogger.Log(exception, null, null, LogTarget.HockeyApp, LogTarget.HockeyApp, new LogParameter("ExceptionCategory", "Xamarin", LogTarget.HockeyApp), new LogParameter("LogEventName", "GetGPSLocation", LogTarget.HockeyApp), new LogParameter("Method", "VisitClockOutPage.OnAppearing", LogTarget.HockeyApp));
									}

									await Task.Delay(1000);
								}
							}

							if (mobileAppointmentBindable.AtAddress.Latitude.HasValue)
							{
								if (mobileAppointmentBindable.AtAddress.Longitude.HasValue)
								{
									var position = new Position(mobileAppointmentBindable.AtAddress.Latitude.Value, mobileAppointmentBindable.AtAddress.Longitude.Value);
									theLocationMap?.Pins.Clear();
									theLocationMap?.Pins.Add(new Pin {Label = "Client", Position = position});
									// A 0.01-degree span gives a close view of the client pin
									// before the device distance is known.
									theLocationMap?.MoveToRegion(new MapSpan(position, 0.01, 0.01));

									var clientGpsCoordinates = new GpsCoordinates {Latitude = position.Latitude, Longitude = position.Longitude};

									// Without location access the lookup throws; the map then keeps the
									// client view.
									Location evvLocation = null;
									try
									{
										evvLocation = await Geolocation.GetLastKnownLocationAsync();
									}
									catch (Exception exception)
									{
										appLogger.Log(exception, null, null, LogTarget.HockeyApp, LogTarget.HockeyApp, new LogParameter("ExceptionCategory", "Xamarin", LogTarget.HockeyApp), new LogParameter("LogEventName", "GetGPSLocation", LogTarget.HockeyApp), new LogParameter("Method", "VisitClockOutPage.OnAppearing", LogTarget.HockeyApp));
									}

									if (evvLocation != null)
									{
										var evvGpsCoordinates = new GpsCoordinates {Latitude = evvLocation.Latitude, Longitude = evvLocation.Longitude};

										// Straight-line distance in miles between the client
										// position and the device's last known fix.
										var distanceBetweenMiles = AppUtils.DistanceBetween(clientGpsCoordinates, evvGpsCoordinates, DistanceType.Mile);
										// A radius of 1.1 times the distance keeps the device
										// inside the view: 2 miles gives a 2.2-mile radius. A
										// distance of 0 keeps the close client view.
										if (distanceBetweenMiles > 0)
											theLocationMap?.MoveToRegion(MapSpan.FromCenterAndRadius(position, Distance.FromMiles(1.1 * distanceBetweenMiles)));
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Overridden to handle tasks when the page is disappearing
		/// </summary>
		protected override void OnDisappearing()
		{
			// Matches the subscription made in OnAppearing, so coming back from a sub-page does
			// not register a second handler.
			MessagingCenter.Unsubscribe<object>(this, "DisplayClockOutVisual");
			base.OnDisappearing();
		}
		
		/// <summary>
		/// Clock-out End Time Button Tapped
		/// </summary>
		private async void ActualVisitEndTimeTapped(object sender, EventArgs e)
		{
			// Disabling the page blocks double taps while the picker and message boxes are open;
			// finally re-enables it on every path, including early returns.
			IsEnabled = false;

			try
			{
				// Requires a parseable clock-out date, since .Value is taken without a check.
				var currentDateTimeOffset = evvVisit.ClockOutDetails.UserDocumentedDate.ToDateTimeOffsetFromSdkString().Value;

				// Reads the global configuration flag; when the current clock-out day differs from
				// the scheduled end day, the picker opens at the scheduled end instead.
				if (this.appSettings?.PersistedSettings?.CurrentEvvConfiguration?.IsClockOutDayMustMatchScheduledEndDayEnforced == true)
				{
					if (this.mobileAppointmentBindable.EndDate.Date != currentDateTimeOffset.Date)
						currentDateTimeOffset = new DateTimeOffset(this.mobileAppointmentBindable.EndDate);
				}

				var response = await NorrovioDateTimePicker.ShowAsync(currentDateTimeOffset, "Actual Clock Out");
				// A cancelled picker changes nothing.
				if (response.WasSuccessful())
				{
					if (response.Value > DateTime.Now)
					{
						await NorrovioMessageBox.ShowAsync("Warning", "Actual end time cannot be in the future.  Please re-enter the time.", "Ok");
						return;
					}

					// A clock-out earlier than the clock-in is rejected; an equal time is allowed.
					if (response.Value < evvVisit.ClockInDetails.UserDocumentedDate.ToDateTimeFromSdkString())
					{
						await NorrovioMessageBox.ShowAsync("Warning", "End time cannot be before the start time.  Please re-enter the time.", "Ok");
						return;
					}

					// Submitted session details are loaded on every pick but checked only when
					// overlap enforcement is on.
					var resultList = await this.localDataService.GetAllAsync<VisitSubmissionDetails>(DataSourceType.Messages, "Messages.Details");

					if (this.appSettings?.PersistedSettings?.CurrentEvvConfiguration?.IsOverlappingClockInTimesEnforced == true)
					{
						if (resultList.Value.CheckIfDateIsWithin(response.Value.DateTime))
						{
							await NorrovioMessageBox.ShowAsync("Warning", "The start time you entered occurs within the duration of a submitted session. Please update the start time.", "Ok");
							return;
						}
					}

					var responseIsAfterScheduledEndDay = response.Value.Date > this.mobileAppointmentBindable.EndDate.Date;
					var responseIsNextDay = response.Value.Date == this.mobileAppointmentBindable.EndDate.Date.AddDays(1);
					// Counts minutes since midnight of the picked day. Example: scheduled end at
					// 23:30 on the 5th with a 60-minute grace. A pick of 00:45 on the 6th is the
					// next day and 45 ≤ 60, so it is accepted; a pick of 01:30 gives 90 and is
					// rejected.
					var isWithinGrace = (response.Value - response.Value.Date).TotalMinutes <= this.gracePeriodInMinutes;

					if (this.enforceClockOutDayMustMatchScheduledEndDay && responseIsAfterScheduledEndDay)
					{
						// A clock-out after the scheduled end day is rejected unless the schedule
						// ends inside the grace window and the pick is early on the very next day;
						// two or more days later is always rejected, as on Complete.
						if (!this.isScheduledEndTimeInGracePeriod || !responseIsNextDay || !isWithinGrace)
						{
							await NorrovioMessageBox.ShowAsync("Warning", "Actual day must match the scheduled end day.  Please re-enter the time.", "Ok");
							return;
						}
					}

					// The altered flag is only ever set, so once a user changes the time it stays
					// true even if they later pick the original value.
					if (evvVisit.ClockOutDetails.UserDocumentedDate.ToDateTimeOffsetFromSdkString().Value != response.Value)
						evvVisit.ClockOutDetails.DidUserAlterDateOrTime = true;

					// Stored as an SDK UTC string and saved right away, so every accepted pick is
					// persisted.
					evvVisit.ClockOutDetails.UserDocumentedDate = response.Value.ToSdkUtcString();
					this.ActualVisitEndTimeLabel.Text = response.Value.ToString("M/d/yyyy h:mm tt");
					await this.SaveVisit();
				}
			}
			finally
			{
				IsEnabled = true;
			}
		}
		
		/// <summary>
		/// Clock-in Start Time Button Tapped
		/// </summary>
		private async void ActualVisitStartTimeTapped(object sender, EventArgs e)
		{
			// Returns before disabling the page when there is no parseable clock-in to edit.
			if (evvVisit.ClockInDetails.UserDocumentedDate.ToDateTimeOffsetFromSdkString() == null)
				return;

			IsEnabled = false;

			try
			{
				var currentDateTimeOffset = evvVisit.ClockInDetails.UserDocumentedDate.ToDateTimeOffsetFromSdkString().Value;

				if (this.appSettings?.PersistedSettings?.CurrentEvvConfiguration?.IsClockInDayMustMatchScheduledStartDayEnforced == true)
				{
					if (this.mobileAppointmentBindable.StartDate.Date != currentDateTimeOffset.Date)
						currentDateTimeOffset = new DateTimeOffset(this.mobileAppointmentBindable.StartDate);
				}

				var response = await NorrovioDateTimePicker.ShowAsync(currentDateTimeOffset, "Actual Clock In");
				if (response.WasSuccessful())
				{
					if (response.Value > DateTime.Now)
					{
						await NorrovioMessageBox.ShowAsync("Warning", "Actual start time cannot be in the future.  Please re-enter the time.", "Ok");
						return;
					}

					// Unlike the clock-out check, an equal time is rejected here, so the start
					// must be strictly before the end.
					if (response.Value >= evvVisit.ClockOutDetails.UserDocumentedDate.ToDateTimeOffsetFromSdkString().Value)
					{
						await NorrovioMessageBox.ShowAsync("Warning", "Actual start time cannot be larger than end time.  Please re-enter the time.", "Ok");
						return;
					}

					// Example: at 10:00 on the 8th, any start before 10:00 on the 1st is refused.
					if (response.Value < DateTimeOffset.Now.AddDays(-7))
					{
						await NorrovioMessageBox.ShowAsync("Warning", "Actual start time cannot be more than 7 days in the past.  Please re-enter the time.", "Ok");
						return;
					}

					// Uses the override-aware rule from the constructor and requires an exact
					// match of calendar days, with no grace period.
					if (this.enforceClockInDayMustMatchScheduledStartDay)
					{
						if (this.mobileAppointmentBindable.StartDate.Date != response.Value.Date)
						{
							await NorrovioMessageBox.ShowAsync("Warning", "Actual day must match the scheduled start day.  Please re-enter the time.", "Ok");
							return;
						}
					}

					var resultList = await this.localDataService.GetAllAsync<VisitSubmissionDetails>(DataSourceType.Messages, "Messages.Details");

					if (this.appSettings?.PersistedSettings?.CurrentEvvConfiguration?.IsOverlappingClockInTimesEnforced == true)
					{
						if (resultList.Value.CheckIfDateIsWithin(response.Value.DateTime))
						{
							await NorrovioMessageBox.ShowAsync("Warning", "The start time you entered occurs within the duration of a submitted session. Please update the start time.", "Ok");
							return;
						}
					}

					if (evvVisit.ClockInDetails.UserDocumentedDate.ToDateTimeOffsetFromSdkString().Value != response.Value)
						evvVisit.ClockInDetails.DidUserAlterDateOrTime = true;

					// Stores the DateTime part of the picked offset, and the label shows it in
					// local format.
					evvVisit.ClockInDetails.UserDocumentedDate = response.Value.DateTime.ToSdkUtcString();
					this.ActualVisitStartTimeLabel.Text = response.Value.DateTime.ToString("M/d/yyyy h:mm tt");
					await this.SaveVisit();
				}
			}
			finally
			{
				IsEnabled = true;
			}
		}

		/// <summary>
		/// Replaces the whole stored visit record, keyed by the appointment ID, with the current
		/// in-memory state.
		/// </summary>
		private async Task SaveVisit()
		{
			await this.localDataService.UpsertAsync(DataSourceType.App, "EvvVisits", this.evvVisit, this.evvVisit.AppointmentID.ID);
		}
		
		/// <summary>
		/// Back Tapped
		/// </summary>
		private async void BackTapped(object sender, EventArgs e)
		{
			IsEnabled = false;

			// Reports the page name, a "Successful" result and the seconds since construction
			// before leaving.
			MessagingCenter.Send<object, PageViewedEventArgs>(this, "XamarinPageViewed", new PageViewedEventArgs(GetType().Name, "Successful", (DateTimeOffset.Now - startTime).TotalSeconds));

			await Navigation.PopAsync(true);

			IsEnabled = true;
		}

		/// <summary>
		/// Calculate the Visit Duration
		/// </summary>
		private TimeSpan CalculateVisitDuration()
		{
			// Subtracts clock-in from clock-out: 9:00 to 10:30 gives 1.5 hours. It returns zero
			// when the clock-in is missing or unparseable, and needs a parseable clock-out
			// whenever a clock-in is present.
			return evvVisit?.ClockInDetails?.UserDocumentedDate?.ToDateTimeOffsetFromSdkString() != null ? evvVisit.ClockOutDetails.UserDocumentedDate.ToDateTimeOffsetFromSdkString().Value - evvVisit.ClockInDetails.UserDocumentedDate.ToDateTimeOffsetFromSdkString().Value : new TimeSpan(0);
		}
	}
}
