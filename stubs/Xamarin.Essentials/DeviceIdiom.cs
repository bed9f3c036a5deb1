// Stand-in for Xamarin.Essentials' DeviceIdiom (the served package only throws on netstandard).
namespace Xamarin.Essentials
{
    /// <summary>
    /// A kind of device.
    /// </summary>
    public readonly struct DeviceIdiom
    {
        private readonly string name;

        private DeviceIdiom(string name) => this.name = name;

        /// <summary>
        /// A phone.
        /// </summary>
        public static DeviceIdiom Phone { get; } = new DeviceIdiom("Phone");

        /// <summary>
        /// A tablet.
        /// </summary>
        public static DeviceIdiom Tablet { get; } = new DeviceIdiom("Tablet");

        public static bool operator ==(DeviceIdiom left, DeviceIdiom right) => left.Equals(right);

        public static bool operator !=(DeviceIdiom left, DeviceIdiom right) => !left.Equals(right);

        /// <inheritdoc />
        public override bool Equals(object obj) => obj is DeviceIdiom other && other.name == name;

        /// <inheritdoc />
        public override int GetHashCode() => name?.GetHashCode() ?? 0;

        /// <inheritdoc />
        public override string ToString() => name ?? string.Empty;
    }
}
