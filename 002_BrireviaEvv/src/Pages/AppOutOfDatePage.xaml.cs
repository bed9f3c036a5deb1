#region Namespaces
using System;
using Brirevia.Essentials.Enumerations;
using Brirevia.Essentials.Interfaces;
using Brirevia.Essentials.Rigging;
using Brirevia.Evv.Rigging;
using Brirevia.Evv.Services;
using Syncfusion.XForms.Buttons;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static Brirevia.Evv.Rigging.AppInfrastructure;
#endregion

namespace Brirevia.Evv.Pages
{
	/// <summary>
	/// Used to display the Version Control Page
	/// </summary>
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AppOutOfDatePage : ContentPage
	{
		#region Fields
		private readonly IAppLogger appLogger;
		private readonly ISerializer serializer;
		private readonly VersionControlService versionControlService; 
		#endregion
		
		#region Constructor
		/// <summary>
		/// Creates a new instance of the <see cref="AppOutOfDatePage"/> class
		/// </summary>
		public AppOutOfDatePage()
		{
			InitializeComponent();
			// Dependencies are resolved from the container here because the page has a
			// parameterless constructor. A missing registration throws during page creation.
			appLogger = Container.GetInstance<IAppLogger>();
			serializer = Container.GetInstance<ISerializer>();
			versionControlService = Container.GetInstance<VersionControlService>();
			// This must follow InitializeComponent, which creates GotoButtonLabel. It replaces the
			// glyph set in the XAML with a platform-specific one.
			GotoButtonLabel.Text = DeviceInfo.Platform == DevicePlatform.iOS ? "\udb80\udc35" : "\udb80\udebc";
		} 
		#endregion
		
		#region Private Methods
		/// <summary>
		/// Processes the clicked event of the <see cref="GotoStoreButton"/>
		/// </summary>
		/// <param name="sender">The object that sent the event.</param>
		/// <param name="e">The event arguments.</param>
		private async void GotoStoreButtonTapped(object sender, EventArgs e)
		{
			// This handler is async void, so nothing awaits it. Any exception that escapes here
			// would surface on the UI thread and could end the app, which is why everything is
			// caught.
			try
			{
				await versionControlService.LaunchStoreAsync();
			}
			catch (Exception ex)
			{
				// A failed store launch is only logged. The page stays open and the user can tap
				// again.
				appLogger.Log(ex, null, null, LogTarget.All, LogTarget.All,
					new LogParameter("ExceptionCategory", "Xamarin",
						LogTarget.All),
					new LogParameter("LogEventName", "GotoAppStore",
						LogTarget.All),
					new LogParameter("Method", "AppOutOfDatePage.GotoStoreButtonTapped",
						LogTarget.All));
			}

		}
		#endregion
	}
}
