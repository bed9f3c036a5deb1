/*
 * Backs a reusable Xamarin.Forms card view whose layout is declared in XAML compiled at build
 * time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brirevia.Evv.Visuals
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppointmentListCard : ContentView
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public AppointmentListCard()
        {
            // Builds the children declared in the paired XAML; without this call the card shows
            // nothing.
            InitializeComponent();
        }
    }
}
