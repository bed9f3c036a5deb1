using Brirevia.Essentials.Xam.OAuth.Interfaces;
using Brirevia.Essentials.Xam.Rigging;

namespace Brirevia.Essentials.Xam.OAuth.Rigging
{
    /// <summary>
    /// The sign-in settings the apps register.
    /// </summary>
    public class OAuthConfiguration : OAuth2Configuration, IOAuthConfiguration
    {
    }
}
