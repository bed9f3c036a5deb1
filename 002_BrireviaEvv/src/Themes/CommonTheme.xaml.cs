/*
 * Resource dictionary whose entries come from its paired, build-time compiled XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brirevia.Evv.Themes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CommonTheme : ResourceDictionary
    {
        public CommonTheme()
        {
            // Without this generated call, the dictionary holds no resources.
            InitializeComponent();
        }
    }
}
