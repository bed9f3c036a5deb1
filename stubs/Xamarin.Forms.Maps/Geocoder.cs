// Stand-in for Xamarin.Forms.Maps' Geocoder: finds an address's position in the stand-in's own address table,
// addresses.csv (embedded). An address not in the table has no position, as with a real geocoder.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace Xamarin.Forms.Maps
{
    /// <summary>
    /// Turns addresses into positions.
    /// </summary>
    public class Geocoder
    {
        private static readonly Dictionary<string, Position> Addresses = ReadAddresses();

        /// <summary>
        /// The positions of <paramref name="address"/>; empty when it is not known.
        /// </summary>
        public Task<IEnumerable<Position>> GetPositionsForAddressAsync(string address)
        {
            IEnumerable<Position> positions = Addresses.TryGetValue(Normalize(address), out var position)
                ? new[] { position }
                : new Position[0];
            return Task.FromResult(positions);
        }

        private static Dictionary<string, Position> ReadAddresses()
        {
            var addresses = new Dictionary<string, Position>();
            using (var reader = new StreamReader(typeof(Geocoder).Assembly.GetManifestResourceStream("Xamarin.Forms.Maps.addresses.csv")))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    if (line.Trim().Length == 0 || line.StartsWith("#"))
                    {
                        continue;
                    }

                    var parts = line.Split(new[] { ',' }, 3);
                    addresses[Normalize(parts[2])] = new Position(double.Parse(parts[0], CultureInfo.InvariantCulture),
                                                                  double.Parse(parts[1], CultureInfo.InvariantCulture));
                }
            }

            return addresses;
        }

        private static string Normalize(string address)
        {
            return Regex.Replace(address ?? string.Empty, @"[^\p{L}\p{N}]+", " ").Trim().ToLowerInvariant();
        }
    }
}
