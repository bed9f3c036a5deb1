using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brirevia.Phone.Tests
{
    /// <summary>
    /// A page for driving the phone: the button greets the typed name in an alert and shows which button answered it.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GreetingPage : ContentPage
    {
        public GreetingPage()
        {
            InitializeComponent();
        }

        private async void OnGreetClicked(object sender, EventArgs e)
        {
            var again = await DisplayAlert("Greeting", $"Hello {NameEntry.Text}", "Again", "Close");
            ResultLabel.Text = again ? "again" : "closed";
        }
    }
}
