// Stand-in for the Android frame clock that drives Xamarin.Forms animations: a tick every 16 ms on the main thread
// while an animation runs.
using System.Threading;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace PhoneHost
{
    /// <summary>
    /// Ticks animations along.
    /// </summary>
    internal sealed class FrameTicker : Ticker
    {
        private Timer timer;

        protected override void EnableTimer() =>
            timer = new Timer(_ => Device.BeginInvokeOnMainThread(() => SendSignals()), null, 16, 16);

        protected override void DisableTimer()
        {
            timer?.Dispose();
            timer = null;
        }
    }
}
