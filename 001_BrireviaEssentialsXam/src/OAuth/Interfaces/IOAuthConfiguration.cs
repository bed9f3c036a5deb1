using Brirevia.Essentials.Xam.Interfaces;

namespace Brirevia.Essentials.Xam.OAuth.Interfaces
{
    /// <summary>
    /// The sign-in settings the apps register; the same members as <see cref="IOAuth2Configuration"/>.
    /// </summary>
    public interface IOAuthConfiguration : IOAuth2Configuration
    {
    }
}
