using System;
using System.Linq;
using Brirevia.Evv.Bindables;
using Brirevia.Evv.Enumerations;
using Brirevia.Evv.Interfaces;
using Brirevia.Evv.Rigging;
using Brirevia.Essentials.CareFabric.Cdm.Entities;
using Brirevia.Essentials.CareFabric.Sdk.Rigging;
using Brirevia.Essentials.Rigging;
using Brirevia.Essentials.Xam.Events;
using Xamarin.Forms;

namespace Brirevia.Evv.Pages
{
	public partial class UpcomingSchedulePage : FormsControls.Base.AnimationPage
	{
		#region Fields

		private readonly DateTime startTime;

		#endregion

		#region Constructors

		public UpcomingSchedulePage ()
		{
			InitializeComponent ();

			// Taken before the blocking load, so the viewed time sent on back includes loading.
			startTime = DateTime.Now;

			// Get the list of upcoming schedule items stored within the database.
			var apiResponse = AppInfrastructure.Container.GetInstance<ILocalDataService>().GetAllAsync<MobileScheduleItem>(DataSourceType.App, "ScheduleItem").Result;

			// Check to see if there were any results
			if (apiResponse?.Value?.Count > 0)
			{
				// Show the ListView
				this.NoItemsLabel.IsVisible = false;
				this.ScheduledItemsListView.IsVisible = true;

				var listToDisplay = new System.Collections.Generic.List<ScheduleItemBindable>();

				// Go through each schedule item validating the start and end dates are set
				foreach (var item in apiResponse.Value.Where(w => !string.IsNullOrWhiteSpace(w.StartDate)).OrderBy(o => o.StartDate.ToDateTimeOffsetFromSdkString().Value))
				{
					// Get the start and end date
					var endDate = item.EndDate?.ToDateTimeOffsetFromSdkString();
					var startDate = item.StartDate?.ToDateTimeOffsetFromSdkString();

					// Check to see if they are set
					if (startDate.HasValue && endDate.HasValue && !string.IsNullOrWhiteSpace(item.Title))
					{
						// The bound is inclusive of the end date, so a visit spanning Monday to
						// Wednesday gives 2 days of difference and three rows; a visit whose end
						// date is before its start date gives a negative count and no rows.
						for (int i=0; i<=(endDate.Value.Date - startDate.Value.Date).TotalDays; i++)
						{
							var displayDate = startDate.Value.Date.AddDays(i);
							// Checked before this row is added, so only the first row added for a
							// calendar date is passed as the first item for that date.
							var isDateAlreadyListed = listToDisplay.Any(a => a.DisplayDate.Date == displayDate.Date);

							listToDisplay.Add(new ScheduleItemBindable(displayDate, item, !isDateAlreadyListed));
						}
					}
				}

				// Sorting by start, then display date, then putting the first item for each date
				// ahead of the rest keeps the date heading row at the top of its group.
				this.ScheduledItemsListView.ItemsSource = listToDisplay.OrderBy(o => o.StartDate.Value).ThenBy(t => t.DisplayDate).ThenBy(t => !t.IsFirstItemForDate);
			}
			else
			{
				// Show the label, and hide the ListView
				this.NoItemsLabel.IsVisible = true;
				this.ScheduledItemsListView.IsVisible = false;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Handles the back button tapped event in the Xamarin based application.
		/// </summary>
		/// <param name="sender">The object the event was executed against</param>
		/// <param name="e">The arguments passed from the caller</param>
		private async void BackTapped(object sender, EventArgs e)
		{
			// Send the page viewed event within the MessagingCenter
			MessagingCenter.Send<object, PageViewedEventArgs>(this, "XamarinPageViewed", new PageViewedEventArgs(GetType().Name, "Successful", (DateTimeOffset.Now - startTime).TotalSeconds, null));

			// The page-viewed event is sent before the pop, while the page is still on the stack.
			await Navigation.PopAsync();
		}

		#endregion
	}
}
