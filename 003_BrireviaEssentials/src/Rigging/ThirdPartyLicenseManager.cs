using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Brirevia.Essentials.Rigging
{
    /// <summary>
    /// Lists and reads license texts embedded as manifest resources in one assembly, found by a
    /// resource-name prefix.
    /// </summary>
    public class ThirdPartyLicenseManager
    {
        private readonly Assembly assemblyContainingThirdPartyFiles;
        private readonly string namespaceLocationOfThirdPartyFiles;

        public ThirdPartyLicenseManager(Assembly assemblyContainingThirdPartyFiles, string namespaceLocationOfThirdPartyFiles)
        {
            this.assemblyContainingThirdPartyFiles = assemblyContainingThirdPartyFiles;
            this.namespaceLocationOfThirdPartyFiles = namespaceLocationOfThirdPartyFiles;

            LicenseResourceNames = new List<string>();
            if (assemblyContainingThirdPartyFiles != null && !string.IsNullOrEmpty(namespaceLocationOfThirdPartyFiles))
            {
                // This is a plain prefix match with no trailing dot, so "App.Lic" also matches
                // "App.License.txt". With a null assembly or empty prefix the list stays empty.
                LicenseResourceNames.AddRange(assemblyContainingThirdPartyFiles.GetManifestResourceNames().Where(w => w.StartsWith(namespaceLocationOfThirdPartyFiles)).OrderBy(o => o));
            }
        }

        /// <summary>
        /// List of Third Party License File names that were found in the manifest
        /// </summary>
        public List<string> LicenseResourceNames { get; }

        /// <summary>
        /// This method cleans up the filename to present back to the UI user as a "File name"
        /// by removing the namespace and the file extension.
        /// </summary>
        /// <param name="thirdPartyLicenseFileName">Name of the third party license resource.</param>
        /// <returns>Cleaned up version of the filename to show in the UI</returns>
        public string GetLicenseFileNameWithoutExtension(string thirdPartyLicenseFileName)
        {
            if (string.IsNullOrWhiteSpace(thirdPartyLicenseFileName))
            {
                return null;
            }

            // The name must start with the namespace plus one separating character. For example,
            // "App.Licenses.Json.NET.txt" with "App.Licenses" gives "Json.NET.txt". A shorter name
            // makes Substring throw.
            var fileName = thirdPartyLicenseFileName.Substring(namespaceLocationOfThirdPartyFiles.Length + 1);
            var index = fileName.LastIndexOf('.');

            // Only the last extension is removed, so "Json.NET.txt" becomes "Json.NET". A name
            // whose only dot is at the start is kept whole.
            if (index > 0)
            {
                fileName = fileName.Substring(0, index);
            }

            return fileName;
        }

        /// <summary>
        /// Gets the text inside the third party license file.
        /// </summary>
        /// <param name="thirdPartyLicenseFileName">Name of the third party license file in the format of "{NameSpace}.{FileName}.{File Extension}"</param>
        /// <returns>Third party license file text.</returns>
        public string GetLicenseText(string thirdPartyLicenseFileName)
        {
            if (string.IsNullOrWhiteSpace(thirdPartyLicenseFileName))
            {
                return null;
            }

            // An unknown resource name gives a null stream and a null result. A null assembly
            // makes this call throw.
            using (Stream myStream = assemblyContainingThirdPartyFiles.GetManifestResourceStream(thirdPartyLicenseFileName))
            {
                if (myStream != null)
                {
                    using (StreamReader reader = new StreamReader(myStream))
                    {
                        return reader.ReadToEnd();
                    }
                }

                return null;
            }
        }
    }
}
