// Stand-in for Xamarin.Essentials' Launcher (the served package only throws on netstandard). There is no other app to
// open on the phone stand-in, so it prints what it was asked to open.
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Opens other apps by address.
    /// </summary>
    public static class Launcher
    {
        /// <summary>
        /// Opens <paramref name="uri"/> in the app that handles it.
        /// </summary>
        public static Task<bool> TryOpenAsync(string uri)
        {
            Console.WriteLine($"[phone] opens {uri}");
            return Task.FromResult(true);
        }
    }
}
