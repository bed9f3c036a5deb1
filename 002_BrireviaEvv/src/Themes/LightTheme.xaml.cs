/*
 * A resource dictionary whose XAML markup is compiled at build time and loaded on construction.
 */
using System.Diagnostics.CodeAnalysis;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Brirevia.Essentials.Xam.Rigging;

namespace Brirevia.Evv.Themes
{
    [XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class LightTheme : ResourceDictionary
	{
		public LightTheme ()
		{
            // Fills this dictionary from the compiled XAML; skipping it leaves the dictionary
            // empty.
            this.InitializeComponent();
        }
	}
}
