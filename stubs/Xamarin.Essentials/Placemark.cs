// Stand-in for Xamarin.Essentials' Placemark (the served package only throws on netstandard).
namespace Xamarin.Essentials
{
    /// <summary>
    /// A postal address.
    /// </summary>
    public class Placemark
    {
        /// <summary>
        /// The country code.
        /// </summary>
        public string CountryCode { get; set; }

        /// <summary>
        /// The state.
        /// </summary>
        public string AdminArea { get; set; }

        /// <summary>
        /// The street.
        /// </summary>
        public string Thoroughfare { get; set; }

        /// <summary>
        /// The city.
        /// </summary>
        public string Locality { get; set; }

        /// <summary>
        /// The postal code.
        /// </summary>
        public string PostalCode { get; set; }

        /// <inheritdoc />
        public override string ToString() => $"{Thoroughfare}, {Locality}, {AdminArea} {PostalCode}, {CountryCode}";
    }
}
