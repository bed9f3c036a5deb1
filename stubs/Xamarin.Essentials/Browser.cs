// Stand-in for Xamarin.Essentials' Browser (the served package only throws on netstandard). The phone stand-in has no
// browser to show, so it prints the page it was asked to open.
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    /// <summary>
    /// The device's web browser.
    /// </summary>
    public static class Browser
    {
        /// <summary>
        /// Opens <paramref name="uri"/> in the browser.
        /// </summary>
        public static Task OpenAsync(string uri)
        {
            Console.WriteLine($"[phone] browser opens {uri}");
            return Task.CompletedTask;
        }
    }
}
