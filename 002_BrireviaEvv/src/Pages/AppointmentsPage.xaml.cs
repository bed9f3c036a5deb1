/*
 * Shows a caregiver's appointments one day at a time, with a side drawer for logout, submission
 * pages, the privacy policy and licenses. Each time the page appears it subscribes to two
 * messages, reads every stored appointment into allAppointmentBindables, and then
 * RefreshAppointmentListAsync filters that list down to currentDay. The day buttons move
 * currentDay only within the configured window around today and re-filter the cached list without
 * reading storage again. A banner is shown when the current visit has run past its scheduled end.
 * Tapping the banner resumes that visit through the same path as an appointment's Start button.
 */
using Brirevia.Essentials;
using Brirevia.Essentials.CareFabric.Cdm.Entities;
using Brirevia.Essentials.Interfaces;
using Brirevia.Essentials.CouchbaseLite;
using Brirevia.Essentials.CouchbaseLite.Interfaces;
using Brirevia.Essentials.Enumerations;
using Brirevia.Essentials.Rigging;
using Brirevia.Essentials.Xam;
using Brirevia.Essentials.Xam.Extended.Pages;
using Brirevia.Essentials.Xam.Extended.Visuals;
using Brirevia.Evv.Bindables;
using Brirevia.Evv.Enumerations;
using Brirevia.Evv.Interfaces;
using Brirevia.Evv.Rigging;
using FormsControls.Base;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Syncfusion.ListView.XForms;
using Syncfusion.XForms.Buttons;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brirevia.Evv.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppointmentsPage : AnimationPage
    {
        #region Read-Only Variables
        private readonly IAppLogger appLogger;
        /// <summary>
        /// FromValue is how many days back from today the user may browse, and ToValue is how many
        /// days forward.
        /// </summary>
        private readonly IntegerRange appointmentRangeInDays;
        private readonly IAppSettings appSettings;
        private readonly Xamarin.Forms.Command clockInCommand;
        private readonly ILocalDataService localDataService;
        #endregion

        #region Variables
        /// <summary>
        /// Holds every loaded appointment across all days, not only currentDay's. It is null until
        /// a load succeeds, or when the last load failed.
        /// </summary>
        private List<MobileAppointmentBindable> allAppointmentBindables;
        /// <summary>
        /// Always midnight: it is set from DateTime.Today or from a .Date, and only whole days are
        /// added to it. Because of this, the day differences below come out as whole numbers.
        /// </summary>
        private DateTime currentDay;
        #endregion

        public AppointmentsPage()
        {
            appLogger = AppInfrastructure.Container.GetInstance<IAppLogger>();
            appSettings = AppInfrastructure.Container.GetInstance<IAppSettings>();
            localDataService = AppInfrastructure.Container.GetInstance<ILocalDataService>();

            // Each appointment row receives this same command, so a Start tap in any row reaches
            // StartOrResumeVisit on this page.
            clockInCommand = new Xamarin.Forms.Command(StartOrResumeVisit);

            InitializeComponent();

            currentDay = DateTime.Today;

            // With no configuration, the user can browse 5 days back and 5 days forward.
            appointmentRangeInDays = appSettings.PersistedSettings?.CurrentEvvConfiguration?.AppointmentRangeInDays ?? new IntegerRange { FromValue = 5, ToValue = 5 };

            UpcomingScheduleButton.IsVisible = appSettings?.PersistedSettings?.IsUpcomingScheduleSupported ?? false;
        }

        #region Event Handlers (XAML)

        /// <summary>
        /// The page stays disabled while the confirmation dialog is open, so no other tap can act
        /// during it.
        /// </summary>
        internal async void LogoutButtonTapped(object sender, EventArgs e)
        {
            IsEnabled = false;

            NavigationDrawer.IsOpen = false;

            var confirmed = await NorrovioDialogBox.ShowAsync("Confirm Logout?"
                , "Are you certain you want to log out?"
                , "Yes", "No"
                , "Font Awesome 5 Free-Solid-900"
                , "\uF059"
                , (Color)Application.Current.Resources["AppPrimaryColor"]);

            if (confirmed.WasSuccessful())
            {
                // Logout itself is handled by whoever subscribes to ForceLogout; this page only
                // announces it.
                MessagingCenter.Send((object)this, "ForceLogout");

                MessagingCenter.Unsubscribe<object>(this, "DisplayClockOutVisual");
            }

            IsEnabled = true;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // These subscriptions pair with the unsubscribes in OnDisappearing, so the page only
            // reacts to these messages while it is on screen.
            MessagingCenter.Subscribe<object>(this, "DisplayClockOutVisual", OnDisplayClockOutVisual);
            MessagingCenter.Subscribe<object>(this, "QueuedMessagesTransmitted", OnQueuedMessagesTransmitted);

            // Appointments are reloaded on every appearance, for example when returning from the
            // details page, so changes made there are shown.
            await GetMobileAppointmentBindablesAsync();

            // This runs after the load so the banner reflects the stored visit at the time the
            // page is shown.
            PastEndDateNotificationGrid.IsVisible = AppUtils.IsCurrentEvvVisitPastEndDate(appSettings?.PersistedSettings?.CurrentEvvConfiguration?.NotifyWhenPastScheduledEndDateInMinutes, localDataService);
        }

        protected override bool OnBackButtonPressed()
        {
            // Ignore the current back button operation; keeps the user in the application ignoring what back button physical or soft key button is pressed.
            return true;
        }

        protected override void OnDisappearing()
        {
            MessagingCenter.Unsubscribe<object>(this, "DisplayClockOutVisual");
            MessagingCenter.Unsubscribe<object>(this, "QueuedMessagesTransmitted");

            base.OnDisappearing();
        }

        private async void AppointmentListView_OnItemTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            // Disabling the page during navigation blocks a second tap from pushing a second
            // details page. The finally block re-enables it even if the push fails.
            IsEnabled = false;

            try
            {
                if (e.ItemData is MobileAppointmentBindable appointmentBindable)
                {
                    await Navigation.PushAsync(new AppointmentDetailsPage(appointmentBindable) { PageAnimation = new SlidePageAnimation() { Duration = AnimationDuration.Normal, Subtype = AnimationSubtype.FromRight, Type = AnimationType.SlideInOverlay } });
                }
            }
            finally
            {
                IsEnabled = true;
            }
        }

        private async Task GetMobileAppointmentBindablesAsync()
        {
            try
            {
                // Clearing the list first means a failed read shows an empty list rather than
                // appointments left over from an earlier load.
                allAppointmentBindables = null;

                IResponse<List<MobileAppointment>> mobileAppointmentsRequest = await localDataService.GetAllAsync<MobileAppointment>(DataSourceType.App, "MobileAppointments");

                if ((mobileAppointmentsRequest != null) && mobileAppointmentsRequest.WasSuccessful())
                {
                    // Each appointment is wrapped with the shared services and clockInCommand. A
                    // null Value leaves the list null.
                    allAppointmentBindables = mobileAppointmentsRequest.Value?
                        .Select(s => new MobileAppointmentBindable(s, appLogger, appSettings, localDataService, clockInCommand))
                        .ToList();
                }

                // This runs even when the read failed, so the date label and list are always
                // redrawn for currentDay.
                await RefreshAppointmentListAsync();
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, so OnAppearing continues and still sets
                // the banner.
                appLogger.Log(ex
                    , logParameters: new[] {
                        new LogParameter("ExceptionCategory", nameof(Couchbase) , LogTarget.HiddenModal)
                        , new LogParameter("LogEventName", $"GetAllAsync<{nameof(MobileAppointment)}>", LogTarget.HiddenModal)
                        , new LogParameter("Method", $"{nameof(AppointmentsPage)}.{nameof(GetMobileAppointmentBindablesAsync)}", LogTarget.HiddenModal) });
            }
        }

        private void MenuButtonTapped(object sender, EventArgs e)
        {
            NavigationDrawer.ToggleDrawer();
        }

        private async void NextDayButtonTapped(object sender, EventArgs e)
        {
            currentDay = currentDay.AddDays(1);

            await RefreshAppointmentListAsync();

            // Next stays visible only while another step fits in the window. With ToValue 5:
            // moving from today+4 to today+5 gives 5 < 5, which is false, so Next hides and
            // today+5 is the furthest day reachable.
            NextDayButton.IsVisible = ((currentDay - DateTime.Today).TotalDays < appointmentRangeInDays.ToValue);

            PreviousDayButton.IsVisible = true;
            TodayButton.IsVisible = (DateTime.Today != currentDay);
        }

        private void OnDisplayClockOutVisual(object sender)
        {
            // The message can arrive from any thread, so the banner change is moved onto the UI
            // thread.
            Device.BeginInvokeOnMainThread(async () =>
            {
                // The banner pulses twice between 110% and 90% and then settles at normal size,
                // taking 1700 ms in all.
                PastEndDateNotificationGrid.IsVisible = true;
                await PastEndDateNotificationGrid.ScaleTo(1.1, 300);
                await PastEndDateNotificationGrid.ScaleTo(.9, 300);
                await PastEndDateNotificationGrid.ScaleTo(1.1, 300);
                await PastEndDateNotificationGrid.ScaleTo(.9, 300);
                await PastEndDateNotificationGrid.ScaleTo(1, 500);
            });
        }

        private void OnPastEndDateNotificationGridTapped(object sender, EventArgs e)
        {
            IsEnabled = false;

            try
            {
                // Only the first stored visit is considered as the one to resume.
                IResponse<List<EvvVisit>> evvVisits = localDataService.GetAllAsync<EvvVisit>(DataSourceType.App, "EvvVisits").Result;

                EvvVisit evvVisit = evvVisits.Value?.Count > 0 ? evvVisits.Value[0] : null;

                if (!string.IsNullOrWhiteSpace(evvVisit?.AppointmentID?.ID))
                {
                    MobileAppointmentBindable appointmentBindable = allAppointmentBindables?
                        .FirstOrDefault(f => f.AppointmentID?.ID == evvVisit.AppointmentID.ID);

                    if (appointmentBindable != null)
                    {
                        // This reuses the same path as the Start button of a visit, which resumes the
                        // visit that is past its end date.
                        StartOrResumeVisit(appointmentBindable);
                    }
                }
            }
            finally
            {
                IsEnabled = true;
            }
        }

        private async void OnQueuedMessagesTransmitted(object sender)
        {
            // This re-filters the cached list, and the refresh updates the submission details of
            // pending appointments; storage is not read again.
            await RefreshAppointmentListAsync();
        }

        private async void PendingSubmissionsButtonTapped(object sender, EventArgs e)
        {
            IsEnabled = false;

            // The drawer is closed before navigating, so it is not left open when the user comes
            // back.
            NavigationDrawer.IsOpen = false;

            try
            {
                await Navigation.PushAsync(new QueuedMessagesPage { PageAnimation = new SlidePageAnimation() { Duration = AnimationDuration.Normal, Subtype = AnimationSubtype.FromRight, Type = AnimationType.SlideInOverlay } });
            }
            finally
            {
                IsEnabled = true;
            }
        }

        private async void PreviousDayButtonTapped(object sender, EventArgs e)
        {
            currentDay = currentDay.AddDays(-1);

            await RefreshAppointmentListAsync();

            // This mirrors the Next rule using FromValue. With FromValue 5: stepping back to
            // today−5 gives 5 < 5, which is false, so Previous hides.
            PreviousDayButton.IsVisible = ((DateTime.Today - currentDay).TotalDays < appointmentRangeInDays.FromValue);

            NextDayButton.IsVisible = true;
            TodayButton.IsVisible = (DateTime.Today != currentDay);
        }

        private async void PrivacyPolicyButtonTapped(object sender, EventArgs e)
        {
            IsEnabled = false;

            NavigationDrawer.IsOpen = false;

            try
            {
                await Browser.OpenAsync("https://www.vendor.example/Privacy-Policy");
            }
            finally
            {
                IsEnabled = true;
            }
        }

        private async Task RefreshAppointmentListAsync()
        {
            IsEnabled = false;

            // The date is shown as month/day/year, without leading zeros on the month or day.
            CurrentDateLabel.Text = $"{currentDay:M/d/yyyy}";

            // Pending-submission details are refreshed before the list is rebuilt, so the rows
            // bind to current values.
            await UpdateAppointmentBindablesIsPendingSubmissionsAsync();

            // A new collection is built on each refresh, holding only appointments that start on
            // currentDay, ordered by start time. A null cache gives an empty list view.
            AppointmentListView.ItemsSource = (allAppointmentBindables == null)
                ? null
                : new ObservableCollection<MobileAppointmentBindable>(allAppointmentBindables.Where(w => (w.StartDate.Date == currentDay.Date)).OrderBy(o => o.StartDate));

            IsEnabled = true;
        }

        private async void SubmissionHistoryButtonTapped(object sender, EventArgs e)
        {
            IsEnabled = false;

            NavigationDrawer.IsOpen = false;

            try
            {
                await Navigation.PushAsync(new MessageHistoryPage { PageAnimation = new SlidePageAnimation() { Duration = AnimationDuration.Normal, Subtype = AnimationSubtype.FromRight, Type = AnimationType.SlideInOverlay } });
            }
            finally
            {
                IsEnabled = true;
            }
        }

        private async void ThirdPartyButtonTapped(object sender, EventArgs e)
        {
            IsEnabled = false;

            NavigationDrawer.IsOpen = false;

            try
            {
                // License texts are read from resources under the named prefix in this assembly.
                await Navigation.PushAsync(new ThirdPartyLicensePage(new ThirdPartyLicenseManager(Assembly.GetExecutingAssembly(), "Brirevia.Evv.Files.ThirdPartyLicenses"), appLogger, appSettings) { PageAnimation = new SlidePageAnimation() { Duration = AnimationDuration.Normal, Subtype = AnimationSubtype.FromRight, Type = AnimationType.SlideInOverlay } });
            }
            finally
            {
                IsEnabled = true;
            }
        }

        private async void TodayButtonTapped(object sender, EventArgs e)
        {
            currentDay = DateTime.Today;

            await RefreshAppointmentListAsync();

            // Today is always inside the window, so both step buttons are shown whenever the
            // window is at least one day on each side.
            NextDayButton.IsVisible = true;

            PreviousDayButton.IsVisible = true;
            TodayButton.IsVisible = false;
        }

        private async Task TryToGoToDate(DateTime? toDate)
        {
            if (toDate.HasValue)
            {
                // The target date is accepted only if it lies between today−FromValue and
                // today+ToValue, inclusive. With a 5/5 range, today−5 passes because 5 <= 5, but
                // today−6 is ignored and leaves the view unchanged.
                if ((DateTime.Today - toDate.Value.Date).TotalDays <= appointmentRangeInDays.FromValue)
                {
                    if ((toDate.Value.Date - DateTime.Today).TotalDays <= appointmentRangeInDays.ToValue)
                    {
                        currentDay = toDate.Value.Date;

                        await RefreshAppointmentListAsync();

                        // The button visibility rules are the same ones the step and Today
                        // handlers use, applied to the new day.
                        NextDayButton.IsVisible = ((currentDay - DateTime.Today).TotalDays < appointmentRangeInDays.ToValue);
                        PreviousDayButton.IsVisible = ((DateTime.Today - currentDay).TotalDays < appointmentRangeInDays.FromValue);
                        TodayButton.IsVisible = (DateTime.Today != currentDay);
                    }
                }
            }
        }

        private async void UpcomingScheduleButtonTapped(object sender, EventArgs e)
        {
            IsEnabled = false;

            NavigationDrawer.IsOpen = false;

            try
            {
                await Navigation.PushAsync(new UpcomingSchedulePage { PageAnimation = new SlidePageAnimation() { Duration = AnimationDuration.Normal, Subtype = AnimationSubtype.FromRight, Type = AnimationType.SlideInOverlay } });
            }
            finally
            {
                IsEnabled = true;
            }
        }

        private async Task UpdateAppointmentBindablesIsPendingSubmissionsAsync()
        {
            // Only appointments already marked as pending are refreshed; the others are left as
            // they are.
            List<MobileAppointmentBindable> pendingAppointmentBindables = allAppointmentBindables?
                .Where(w => w.IsPendingSubmissions).ToList();

            if (pendingAppointmentBindables?.Count > 0)
            {
                foreach (MobileAppointmentBindable appointmentBindable in pendingAppointmentBindables)
                {
                    // Each refresh is awaited one after another, so they run in sequence rather
                    // than in parallel.
                    await appointmentBindable.RefreshVisitSubmissionDetailsAsync();
                }
            }
        }

        #endregion
    }
}
