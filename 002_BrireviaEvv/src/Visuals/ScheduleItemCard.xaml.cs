using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brirevia.Evv.Visuals
{
    /// <summary>
    /// Visual for a schedule item
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ScheduleItemCard: ContentView
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ScheduleItemCard()
        {
            // Loads the compiled XAML layout; all child views and their bindings exist only after
            // this call.
            InitializeComponent();
        }
    }
}
