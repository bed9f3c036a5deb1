// Stand-in for Xamarin.Essentials' Clipboard (the served package only throws on netstandard). The phone stand-in prints
// what was copied.
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    /// <summary>
    /// The device's clipboard.
    /// </summary>
    public static class Clipboard
    {
        /// <summary>
        /// Puts <paramref name="text"/> on the clipboard.
        /// </summary>
        public static Task SetTextAsync(string text)
        {
            Console.WriteLine($"[phone] copied to the clipboard:{Environment.NewLine}{text}");
            return Task.CompletedTask;
        }
    }
}
