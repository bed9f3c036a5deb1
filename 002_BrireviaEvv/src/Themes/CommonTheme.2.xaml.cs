using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brirevia.Evv.Themes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CommonTheme : ResourceDictionary
    {
        public CommonTheme()
        {
            // InitializeComponent loads the XAML-declared styles; without it the dictionary stays
            // empty.
            InitializeComponent();
        }
    }
}
