// Stand-in for Xamarin.Essentials' PhoneDialer (the served package only throws on netstandard). The phone stand-in
// cannot call, so it prints the number it was asked to dial.
using System;

namespace Xamarin.Essentials
{
    /// <summary>
    /// The device's phone app.
    /// </summary>
    public static class PhoneDialer
    {
        /// <summary>
        /// Opens the dialer with <paramref name="number"/>.
        /// </summary>
        public static void Open(string number) => Console.WriteLine($"[phone] dialer opens {number}");
    }
}
