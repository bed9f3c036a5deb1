// Stand-in for the Guardiant SDK's APIEnvironment: which log service logs are posted to.
namespace Guardiant.SDK.DCS2.Core.Models
{
    /// <summary>
    /// Which log service logs are posted to.
    /// </summary>
    public enum APIEnvironment
    {
        Production
    }
}
