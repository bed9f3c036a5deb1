// Stand-in for Syncfusion's SfNavigationDrawer (Syncfusion.SfNavigationDrawer.XForms; here in Syncfusion.Core.XForms):
// shows the drawer's view while open and the main view otherwise; both stay in the element tree.
using Xamarin.Forms;

namespace Syncfusion.SfNavigationDrawer.XForms
{
    /// <summary>
    /// A page body with a drawer that opens over it.
    /// </summary>
    [ContentProperty(nameof(MainContent))]
    public class SfNavigationDrawer : ContentView
    {
        public static readonly BindableProperty IsOpenProperty = BindableProperty.Create(nameof(IsOpen), typeof(bool), typeof(SfNavigationDrawer), false,
            propertyChanged: (bindable, oldValue, newValue) => ((SfNavigationDrawer)bindable).ShowOpenOrMain());

        private readonly ContentView main = new ContentView();
        private readonly ContentView drawer = new ContentView { IsVisible = false };

        /// <summary>
        /// Creates a closed drawer.
        /// </summary>
        public SfNavigationDrawer()
        {
            Content = new Grid { Children = { main, drawer } };
        }

        /// <summary>
        /// Whether the drawer is open.
        /// </summary>
        public bool IsOpen
        {
            get => (bool)GetValue(IsOpenProperty);
            set => SetValue(IsOpenProperty, value);
        }

        /// <summary>
        /// The view shown while the drawer is closed.
        /// </summary>
        public View MainContent
        {
            get => main.Content;
            set => main.Content = value;
        }

        /// <summary>
        /// The view shown while the drawer is open.
        /// </summary>
        public View DrawerContentView
        {
            get => drawer.Content;
            set => drawer.Content = value;
        }

        /// <summary>
        /// Opens a closed drawer or closes an open one.
        /// </summary>
        public void ToggleDrawer()
        {
            IsOpen = !IsOpen;
        }

        private void ShowOpenOrMain()
        {
            drawer.IsVisible = IsOpen;
            main.IsVisible = !IsOpen;
        }
    }
}
