/*
 * Declares a resource dictionary whose entries are defined in paired XAML markup that is compiled
 * and loaded on construction.
 */
using Brirevia.Essentials.Xam.Rigging;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brirevia.Evv.Themes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DarkTheme : ResourceDictionary
    {
        #region Constructors

        public DarkTheme()
        {
            // Adds the markup's resources to this dictionary; without this call none of them are
            // present.
            InitializeComponent();
        }

        #endregion Constructors
    }
}
