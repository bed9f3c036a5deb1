/*
 * Two handlers for the appointments page's navigation-drawer menu. The refresh handler checks the
 * local "EvvVisits" app collection and, if a visit is stored there, warns and jumps to that
 * visit's date instead of syncing; otherwise it opens a sync page that takes this page's place in
 * the stack. The system-details handler reads collection counts from three local data sources and
 * the stored full-sync record, merges them with generated system details, and opens a details
 * page. Both disable the page and close the drawer before any await, and re-enable the page in a
 * finally block.
 */
namespace Brirevia.Evv.Pages
{
    using FormsControls.Base;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Brirevia.Essentials.CareFabric.Cdm.Entities;
    using Brirevia.Essentials.CareFabric.Sdk.Rigging;
    using Brirevia.Essentials.Xam.Extended.Rigging;
    using Brirevia.Essentials.Xam.Extended.Visuals;
    using Brirevia.Essentials.Xam.Rigging;

    using Rigging;
    using Xamarin.Forms;
    using Bindables;
    using Enumerations;

    public partial class AppointmentsPage : AnimationPage
    {
        private async void RefreshScheduleButtonTapped(object sender, EventArgs e)
        {

            {

                // Disabled before the first await so a second tap cannot start another refresh
                // while this one is still running.
                this.IsEnabled = false;

                this.NavigationDrawer.IsOpen = false;

                // Waits 100 ms after closing the drawer, before the connectivity check and any
                // data access.
                await Task.Delay(100);

                try
                {
                    // When offline, no local data is read and only the warning is shown.
                    if (XamarinUtils.IsOnline())
                    {
                        // Any record in this collection is treated as a visit in progress, and
                        // only the first one is used.
                        var response = await localDataService.GetAllAsync<EvvVisit>(DataSourceType.App, "EvvVisits");

                        // A null response, a null Value or an empty list all give null, which
                        // leads to the sync branch.
                        EvvVisit evvVisit = response?.Value?.Count > 0 ? response.Value[0] : null;

                        if (evvVisit != null)
                        {
                            // If the clock-in date is missing, the "Started at" line ends with
                            // empty text instead of a time.
                            await NorrovioMessageBox.ShowAsync(
                                            "Warning",
                                            $"You already have a visit currently in progress." +
                                            $"{Environment.NewLine}" +
                                            $"Started at {evvVisit.ClockInDetails?.UserDocumentedDate?.ToDateTimeFromSdkString():M/d/yyyy h:mm tt}" +
                                            $"{Environment.NewLine}" +
                                            $"Either submit or undo this visit and try again.",
                                            "Ok");

                            MobileAppointmentBindable mobileAppointmentBindable = allAppointmentBindables.FirstOrDefault(appointment => appointment.AppointmentID?.ID == evvVisit.AppointmentID?.ID);

                            // Uses the matching appointment's start date first and the visit's
                            // clock-in date second; if neither exists, null is passed on.
                            await TryToGoToDate(
                                mobileAppointmentBindable?.StartDate ??
                                evvVisit.ClockInDetails?.UserDocumentedDate?.ToDateTimeFromSdkString()
                            );
                        }
                        else
                        {
                            // The sync page replaces this page: it is pushed first, then this page
                            // is removed so Back does not return here.
                            await Navigation.PushAsync(new SyncPage(true) { PageAnimation = new SlidePageAnimation { Duration = AnimationDuration.Normal, Subtype = AnimationSubtype.FromRight, Type = AnimationType.Push } });

                            Navigation.RemovePage(this);
                        }
                    }
                    else
                    {
                        await NorrovioMessageBox.ShowAsync(
                                            "Warning",
                                            $"No internet connection available.",
                                            "Ok"
                                        );
                    }
                }
                finally
                {
                    // Runs on every path, including both warnings and after this page has been
                    // removed from the stack.
                    this.IsEnabled = true;
                }
            }
        }

        /// <summary>
        /// Uses the same disable and close-drawer pattern as the refresh handler, but without the
        /// short delay.
        /// </summary>
        private async void SystemDetailsMenuButton_Clicked(object sender, EventArgs e)
        {
            this.IsEnabled = false;

            this.NavigationDrawer.IsOpen = false;

            try
            {
                // The three count lookups and the sync lookup run one after another, not at the
                // same time.
                var messagesCountsResponse = await localDataService.GetCollectionCountsAsync(DataSourceType.Messages);

                var appCountsResponse = await localDataService.GetCollectionCountsAsync(DataSourceType.App);

                var systemCountsResponse = await localDataService.GetCollectionCountsAsync(DataSourceType.System);

                // The last full sync is read as a single fixed record from the System source.
                var lastSyncDetailsResponse = await localDataService.GetAsync<SynchronizationDetails>(DataSourceType.System, "FullSyncDetails", "FullSyncDetails01");


                Dictionary<string, List<KeyValuePair<string, string>>> systemDetailsData = ExtendedUtils.GenerateSystemDetailsData();

                // Dictionary.Add throws if the generated data already has an "Environment"
                // section. Null-conditional chains give null values, and interpolated values give
                // empty text, when settings or the sync record are missing.
                systemDetailsData.Add(
                    "Environment",
                    new List<KeyValuePair<string, string>> {
                        new KeyValuePair<string, string>("Auto Logout(minutes)", appSettings.PersistedSettings?.CurrentEvvConfiguration?.AutoLogoutInMinutes.ToString()),

                        new KeyValuePair<string, string>("AppMode", appSettings.AppMode.ToString()),
                        new KeyValuePair<string, string>("Biometrics allowed?", appSettings.PersistedSettings?.IsSecurityBiometricsEnabled == true ? "Yes" : "No"),
                        new KeyValuePair<string, string>("CareFabric Environment" , appSettings.CurrentCareFabricEnvironmentSettings.Environment.ToString()),

                        new KeyValuePair<string, string>("Last Sync Date", $"{lastSyncDetailsResponse?.Value?.RunDate.LocalDateTime}"),
                        new KeyValuePair<string, string>("Last Sync Successful", $"{lastSyncDetailsResponse?.Value?.WasSuccessful}"),
                        new KeyValuePair<string, string>("Last Sync Duration(minutes)", lastSyncDetailsResponse?.Value?.RunDuration.TotalMinutes.ToString("F1")),

                        new KeyValuePair<string, string>("SDK Scope", appSettings.PersistedSettings?.Scope),
                        new KeyValuePair<string, string>("Require Sync(hours)", appSettings.PersistedSettings?.CurrentEvvConfiguration?.RequireSyncInHours.ToString()),

                        new KeyValuePair<string, string>("Staff Member ID", appSettings.PersistedSettings?.CurrentStaffMemberID),
                        new KeyValuePair<string, string>("User Name" , appSettings.PersistedSettings?.CurrentUserName)
                    });

                // Each source has its own prefix, so the same collection name from two sources
                // shows up as two rows told apart by their labels.
                List<KeyValuePair<string, string>> localData = new List<KeyValuePair<string, string>>();

                if (appCountsResponse?.Value?.Count > 0)
                {
                    // Counts from the App source are labelled "Caregiver".
                    localData.AddRange(appCountsResponse.Value.Select(s => new KeyValuePair<string, string>("Caregiver :: " + s.Key, s.Value.ToString())));
                }

                if (messagesCountsResponse?.Value?.Count > 0)
                {
                    localData.AddRange(messagesCountsResponse.Value.Select(s => new KeyValuePair<string, string>("Messages :: " + s.Key, s.Value.ToString())));
                }

                if (systemCountsResponse?.Value?.Count > 0)
                {
                    localData.AddRange(systemCountsResponse.Value.Select(s => new KeyValuePair<string, string>("System :: " + s.Key, s.Value.ToString())));
                }


                // This section is always added, even when all three sources return no counts and
                // the list is empty.
                systemDetailsData.Add(
                    "Local Data Counts",
                    localData
                );



                await Navigation.PushAsync(new Essentials.Xam.Extended.Pages.SystemDetailsPage(systemDetailsData, appLogger, appSettings) { PageAnimation = new SlidePageAnimation { Duration = AnimationDuration.Normal, Subtype = AnimationSubtype.FromRight, Type = AnimationType.Push } });
            }
            finally
            {
                // Runs even when a lookup or navigation throws, so the page cannot be left
                // disabled.
                this.IsEnabled = true;
            }
        }
    }
}
