/*
 * Lists third-party license resources sorted by resource name, each shown by its file name without
 * extension, and opens the tapped license's full text on a new page that slides in from the right.
 * The back button sends a page-viewed message with the seconds spent on the page, then pops it.
 * Both handlers disable the page while they run and re-enable it in finally, so further taps are
 * blocked until navigation completes.
 */
using Brirevia.Essentials.Interfaces;
using Brirevia.Essentials.Rigging;
using Brirevia.Essentials.Xam.Events;
using Brirevia.Essentials.Xam.Interfaces;
using Syncfusion.ListView.XForms;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FormsControls.Base;
using System.Collections.Generic;

namespace Brirevia.Essentials.Xam.Extended.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ThirdPartyLicensePage : FormsControls.Base.AnimationPage
	{
        private readonly IAppLogger appLogger;
        private readonly IAppSettings appSettings;
        /// <summary>
        /// Set at the end of construction; the back handler subtracts it from DateTimeOffset.Now to
        /// get the seconds on the page.
        /// </summary>
        private readonly DateTime startTime;
        private readonly ThirdPartyLicenseManager thirdPartyLicenseManager;

		public ThirdPartyLicensePage (ThirdPartyLicenseManager thirdPartyLicenseManager, IAppLogger appLogger, IAppSettings appSettings)
		{
			InitializeComponent ();

            this.thirdPartyLicenseManager = thirdPartyLicenseManager;
            this.appLogger = appLogger;
            this.appSettings = appSettings;

            // Each item's Key is the display name and its Value the full resource name, which the
            // tap handler passes back to load the text.
            LicenseListView.ItemsSource = thirdPartyLicenseManager.LicenseResourceNames
                .OrderBy(o => o)
                .Select(s => new KeyValuePair<string, string>(thirdPartyLicenseManager.GetLicenseFileNameWithoutExtension(s)
                    , s));

            startTime = DateTime.Now;
        }

        private async void BackButton_Clicked(object sender, EventArgs e)
        {
            IsEnabled = false;

            try
            {
                // Sent before PopAsync, carrying the page type name, the "Successful" status and
                // the elapsed seconds.
                MessagingCenter.Send<Object, PageViewedEventArgs>(this, "XamarinPageViewed",
                new PageViewedEventArgs(GetType().Name, "Successful",
                    (DateTimeOffset.Now - startTime).TotalSeconds
                ));

                await Navigation.PopAsync();
            }
            finally
            {
                IsEnabled = true;
            }
        }

        private async void LicenseListView_ItemTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            IsEnabled = false;

            try
            {
                // Items of any other type open nothing.
                if (e.ItemData is KeyValuePair<string,string> kvp)
                {
                    string licenseText = thirdPartyLicenseManager.GetLicenseText(kvp.Value);

                    FullTextPage fullTextPage = new FullTextPage("License", licenseText)
                    {
                        PageAnimation = new FormsControls.Base.SlidePageAnimation
                        {
                            Duration = AnimationDuration.Default,
                            Subtype = AnimationSubtype.FromRight,
                            Type = AnimationType.Push
                        }
                    };

                    await Navigation.PushAsync(fullTextPage, true);
                }
            }
            finally
            {
                IsEnabled = true;
            }
        }
    }
}
