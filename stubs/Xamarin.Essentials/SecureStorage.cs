// Stand-in for Xamarin.Essentials' SecureStorage (the served package only throws on netstandard). The values are kept
// in a file in a folder the phone stand-in sets, so they last from one run to the next as on a phone.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    /// <summary>
    /// The device's store for the app's secrets.
    /// </summary>
    public static class SecureStorage
    {
        private static readonly object gate = new object();

        /// <summary>
        /// The folder that holds the store's file (set by the phone).
        /// </summary>
        public static string Folder { get; set; } = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create);

        private static string FilePath => Path.Combine(Folder, "securestorage");

        /// <summary>
        /// Returns the value kept under <paramref name="key"/>, or null.
        /// </summary>
        public static Task<string> GetAsync(string key)
        {
            lock (gate)
                return Task.FromResult(Read().TryGetValue(key, out var value) ? value : null);
        }

        /// <summary>
        /// Keeps <paramref name="value"/> under <paramref name="key"/>.
        /// </summary>
        public static Task SetAsync(string key, string value)
        {
            lock (gate)
            {
                var values = Read();
                values[key] = value;
                Directory.CreateDirectory(Folder);
                File.WriteAllLines(FilePath, values.Select(v => Uri.EscapeDataString(v.Key) + "\t" + Uri.EscapeDataString(v.Value)));
            }
            return Task.CompletedTask;
        }

        private static Dictionary<string, string> Read() =>
            File.Exists(FilePath)
                ? File.ReadAllLines(FilePath).Select(l => l.Split('\t')).ToDictionary(p => Uri.UnescapeDataString(p[0]), p => Uri.UnescapeDataString(p[1]))
                : new Dictionary<string, string>();
    }
}
