/*
 * Shows a pulsing notification grid on the clock-out page and runs the signature step: it pushes a
 * signature capture page for the current visit, waits until that page disappears, then saves the
 * visit.
 */
using System;
using System.Threading.Tasks;
using Brirevia.Essentials.CareFabric.Cdm.Entities;
using Brirevia.Evv.Pages;
using Brirevia.Essentials.Xam;
using Plugin.Fingerprint;
using SimpleInjector;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FormsControls.Base;

namespace Brirevia.Evv.Pages
{
    public partial class VisitClockOutPage : AnimationPage
    {
        private void OnDisplayClockOutVisual(object sender)
        {
            // Runs on the main thread because it changes visibility and animates a view; each
            // scale step is awaited, so the pulses play in order and settle at normal size after
            // about 1.7 seconds (4 × 300 ms + 500 ms).
            Device.BeginInvokeOnMainThread(async () =>
            {
                PastEndDateNotificationGrid.IsVisible = true;
                await PastEndDateNotificationGrid.ScaleTo(1.1, 300);
                await PastEndDateNotificationGrid.ScaleTo(0.9, 300);
                await PastEndDateNotificationGrid.ScaleTo(1.1, 300);
                await PastEndDateNotificationGrid.ScaleTo(0.9, 300);
                await PastEndDateNotificationGrid.ScaleTo(1, 500);
                
            });
        }

        private async void SignatureCaptureTapped(object sender, EventArgs e)
        {
            var signatureCapturePage = new SignatureCapturePage(evvVisit)
            {
                PageAnimation = new SlidePageAnimation()
                {
                    Duration = AnimationDuration.Slow,
                    Subtype = AnimationSubtype.FromRight,
                    Type = AnimationType.Translation
                }
            };
            var signatureCaptureClosed = new TaskCompletionSource<bool>();
            // TrySetResult tolerates Disappearing firing more than once, because only the first
            // call completes the task.
            signatureCapturePage.Disappearing += (s, a) => signatureCaptureClosed.TrySetResult(true);
            await Navigation.PushAsync(signatureCapturePage, true);

            // The push returns once the page shows; the visit is saved when the page closes, so
            // an accepted signature is kept.
            await signatureCaptureClosed.Task;
            await SaveVisit();

        }
    }
}
