/*
 * Routes the app at launch by asking the version check service whether this build is current. A
 * confirmed current build replaces the main page with the authorization page inside a fading
 * navigation page; any other result shows the out-of-date page.
 */
using FormsControls.Base;
using Brirevia.Evv.Rigging;
using Brirevia.Evv.Services;
using Brirevia.Essentials.Rigging;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brirevia.Evv.Pages
{

	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AppLaunchPage : ContentPage
	{
		private readonly VersionControlService versionControlService;
		public AppLaunchPage()
		{
			versionControlService = AppInfrastructure.Container.GetInstance<VersionControlService>();
			InitializeComponent();
		}

		protected override async void OnAppearing()
		{
			base.OnAppearing();

			var versionResult = await versionControlService.IsThisAppTheLatestVersion();
			// A failed check lands in the else branch, the same as a confirmed outdated build.
			if(versionResult.WasSuccessful() && versionResult.Value)
			{
				Application.Current.MainPage = new AnimationNavigationPage(new AuthorizationPage()
				{
					PageAnimation = new LandingPageAnimation
					{
						Duration = AnimationDuration.Normal,
						Subtype = AnimationSubtype.Default,
						Type = AnimationType.Fade
					}
				});
			}
			else
			{
				Application.Current.MainPage = new AppOutOfDatePage();
			}

		}
		
	}
}
