using System;
using FormsControls.Base;
using Brirevia.Evv.Enumerations;
using Brirevia.Evv.Interfaces;
using Brirevia.Evv.Rigging;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Brirevia.Evv.Bindables;
using Syncfusion.ListView.XForms;
using System.Linq;
using Brirevia.Essentials.Interfaces;
using Brirevia.Essentials.Xam.Events;

namespace Brirevia.Evv.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class QueuedMessagesPage : AnimationPage
    {
		/// <summary>
		/// Set in the constructor and read only in BackTapped, so the reported view time runs from
		/// page construction to the back tap.
		/// </summary>
		private readonly DateTime startTime;

		public QueuedMessagesPage()
		{
			InitializeComponent();

			var appSettings = AppInfrastructure.Container.GetInstance<IAppSettings>();

			startTime = DateTime.Now;

			// Read once at construction, so the banner does not follow later changes to the login
			// state.
			LoginRequiredStackLayout.IsVisible = appSettings.IsLoggedInWhileDisconnected;

			// The constructor waits on the task's Result, so the page is not built until the
			// queued messages have loaded.
			var response = AppInfrastructure.Container.GetInstance<ILocalDataService>().GetAllAsync<CareFabricMessage>(DataSourceType.Messages, "Messages.Queued").Result;
			// A null response, a null Value or an empty list all fall through to the empty-state
			// label.
			if (response != null && response.Value?.Count > 0)
			{
				NoMessagesLabel.IsVisible = false;
				MessagesListView.IsVisible = true;

				// Messages are listed oldest first, and each is wrapped in a bindable for the list
				// view.
				MessagesListView.ItemsSource = response.Value.OrderBy(o => o.CreatedDateTime).Select(s => new CareFabricMessageBindable(s));
			}
			else
			{
				NoMessagesLabel.IsVisible = true;
				MessagesListView.IsVisible = false;
			}

		}

		async void BackTapped(object sender, EventArgs e)
		{
			// startTime converts to a DateTimeOffset at the local offset, so a page left after
			// 12.5 seconds reports 12.5.
			Xamarin.Forms.MessagingCenter.Send<object, PageViewedEventArgs>(this, "XamarinPageViewed", 
				new PageViewedEventArgs(this.GetType().Name, "Successful", (DateTimeOffset.Now - startTime).TotalSeconds));
			await this.Navigation.PopAsync(true);
		}
	}
}
