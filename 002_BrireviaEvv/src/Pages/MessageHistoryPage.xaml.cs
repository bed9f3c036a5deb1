/*
 * Shows the locally saved submitted messages, newest first, or a no-history label when there are
 * none. The constructor loads the messages once and records when the page opened. Tapping back
 * sends a page-viewed event with the seconds since then and pops the page.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Brirevia.Evv.Rigging;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Brirevia.Evv.Bindables;
using Brirevia.Evv.Enumerations;
using Brirevia.Evv.Interfaces;

namespace Brirevia.Evv.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MessageHistoryPage : FormsControls.Base.AnimationPage
    {
        /// <summary>
        /// Set in the constructor and read in BackTapped to measure how long the page was open.
        /// </summary>
        private readonly DateTime startTime;

        public MessageHistoryPage()
        {

            this.InitializeComponent();

            IAppSettings _appSettings = Rigging.AppInfrastructure.Container.GetInstance<IAppSettings>();

            startTime = DateTime.Now;

            // Blocks on the async load so the list is ready before the constructor returns.
            Brirevia.Essentials.Interfaces.IResponse<List<CareFabricMessage>> savedMessages = Rigging.AppInfrastructure.Container.GetInstance<ILocalDataService>().GetAllAsync<CareFabricMessage>(DataSourceType.Messages, "Messages.Submitted").Result;

            // A value of 30 gives "No submissions in the last 30 days."; zero or less keeps the
            // label's existing text.
            if (_appSettings.PersistedSettings.CurrentEvvConfiguration.SaveMessageHistoryInDays > 0)
            {
                NoHistoryLabel.Text = $"No submissions in the last {_appSettings.PersistedSettings.CurrentEvvConfiguration.SaveMessageHistoryInDays} days.";
            }

            // A null response, a null Value or an empty list all take the else branch.
            if (savedMessages != null && savedMessages.Value?.Count > 0)
            {
                NoHistoryLabel.IsVisible = false;
                HxListView.IsVisible = true;

                // Select is lazy, so each bindable wrapper is built as the list view enumerates
                // the source.
                HxListView.ItemsSource = savedMessages.Value
                        .OrderByDescending(o => o.CreatedDateTime)
                        .Select(s => new CareFabricMessageBindable(s));
            }
            else
            {
                NoHistoryLabel.IsVisible = true;
                HxListView.IsVisible = false;
            }
        }

        /// <summary>
        /// Handles the Back Button tapped event.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private async void BackTapped(object sender, EventArgs e)
        {
            // startTime converts implicitly to a local DateTimeOffset, so a page open for 12.5
            // seconds reports 12.5.
            MessagingCenter.Send<object, Essentials.Xam.Events.PageViewedEventArgs>(this, "XamarinPageViewed", new Essentials.Xam.Events.PageViewedEventArgs(this.GetType().Name, "Successful", (DateTimeOffset.Now - startTime).TotalSeconds));

            await Navigation.PopAsync(true);
        }
    }
}
