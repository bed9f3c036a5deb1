// Stand-in for Xamarin.Essentials' DevicePlatform (the served package only throws on netstandard).
namespace Xamarin.Essentials
{
    /// <summary>
    /// An operating system.
    /// </summary>
    public readonly struct DevicePlatform
    {
        private readonly string name;

        private DevicePlatform(string name) => this.name = name;

        /// <summary>
        /// Android.
        /// </summary>
        public static DevicePlatform Android { get; } = new DevicePlatform("Android");

        /// <summary>
        /// iOS.
        /// </summary>
        public static DevicePlatform iOS { get; } = new DevicePlatform("iOS");

        public static bool operator ==(DevicePlatform left, DevicePlatform right) => left.Equals(right);

        public static bool operator !=(DevicePlatform left, DevicePlatform right) => !left.Equals(right);

        /// <inheritdoc />
        public override bool Equals(object obj) => obj is DevicePlatform other && other.name == name;

        /// <inheritdoc />
        public override int GetHashCode() => name?.GetHashCode() ?? 0;

        /// <inheritdoc />
        public override string ToString() => name ?? string.Empty;
    }
}
