/*
 * A XAML markup extension that loads an embedded-resource image named by Source, searching the
 * assembly named by AssemblyName or, when that is unset, the assembly that contains this class. A
 * null Source or an assembly that cannot be found yields null instead of an image source.
 */
using System;
using System.IO;
using System.Reflection;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brirevia.Essentials.Xam.Rigging
{
    [ContentProperty("Source")]
    public class ImageResourceExtension : IMarkupExtension
    {
        #region Public Properties

        public string AssemblyName { get; set; }
        public string Source { get; set; }

        #endregion

        #region Public Methods

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            Assembly assemblyToSearch = null;
            if (Source == null)
            {
                return null;
            }
            if (AssemblyName == null)
            {
                assemblyToSearch = Assembly.GetExecutingAssembly();
            }
            else
            {
                try
                {
                    assemblyToSearch = Assembly.Load(AssemblyName);
                }
                catch (FileNotFoundException)
                {
                    // Only FileNotFoundException is caught; any other load error reaches the
                    // caller.
                    return null;
                }
            }

            return ImageSource.FromResource(Source, assemblyToSearch);
        }

        #endregion
    }
}
