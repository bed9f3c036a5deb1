/*
 * Lets the user draw a client signature for a visit, or view one already stored, and writes the
 * result back onto the visit passed in. The constructor shows the drawing pad when the visit has
 * no Base64 signature and shows the decoded stored image otherwise. Clear switches back to a blank
 * pad, and both Clear and a completed stroke enable Accept. Accept turns the strokes into a PNG
 * and stores it as Base64 on the visit, with an optional timestamp, or stores null when there are
 * no strokes. Accept and Cancel both report the time spent on the page and then pop it.
 */
namespace Brirevia.Evv.Pages
{
    using System;
    using System.IO;
    using System.Linq;
    using Essentials.CareFabric.Cdm.Entities;
    using Essentials.Enumerations;
    using Essentials.Interfaces;
    using Essentials.Rigging;
    using Essentials.Xam.Events;
    using FormsControls.Base;
    using Interfaces;
    using Rigging;
    using Essentials.Xam.Rigging;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using SignaturePad.Forms;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SignatureCapturePage : AnimationPage
    {
        private readonly IAppLogger       appLogger;
        private readonly IAppSettings     appSettings;
        /// <summary>
        /// The caller's visit object; Accept changes its ClientSignatureBase64String in place, so
        /// the caller sees the new value once the page pops.
        /// </summary>
        private readonly EvvVisit         evvVisit;
        private readonly IImageUtils      imageUtils;
        private readonly ILocalDataService localDataService;
        /// <summary>
        /// Subtracted on Accept or Cancel to give the seconds spent on the page for the page-viewed
        /// message.
        /// </summary>
        private readonly DateTime         startTime;

        public SignatureCapturePage(EvvVisit evvVisit)
        {
            this.evvVisit  = evvVisit;
            appLogger      = AppInfrastructure.Container.GetInstance<IAppLogger>();
            appSettings    = AppInfrastructure.Container.GetInstance<IAppSettings>();
            imageUtils     = AppInfrastructure.Container.GetInstance<IImageUtils>();
            localDataService = AppInfrastructure.Container.GetInstance<ILocalDataService>();
            InitializeComponent();

            startTime                 = DateTime.Now;
            // Accept stays off until a stroke is completed or Clear is pressed, so a page that
            // opens on a stored signature can be left unchanged only through Cancel.
            AcceptButton.IsEnabled    = false;

            // A null, empty or whitespace-only value shows the blank pad; any other value is
            // decoded and shown as an image with the pad hidden.
            if (string.IsNullOrWhiteSpace(evvVisit.ClientSignatureBase64String))
            {
                SignatureView.IsVisible     = true;
                ExistingSignatureGrid.IsVisible = false;
            }
            else
            {
                SignatureView.IsVisible     = false;
                ExistingSignatureGrid.IsVisible = true;

                ExistingSignatureImage.Source = XamarinUtils.ConvertToImageSource(evvVisit.ClientSignatureBase64String);
            }
        }

        private async void AcceptButtonTapped(object sender, EventArgs e)
        {
            // Disabling the whole page blocks repeat taps while the async save and navigation run.
            IsEnabled = false;

            // If Strokes is null, the comparison is false and the else branch runs, so Clear
            // followed by Accept with nothing drawn sets the visit's signature to null.
            if (SignatureView.Strokes?.Count() > 0)
            {
                try
                {
                    // Produces an uncropped image at scale 1, with dark gray strokes on a light
                    // gray background.
                    ImageConstructionSettings settings = new ImageConstructionSettings() {
                                                                ShouldCrop = false,
                                                                StrokeColor = Color.FromRgb(25, 25, 25),
                                                                BackgroundColor = Color.FromRgb(225, 225, 225),
                                                                DesiredSizeOrScale = 1f
                                                             };
                    // Convert signature image to a Base64 encoded string
                    using Stream signatureStream = await SignatureView.GetImageStreamAsync(SignatureImageFormat.Png, settings);

                    if (signatureStream != null)
                    {
                        // Save the signature in an EvvVisit property.
                        using MemoryStream ms = new MemoryStream();
                        signatureStream.CopyTo(ms);
                        byte[] signatureBytes = ms.ToArray();

                        evvVisit.ClientSignatureBase64String = Convert.ToBase64String(signatureBytes);

                        // The stamp is added only when the configuration flag is exactly true; a
                        // missing settings or configuration object counts as off. The text has the
                        // format month/day/four-digit year and 12-hour time with an AM/PM marker.
                        if (appSettings.PersistedSettings?.CurrentEvvConfiguration?.ApplyTimestampToClientSignature == true &&
                            imageUtils != null)
                        {
                            evvVisit.ClientSignatureBase64String =
                                imageUtils.AddTextToBase64StringImage(evvVisit.ClientSignatureBase64String, 0, 2,
                                                                      DateTimeOffset.Now.ToString("M/d/yyyy h:mm tt"),
                                                                      "#666666", 48);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Errors are logged and not rethrown. If stamping fails, the visit keeps the
                    // unstamped Base64 already assigned above.
                    appLogger.Log(ex, null, null, LogTarget.MobileAppCenter, LogTarget.MobileAppCenter,
                                  new LogParameter("ExceptionCategory", "Xamarin", LogTarget.MobileAppCenter),
                                  new LogParameter("LogEventName",      "CaptureSignature", LogTarget.MobileAppCenter),
                                  new LogParameter("Method",            "SignatureCapturePage.BackTapped", LogTarget.MobileAppCenter));
                }
            }
            else
            {
                evvVisit.ClientSignatureBase64String = null;
            }

            // Reports "Successful" even when the catch block above has logged an error.
            MessagingCenter.Send<object, PageViewedEventArgs>(this, "XamarinPageViewed", new PageViewedEventArgs(GetType().Name,
                                                                                            "Successful",
                                                                                            (DateTimeOffset.Now - startTime).TotalSeconds));

            await Navigation.PopAsync();

            IsEnabled = true;
        }

        private async void CancelButtonTapped(object    sender,
                                              EventArgs e)
        {
            IsEnabled = false;

            // Cancel leaves the visit's signature exactly as it was when the page opened.
            MessagingCenter.Send<object, PageViewedEventArgs>(this, "XamarinPageViewed", new PageViewedEventArgs(GetType().Name,
                                                                                            "Successful",
                                                                                            (DateTimeOffset.Now - startTime).TotalSeconds));

            await Navigation.PopAsync();

            IsEnabled = true;
        }

        private void ClearButtonTapped(object    sender,
                                       EventArgs e)
        {
            IsEnabled = false;

            // This wipes only the pad; the visit's stored value changes only if Accept is pressed
            // afterwards.
            SignatureView.Clear();

            AcceptButton.IsEnabled          = true;

            SignatureView.IsVisible         = true;
            ExistingSignatureGrid.IsVisible = false;

            IsEnabled = true;
        }

        private void SignatureView_OnStrokeCompleted(object    sender,
                                                     EventArgs e)
        {
            AcceptButton.IsEnabled = true;
        }
    }
}
