/*
 * Reusable Xamarin.Forms view whose layout is defined in compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brirevia.Evv.Visuals
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VisitTaskCard : ContentView
    {
        public VisitTaskCard()
        {
            // Builds the XAML content; any named element fields stay null until this runs.
            InitializeComponent();
        }
    }
}
