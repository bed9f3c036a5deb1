/*
 * Shows grouped name/value details as a stacked list and puts the same details on the clipboard as
 * plain text. The constructor builds the views from the XAML resource templates, starts the
 * clipboard copy, then records a start time. When the back button is pressed, a
 * "XamarinPageViewed" message is sent through MessagingCenter with the seconds spent on the page,
 * and the page is popped. IsEnabled is set to false while an awaited operation is in progress.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Brirevia.Essentials.Interfaces;
using Brirevia.Essentials.Xam.Events;
using Brirevia.Essentials.Xam.Extended.Interfaces;

using Xamarin.Essentials;
using Xamarin.Forms;

namespace Brirevia.Essentials.Xam.Extended.Pages
{
    /// <summary>
    /// Defines a <see cref="SystemDetailsPage" />.
    /// </summary>
    public partial class SystemDetailsPage
    {
        #region instance fields
        private readonly IAppLogger appLogger;
        private readonly IAppSettings appSettings;
        /// <summary>
        /// Taken from DateTime.Now and later subtracted from DateTimeOffset.Now, so both sides use
        /// local time.
        /// </summary>
        private readonly DateTime startTime;
        #endregion

        #region constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="SystemDetailsPage" /> class.
        /// </summary>
        /// <param name="systemDetailsData">The systemDetailsData <see cref="Dictionary{TKey, TValue}" />.</param>
        /// <param name="appLogger">The appLogger <see cref="IAppLogger" />.</param>
        /// <param name="appSettings">The appSettings <see cref="IAppSettings" />.</param>
        public SystemDetailsPage(Dictionary<string, List<KeyValuePair<string, string>>> systemDetailsData, IAppLogger appLogger, IAppSettings appSettings)
        {
            this.appLogger = appLogger;
            this.appSettings = appSettings;

            InitializeComponent();
            PopulateStackLayout(systemDetailsData);
            CopyToClipboard(systemDetailsData);
            // The copy method runs synchronously only up to its first await, so this timestamp may
            // be taken before the clipboard write has finished.
            startTime = DateTime.Now;
        }
        #endregion

        #region event handlers
        private async void BackButton_Clicked(object sender, EventArgs e)
        {
            IsEnabled = false;

            try
            {
                // The elapsed time is a fractional number of seconds; for example, a start at
                // 10:00:00 and a tap at 10:00:12.5 report 12.5.
                MessagingCenter.Send<object, PageViewedEventArgs>(this, "XamarinPageViewed", new PageViewedEventArgs(GetType().Name, "Successful", (DateTimeOffset.Now - startTime).TotalSeconds));
                await Navigation.PopAsync();
            }
            finally
            {
                // Runs even if PopAsync throws, so the page never stays disabled.
                IsEnabled = true;
            }
        }

        private async void CopyToClipboard(Dictionary<string, List<KeyValuePair<string, string>>> systemDetailsData)
        {
            // The page stays disabled until the clipboard write completes or fails.
            IsEnabled = false;

            try
            {
                var builder = new StringBuilder();

                // Unlike the layout, groups with empty or null lists still get a header.
                foreach (var entry in systemDetailsData)
                {
                    // Each group's name is framed by two lines of 80 '=' characters, and each
                    // detail follows on its own line as "   Key : Value".
                    builder.AppendLine(new string('=', 80));
                    builder.AppendLine(entry.Key);
                    builder.AppendLine(new string('=', 80));

                    // A null list is replaced by an empty one, so only the framed header is
                    // written.
                    foreach (var detail in entry.Value ?? new List<KeyValuePair<string, string>>())
                        builder.AppendLine($"   {detail.Key} : {detail.Value}");
                }

                await Clipboard.SetTextAsync(builder.ToString());
            }
            finally
            {
                IsEnabled = true;
            }
        }

        #endregion

        private void PopulateStackLayout(Dictionary<string, List<KeyValuePair<string, string>>> systemDetailsData)
        {
            // Clearing first stops a repeated call from duplicating the views.
            DetailsStackLayout.Children.Clear();

            foreach (var kvpData in systemDetailsData)
            {
                // When the list is null, the comparison is false, so groups with null or empty
                // lists get no views at all.
                if (kvpData.Value?.Count > 0)
                {
                    if (Resources["GroupHeaderDataTemplate"] is DataTemplate groupTemplate)
                    {
                        // Template content that is not a View is skipped without error.
                        if(groupTemplate.CreateContent() is View viewGroup)
                        {
                            viewGroup.BindingContext = kvpData;
                            DetailsStackLayout.Children.Add(viewGroup);
                        }
                    }

                    foreach(var kvp in kvpData.Value)
                    {
                        if (Resources["ItemDataTemplate"] is DataTemplate itemTemplate)
                        {
                            if (itemTemplate.CreateContent() is View viewItem)
                            {
                                // Binding to the pair itself lets the item template read its Key
                                // and Value.
                                viewItem.BindingContext = kvp;
                                DetailsStackLayout.Children.Add(viewItem);
                            }
                        }
                    }
                }
            }
        }
    }
}
