/*
 * Shows an appointment's client, service and scheduled range, lets the caregiver enter an actual
 * start time, and starts an EVV visit from it. The constructor resolves services from the
 * container and decides whether the clock-in day must match the scheduled day; when that rule
 * applies and today differs, it shows the edit grid and disables Start. OnAppearing builds the map
 * once, geocodes the client address with up to three attempts when coordinates are missing, saves
 * them, then pins the client and widens the view to include the device. ActualVisitTimeTapped
 * checks a picked time against the future, seven-day, day-match and overlap rules before enabling
 * Start. StartVisitTapped merges task codes, saves an EvvVisit locally, queues a StartEvvVisit
 * message, waits for submission and replaces this page with the in-progress page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FormsControls.Base;
using Brirevia.Essentials.CareFabric.Cdm.Entities;
using Brirevia.Essentials.Enumerations;
using Brirevia.Essentials.Interfaces;
using Brirevia.Essentials.Rigging;
using Brirevia.Essentials.Xam.Extended.Visuals;
using Brirevia.Essentials.Xam.Events;
using Brirevia.Evv.Bindables;
using Brirevia.Evv.Enumerations;
using Brirevia.Evv.Interfaces;
using Brirevia.Evv.Rigging;
using Brirevia.Evv.Services;
using Brirevia.Evv.Visuals;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;
using Extensions = Brirevia.Essentials.CareFabric.Sdk.Rigging.Extensions;
using Environment = System.Environment;
using Map = Xamarin.Forms.Maps.Map;

namespace Brirevia.Evv.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VisitClockInPage : AnimationPage
    {
        #region Fields

        private readonly IAppLogger appLogger;
        private readonly IAppSettings appSettings;
        /// <summary>
        /// True when the clock-in day must equal the scheduled start day. It is set once in the
        /// constructor and read again when a picked time is checked.
        /// </summary>
        private readonly bool enforceClockInDayMustMatchScheduledStartDay;
        private readonly ILocalDataService localDataService;
        private readonly MobileAppointmentBindable mobileAppointmentBindable;
        private readonly ISerializer serializer;
        /// <summary>
        /// Time the page was built. It is used for the seconds-on-page figure in page-viewed
        /// messages and in the VisitStarted log.
        /// </summary>
        private readonly DateTime startTime;
        private readonly SystemService systemService;
        /// <summary>
        /// Stays false until a picked time passes every check. It chooses the picker's starting
        /// value and whether a failed pick resets the label and disables Start.
        /// </summary>
        private bool isDateAltered;
        /// <summary>
        /// Created on the first OnAppearing only, so later appearances reuse the same map instance.
        /// </summary>
        private Map theLocationMap;
        /// <summary>
        /// Starts as the current time run through RemoveSeconds and is replaced by an accepted
        /// picked time. The payload StartDate is taken from it whether or not a time was picked.
        /// </summary>
        private DateTime userEnteredVisitStartDate;

        #endregion

        #region Constructors

        public VisitClockInPage(MobileAppointmentBindable mobileAppointmentBindable)
        {
            appLogger             = AppInfrastructure.Container.GetInstance<IAppLogger>();
            appSettings           = AppInfrastructure.Container.GetInstance<IAppSettings>();
            localDataService      = AppInfrastructure.Container.GetInstance<ILocalDataService>();
            serializer            = AppInfrastructure.Container.GetInstance<ISerializer>();
            systemService         = AppInfrastructure.Container.GetInstance<SystemService>();
            this.mobileAppointmentBindable = mobileAppointmentBindable;
            // The date of this value is compared with the scheduled start date below to decide
            // whether the edit grid is shown.
            userEnteredVisitStartDate      = DateTime.Now.RemoveSeconds();

            InitializeComponent();

            ClientNameLabel.Text           = this.mobileAppointmentBindable.ClientName;
            ServiceNameLabel.Text          = this.mobileAppointmentBindable.ServiceDescription;
            AppointmentTimeRangeLabel.Text = this.mobileAppointmentBindable.AppointmentTimeRange;

            // Kept apart from the visit start value because it only measures time spent on the
            // page.
            startTime = DateTime.Now;

            // The == true comparison turns a missing settings chain or a null flag into false.
            enforceClockInDayMustMatchScheduledStartDay = appSettings?.PersistedSettings?.CurrentEvvConfiguration?
                .IsClockInDayMustMatchScheduledStartDayEnforced == true;
            // An appointment override wins whether it is true or false; the global value stands
            // only when the override is null. Example: global true and override false give false.
            if (this.mobileAppointmentBindable.MobileAppointment?.ConfigurationOverrides?
                    .IsClockInDayMustMatchScheduledStartDayEnforced != null)
            {
                enforceClockInDayMustMatchScheduledStartDay = this.mobileAppointmentBindable.MobileAppointment
                    .ConfigurationOverrides.IsClockInDayMustMatchScheduledStartDayEnforced.Value;
            }

            // Example: with enforcement on, an appointment scheduled for yesterday shows the grid
            // and keeps Start disabled until an accepted time on the scheduled day is picked. If
            // the days match or the rule is off, the grid stays hidden, Start is enabled and the
            // visit uses the current time.
            EditActualStartTimeGrid.IsVisible =
                enforceClockInDayMustMatchScheduledStartDay &&
                (this.mobileAppointmentBindable.StartDate.Date != userEnteredVisitStartDate.Date);
            StartVisitButton.IsEnabled = !EditActualStartTimeGrid.IsVisible;
        }

        /// <summary>
        /// Runs each time the page appears, so the geocoding and pinning below repeat on every
        /// appearance.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();

            if (theLocationMap == null)
            {
                try
                {
                    // Returns null when the device has no cached fix; in that case the map is
                    // built with no starting region.
                    var location = await Geolocation.GetLastKnownLocationAsync();
                    if (location != null)
                    {
                        // Centers a 0.3-mile radius on the device's last known position.
                        theLocationMap = new Map(MapSpan.FromCenterAndRadius(
                            new Position(location.Latitude, location.Longitude), Distance.FromMiles(0.3)))
                        {
                            IsShowingUser = true,
                            MapType       = MapType.Street,
                        };
                    }
                    else
                    {
                        theLocationMap = new Map {IsShowingUser = true, MapType = MapType.Street};
                    }

                    // This assignment sits inside the try, so if map creation fails the frame
                    // keeps its old content and the failure is only logged.
                    TheLocationMapFrame.Content = theLocationMap;
                }
                catch (Exception exception)
                {
                    appLogger.Log(exception, logParameters: new[]
                    {
                        new LogParameter("ExceptionCategory", "Xamarin"),
                        new LogParameter("LogEventName", "CreateMap"),
                        new LogParameter("Method", nameof(VisitClockInPage) + "." + nameof(OnAppearing)),
                    });
                }
            }

            // Geocoding and pinning run only when internet access is reported; offline, the map
            // stays as built above.
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                // Street1, City and StateCode must all be non-blank before the address is geocoded
                // or pinned.
                if (!string.IsNullOrWhiteSpace(mobileAppointmentBindable.AtAddress?.Street1))
                {
                    if (!string.IsNullOrWhiteSpace(mobileAppointmentBindable.AtAddress?.City))
                    {
                        if (!string.IsNullOrWhiteSpace(mobileAppointmentBindable.AtAddress?.StateCode))
                        {
                            // Geocoding runs only when either coordinate is missing, so stored
                            // coordinates are never looked up again.
                            if (!mobileAppointmentBindable.AtAddress.Latitude.HasValue ||
                                !mobileAppointmentBindable.AtAddress.Longitude.HasValue)
                            {
                                // Pauses 100 ms before the first geocoding attempt.
                                await Task.Delay(100);

                                // Makes up to three attempts. A successful one breaks out before
                                // the one-second wait; each failed or empty attempt is followed by
                                // that wait, including the last.
                                for (var i = 0; i < 3; i++)
                                {
                                    try
                                    {
                                        var geocoder = new Geocoder();
                                        // Builds the query as Street1, a comma, then CityStateZip.
                                        var address  = mobileAppointmentBindable.AtAddress.Street1 + ", " +
                                                       mobileAppointmentBindable.AtAddress.CityStateZip;
                                        var positions = await geocoder.GetPositionsForAddressAsync(address);
                                        var positionList = positions?.ToList();

                                        if (positionList?.Count > 0)
                                        {
                                            // Takes the first geocoder result and narrows it from
                                            // double to float. It is written to the appointment's
                                            // own AtAddress, while the checks below read the
                                            // bindable's AtAddress.
                                            mobileAppointmentBindable.MobileAppointment.AtAddress.Latitude =
                                                (float) positionList[0].Latitude;
                                            mobileAppointmentBindable.MobileAppointment.AtAddress.Longitude =
                                                (float) positionList[0].Longitude;

                                            // Persists the appointment under its appointment ID so
                                            // the coordinates are kept for later use. The result
                                            // is discarded.
                                            _ = await localDataService.UpsertAsync(DataSourceType.App,
                                                    "MobileAppointments",
                                                    mobileAppointmentBindable.MobileAppointment,
                                                    mobileAppointmentBindable.MobileAppointment.AppointmentID.ID);
                                            break;
                                        }
                                    }
                                    catch (Exception exception)
                                    {
                                        // The attempt number is logged one-based, so the three
                                        // attempts appear as #1 to #3.
                                        appLogger.Log(exception, logParameters: new[]
                                        {
                                            new LogParameter("ExceptionCategory", "Xamarin"),
                                            new LogParameter("LogEventName", $"GetGPSLocation try #{i + 1}"),
                                            new LogParameter("Method", nameof(VisitClockInPage) + "." + nameof(OnAppearing)),
                                        });
                                    }

                                    await Task.Delay(1000);
                                }
                            }

                            // The pin and zoom need both coordinates present.
                            if (mobileAppointmentBindable.AtAddress.Latitude.HasValue)
                            {
                                if (mobileAppointmentBindable.AtAddress.Longitude.HasValue)
                                {
                                    var position = new Position(
                                        mobileAppointmentBindable.AtAddress.Latitude.Value,
                                        mobileAppointmentBindable.AtAddress.Longitude.Value);

                                    // Null-conditional because the map stays null when its
                                    // creation threw.
                                    theLocationMap?.Pins.Add(new Pin
                                    {
                                        Label    = "Client",
                                        Position = position,
                                    });

                                    // Centers a span of 0.01 degrees of latitude and longitude on
                                    // the client.
                                    theLocationMap
                                       ?.MoveToRegion(new MapSpan(position, 0.01, 0.01));

                                    var clientGpsCoordinates = new GpsCoordinates
                                    {
                                        Latitude  = position.Latitude,
                                        Longitude = position.Longitude,
                                    };

                                    // Without location access the lookup throws; the map then
                                    // keeps the client view.
                                    Location checkLocation = null;
                                    try
                                    {
                                        checkLocation = await Geolocation.GetLastKnownLocationAsync();
                                    }
                                    catch (Exception exception)
                                    {
                                        appLogger.Log(exception, logParameters: new[]
                                        {
                                            new LogParameter("ExceptionCategory", "Xamarin"),
                                            new LogParameter("LogEventName", "GetGPSLocation"),
                                            new LogParameter("Method", nameof(VisitClockInPage) + "." + nameof(OnAppearing)),
                                        });
                                    }

                                    if (checkLocation != null)
                                    {
                                        var realLocationGpsCoordinates = new GpsCoordinates
                                        {
                                            Latitude  = checkLocation.Latitude,
                                            Longitude = checkLocation.Longitude,
                                        };

                                        // Distance in miles between the client address and the
                                        // device's last known position.
                                        var difference = AppUtils.DistanceBetween(
                                            clientGpsCoordinates,
                                            realLocationGpsCoordinates,
                                            DistanceType.Mile);
                                        // Widens the radius to 1.1 times the distance so both
                                        // points fit. Example: a device 2 miles away gives a
                                        // 2.2-mile radius centered on the client. A zero distance
                                        // keeps the 0.01-degree span.
                                        if (difference > 0)
                                        {
                                            theLocationMap
                                               ?.MoveToRegion(MapSpan.FromCenterAndRadius(position,
                                                    Distance.FromMiles(1.1 * difference)));
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        #endregion

        #region Private Methods

        private async void ActualVisitTimeTapped(object sender, EventArgs e)
        {
            // Disables the page while the picker and any warnings are open, which blocks repeated
            // taps; the finally block re-enables it.
            IsEnabled = false;

            try
            {
                // The picker starts at the last accepted time if there is one, otherwise at the
                // scheduled start.
                var response = await NorrovioDateTimePicker.ShowAsync(
                                   new DateTimeOffset(isDateAltered
                                                          ? userEnteredVisitStartDate
                                                          : mobileAppointmentBindable.StartDate), "Actual Clock In");
                // A response that is not successful skips every check and falls through to the
                // reset block below.
                if (response.WasSuccessful())
                {
                    // Each rejection below returns without touching isDateAltered, the label or
                    // the Start button, so any earlier accepted time remains in force.
                    if (response.Value > DateTimeOffset.Now)
                    {
                        //User selected a time later today, future
                        _ = await NorrovioMessageBox.ShowAsync("Warning",
                                "Actual time cannot be in the future.  Please re-enter the time.",
                                "Ok");
                        return;
                    }
                    else if (response.Value < DateTimeOffset.Now.AddDays(-7))
                    {
                        // Rejects anything earlier than exactly seven days before now. Example: at
                        // 9:00, a time seven days back at 8:59 is rejected and one at 9:01 is
                        // accepted.
                        _ = await NorrovioMessageBox.ShowAsync("Warning",
                                "Actual time cannot be more than 7 days in the past.  Please re-enter the time.",
                                "Ok");
                        return;
                    }

                    if (enforceClockInDayMustMatchScheduledStartDay)
                    {
                        // Compares only calendar dates: the scheduled start date against the date
                        // part of the picked offset.
                        if (mobileAppointmentBindable.StartDate.Date != response.Value.Date)
                        {
                            //Enforcement for day matching, but picked a day that is not the scheduled start date
                            _ = await NorrovioMessageBox.ShowAsync("Warning",
                                    "Actual day must match the scheduled start day.  Please re-enter the time.",
                                    "Ok");
                            return;
                        }
                    }

                    // Loads submitted-visit details from the messages store. This read happens
                    // even when the overlap rule is off.
                    var submissionDetailsResponse = await localDataService.GetAllAsync<VisitSubmissionDetails>(DataSourceType.Messages,
                                        "Messages.Details");

                    if (appSettings?.PersistedSettings?.CurrentEvvConfiguration?.IsOverlappingClockInTimesEnforced ==
                        true)
                    {
                        // A picked time that falls inside a submitted session, as judged by
                        // CheckIfDateIsWithin, is rejected.
                        if (submissionDetailsResponse.Value.CheckIfDateIsWithin(response.Value.DateTime))
                        {
                            //Enforcement for overlapping and start date is within overlap
                            _ = await NorrovioMessageBox.ShowAsync("Warning",
                                    "The start time you entered occurs within the duration of a submitted session. Please update the start time.",
                                    "Ok");
                            return;
                        }
                    }

                    // Reached only after every enabled rule passes. It records the pick, styles
                    // the label as a normal input and enables Start.
                    isDateAltered                    = true;
                    userEnteredVisitStartDate        = response.Value.DateTime;
                    ActualVisitTimeLabel.FontSize    = 20;
                    // Shows the time as month/day/year followed by hour:minute and AM or PM,
                    // without seconds.
                    ActualVisitTimeLabel.Text        = userEnteredVisitStartDate.ToString("M/d/yyyy h:mm tt");
                    ActualVisitTimeLabel.TextColor =
                        (Color) Application.Current.Resources["AppInputControlLabelTextColor"];
                    StartVisitButton.IsEnabled       = true;
                    return;
                }

                // When no time has been accepted yet, the label switches to an error prompt and
                // Start is disabled. If a time was accepted earlier, it is left as is.
                if (!isDateAltered)
                {
                    ActualVisitTimeLabel.FontSize    = 16;
                    ActualVisitTimeLabel.Text        = "Please put in actual start date/time";
                    ActualVisitTimeLabel.TextColor =
                        (Color) Application.Current.Resources["AppErrorMessageTextColor"];
                    StartVisitButton.IsEnabled       = false;
                }
            }
            finally
            {
                IsEnabled = true;
            }
        }

        private async void BackTapped(object sender, EventArgs e)
        {
            IsEnabled = false;
            // Reports the page name, a Successful status and the seconds spent on the page before
            // leaving.
            MessagingCenter.Send<object, PageViewedEventArgs>(this, "XamarinPageViewed", new PageViewedEventArgs(
                this.GetType().Name,
                "Successful",
                (DateTimeOffset.Now - startTime).TotalSeconds));
            // The page is re-enabled only after the pop completes.
            _ = await Navigation.PopAsync();
            IsEnabled = true;
        }

        private async void StartVisitTapped(object sender, EventArgs e)
        {
            IsEnabled = false;

            try
            {
                // Swaps the button for the busy indicator; the finally block restores both
                // whatever happens.
                StartVisitButton.IsVisible          = false;
                StartVisitBusyIndicator.IsBusy = true;

                GpsCoordinates gpsCoordinates = null;

                // The device position is recorded only when internet access is reported; otherwise
                // the visit carries null coordinates.
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    var location = await Geolocation.GetLastKnownLocationAsync();
                    if (location != null)
                    {
                        gpsCoordinates = new GpsCoordinates
                        {
                            Latitude  = location.Latitude,
                            Longitude = location.Longitude,
                        };
                    }
                }

                // When the appointment has a task list, merged client tasks are added to that same
                // list object, not to a copy.
                var tasks = mobileAppointmentBindable.MobileAppointment?.TaskCodes ?? new List<EvvNotedCodedEntry>();

                var response = await localDataService.GetAsync<EvvClientTaskList>(DataSourceType.App,
                                   "ClientTasks",
                                   mobileAppointmentBindable.MobileAppointment?.ClientID?.ID);
                if (response.WasSuccessful())
                {
                    if (response.Value?.TaskCodes?.Count > 0)
                    {
                        foreach (var codedEntry in response.Value.TaskCodes)
                        {
                            // Adds each client task whose Code is not already present, so codes on
                            // both lists appear once.
                            if (!tasks.Exists(f => f.Code == codedEntry.Code))
                            {
                                tasks.Add(codedEntry);
                            }
                        }
                    }
                }

                // The edited time is used only when the grid is visible; otherwise the current
                // time is used. The DateTime converts to an offset using the local time zone.
                DateTimeOffset startDate = EditActualStartTimeGrid.IsVisible ? userEnteredVisitStartDate : DateTimeOffset.Now;

                // DidUserAlterDateOrTime follows the grid's visibility, not whether a time was
                // actually picked.
                var evvVisit = new EvvVisit
                {
                    AppointmentAddress = mobileAppointmentBindable.MobileAppointment?.AtAddress,
                    AppointmentID      = mobileAppointmentBindable.AppointmentID,
                    ClientID           = mobileAppointmentBindable.ClientID,
                    ClockInDetails     = new EvvVisitActionDetails
                    {
                        DidUserAlterDateOrTime     =  EditActualStartTimeGrid.IsVisible,
                        DeviceRecordedDate         = Extensions.ToSdkUtcString(DateTime.Now),
                        DeviceRecordedGpsCoordinates = gpsCoordinates,
                        UserDocumentedDate         = Extensions.ToSdkUtcString(startDate.RemoveSeconds())
                    },
                    EvvVisitID = new CareFabricID(Guid.NewGuid().ToString()),
                    ExtendedAttributes =
                        new List<IdTypeValuePair>
                        {
                            new IdTypeValuePair {ID = "WorkFlowStep", Value = "InProgress"}
                        },
                    StaffMemberID = new CareFabricID(null, appSettings.PersistedSettings?.CurrentStaffMemberID,
                        appSettings.PersistedSettings?.Scope),
                    Tasks = tasks.Select(s => new EvvVisitTask {TaskCode = s}).ToList(),
                };

                // Upserts the visit keyed by its appointment ID, so a stored visit with the same
                // appointment ID is replaced.
                _ = await localDataService.UpsertAsync(DataSourceType.App, "EvvVisits", evvVisit, evvVisit.AppointmentID?.ID);

                // StartDate comes from userEnteredVisitStartDate. When no time was picked, that is
                // the page-open time, while UserDocumentedDate above uses the current time.
                var payload = new StartEvvVisitInputPayload
                {
                    StartDate         = Extensions.ToSdkUtcString(userEnteredVisitStartDate),
                    StartGpsCoordinates = gpsCoordinates,
                    EvvVisit          = evvVisit,
                };

                // The description has four lines: client name, service, scheduled date in short
                // format and the time range.
                var startEvvVisitCareFabricMessage = new CareFabricMessage
                {
                    CreatedDateTime = DateTimeOffset.Now,
                    Description = $"{mobileAppointmentBindable.ClientName}" +
                                  $"{Environment.NewLine}{mobileAppointmentBindable.ServiceDescription}" +
                                  $"{Environment.NewLine}{mobileAppointmentBindable.StartDate:d}" +
                                  $"{Environment.NewLine}{mobileAppointmentBindable.AppointmentTimeRange}",
                    MessageID   = Guid.NewGuid(),
                    MessageType = Essentials.CareFabric.Sdk.Enumerations.MessageType.Invoke,
                    MessageName = "StartEvvVisit",
                    Json        = serializer.ToJsonString(payload),
                    UserID      = appSettings.PersistedSettings?.CurrentStaffMemberID
                };

                // Queued under Messages.Queued, keyed by the message ID as text.
                _ = await localDataService.UpsertAsync(DataSourceType.Messages,
                        "Messages.Queued", startEvvVisitCareFabricMessage,
                        startEvvVisitCareFabricMessage.MessageID.ToString());

                // Logs the seconds on the page to two decimals, sent to both mobile and
                // web-service targets.
                appLogger.Log("VisitStarted",
                              "Successful",
                              logTarget: LogTarget.Mobile | LogTarget.WebService,
                              logParameters: new LogParameter(nameof(PageViewedEventArgs.DurationInSeconds),
                                              (DateTimeOffset.Now - startTime).TotalSeconds.ToString("F2"),
                                              LogTarget.WebService));

                //Give the system a chance before navigating away
                await systemService.WaitForSubmitCareFabricMessagesCompletedAsync();

                // Sent only after the submission wait has finished, so the reported duration
                // includes it.
                MessagingCenter.Send<object, PageViewedEventArgs>(this, "XamarinPageViewed", new PageViewedEventArgs(
                    this.GetType().Name,
                    "Successful",
                    (DateTimeOffset.Now-startTime).TotalSeconds));

                // The in-progress page receives the same bindable and the visit just saved, with a
                // medium slide-up animation.
                var visitInProgressPage = new VisitInProgressPage(mobileAppointmentBindable, evvVisit)
                {
                    PageAnimation = new SlidePageAnimation
                    {
                        Duration = AnimationDuration.Medium,
                        Subtype  = AnimationSubtype.FromBottom,
                        Type     = AnimationType.Slide,
                    },
                };

                // The push is awaited before this page is removed from the stack.
                await Navigation.PushAsync(visitInProgressPage, true);

                // Removing this page after the push means going back from the in-progress page
                // does not return to clock-in.
                Navigation.RemovePage(this);
            }
            catch (Exception exception)
            {
                // Any failure in the steps above is only logged; the page stays open and the
                // finally block restores the button, so the user can tap again.
                appLogger.Log(exception, logParameters: new[]
                {
                    new LogParameter("ExceptionCategory", "Xamarin"),
                    new LogParameter("LogEventName", "StartVisit"),
                    new LogParameter("Method", nameof(VisitClockInPage) + "." + nameof(StartVisitTapped)),
                });
            }
            finally
            {
                // Also runs after a successful navigation, on the page that has just been removed.
                StartVisitButton.IsVisible          = true;
                StartVisitBusyIndicator.IsBusy = false;
                IsEnabled                      = true;
            }
        }

        #endregion
    }
}
