// Stand-in for Syncfusion's SyncfusionLicenseProvider (Syncfusion.Licensing; here in Syncfusion.Core.XForms). No
// licence key can be checked here, so none is accepted: the licence stays invalid and is reported once, and the
// controls keep working, as the vendor's do without a valid licence.
using System;

namespace Syncfusion.Licensing
{
    /// <summary>
    /// Registers the application's Syncfusion licence key.
    /// </summary>
    public static class SyncfusionLicenseProvider
    {
        private static bool isLicenseInvalidReported;

        /// <summary>
        /// Registers <paramref name="licenseKey"/>; it is never accepted, and the first call says so on the console.
        /// </summary>
        public static void RegisterLicense(string licenseKey)
        {
            if (!isLicenseInvalidReported)
            {
                isLicenseInvalidReported = true;
                Console.WriteLine("Syncfusion licence: the licence key is not valid; this application was built without a valid Syncfusion licence.");
            }
        }
    }
}
