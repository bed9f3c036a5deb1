using System;
using System.Collections.Generic;
using Brirevia.Evv.Interface;
using Brirevia.Evv.Models;
using Brirevia.Evv.Services;
using Brirevia.Evv.Services.Interface;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Brirevia.Evv.ViewModels;
using System.ComponentModel;
using Syncfusion.XForms.Buttons;
using System.Runtime.CompilerServices;
using Brirevia.Evv.Common;
using FormsControls.Base;
using Syncfusion.XForms.Border;
using Syncfusion.SfBusyIndicator.XForms;

namespace Brirevia.Evv.Pages
{
	public partial class SyncPage : AnimationPage
	{
		#region Local Property for SyncPage

		List<SyncingDataSourceModel> listView = new List<SyncingDataSourceModel>();
		SyncingViewModel viewModel;
		int ErrorCount = 0;

		#endregion Local Property for SyncPage

		#region Controls for SyncPage

		SfBorder OptionsBorder;
		Label RefreshReasonLabel;
		Label DataInProgressLabel;
		SfCheckBox RefreshDataCheckBox;
		SfCheckBox RefreshImagesCheckBox;
		SfButton ContinueButton;
		SfBorder ProcessingBorder;
		StackLayout TheLoadingStackLayout;
		Label SyncStatusLabel;
		SfButton CancelSyncButton;

		#endregion Controls for SyncPage

		/// <summary>
		/// Builds the layout of the page.
		/// </summary>
		private void InitializeComponent()
		{
			SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
			SetDynamicResource(VisualElement.BackgroundColorProperty, "AppHeaderBackgroundColor");
			NavigationPage.SetHasNavigationBar(this, false);

			var mainGrid = new Grid { Margin = new Thickness(0, -50) };

			var backgroundImage = new Image { Aspect = Aspect.AspectFill };
			backgroundImage.SetDynamicResource(Image.SourceProperty, "AppBackgroundImage");
			mainGrid.Children.Add(backgroundImage);

			// Sync options
			OptionsBorder = new SfBorder
			{
				Margin = new Thickness(10),
				Padding = new Thickness(20),
				BorderWidth = 0,
				HasShadow = true,
				HorizontalOptions = LayoutOptions.Center,
				IsVisible = true,
				VerticalOptions = LayoutOptions.Center
			};
			OptionsBorder.SetDynamicResource(SfBorder.BackgroundColorProperty, "AppBackgroundColor");

			var optionsStackLayout = new StackLayout { Spacing = 0 };

			RefreshReasonLabel = new Label
			{
				Margin = new Thickness(0, 10, 0, 0),
				AutomationId = "SyncReasonLabel",
				HorizontalTextAlignment = TextAlignment.Start,
				Text = ""
			};
			RefreshReasonLabel.SetDynamicResource(VisualElement.StyleProperty, "AppInputControlLabelStyle");
			optionsStackLayout.Children.Add(RefreshReasonLabel);

			DataInProgressLabel = new Label
			{
				Margin = new Thickness(0, 10, 0, 0),
				AutomationId = "DataInProgressLabel",
				HorizontalTextAlignment = TextAlignment.Start,
				IsVisible = false,
				Text = " "
			};
			DataInProgressLabel.SetDynamicResource(VisualElement.StyleProperty, "AppInputControlLabelStyle");
			DataInProgressLabel.SetDynamicResource(Label.TextColorProperty, "AppDataInProgressTextColor");
			optionsStackLayout.Children.Add(DataInProgressLabel);

			RefreshDataCheckBox = new SfCheckBox
			{
				AutomationId = "RefreshDataCheckBox",
				FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(SfCheckBox)),
				IsChecked = true,
				IsEnabled = true,
				IsThreeState = false,
				Text = "Refresh Data?",
				Margin = Device.RuntimePlatform == Device.iOS ? new Thickness(0, 10, 0, 0) : new Thickness(0)
			};
			RefreshDataCheckBox.SetDynamicResource(ToggleButton.CheckedColorProperty, "AppSecondaryColor");
			RefreshDataCheckBox.SetDynamicResource(ToggleButton.FontFamilyProperty, "AppBoldFontFamily");
			RefreshDataCheckBox.StateChanged += SyncDataCheckBox_StateChanged;
			optionsStackLayout.Children.Add(RefreshDataCheckBox);

			RefreshImagesCheckBox = new SfCheckBox
			{
				AutomationId = "RefreshImagesCheckBox",
				FontSize = Device.GetNamedSize(NamedSize.Small, typeof(SfCheckBox)),
				IsChecked = true,
				IsEnabled = true,
				IsThreeState = false,
				Text = "Refresh Client Images?",
				Margin = Device.RuntimePlatform == Device.iOS
					? new Thickness(10, 10, 0, 0)
					: Device.RuntimePlatform == Device.Android ? new Thickness(10, 0, 0, 0) : new Thickness(0)
			};
			RefreshImagesCheckBox.SetDynamicResource(ToggleButton.CheckedColorProperty, "AppSecondaryColor");
			RefreshImagesCheckBox.SetDynamicResource(ToggleButton.FontFamilyProperty, "AppBoldFontFamily");
			optionsStackLayout.Children.Add(RefreshImagesCheckBox);

			var optionsLine = new BoxView
			{
				Margin = new Thickness(0, 15, 0, 20),
				HeightRequest = 1
			};
			optionsLine.SetDynamicResource(BoxView.ColorProperty, "AppLineColor");
			optionsStackLayout.Children.Add(optionsLine);

			ContinueButton = new SfButton
			{
				AutomationId = "ContinueButton",
				HorizontalOptions = LayoutOptions.Center,
				IsEnabled = true,
				Text = "Continue",
				VerticalOptions = LayoutOptions.Center
			};
			ContinueButton.Clicked += ContinueButtonTapped;
			ContinueButton.SetDynamicResource(VisualElement.StyleProperty, "AppButtonStyle");
			optionsStackLayout.Children.Add(ContinueButton);

			OptionsBorder.Content = optionsStackLayout;
			mainGrid.Children.Add(OptionsBorder);

			// Sync progress
			ProcessingBorder = new SfBorder
			{
				Margin = new Thickness(10),
				Padding = new Thickness(20),
				BorderWidth = 0,
				HasShadow = true,
				HorizontalOptions = LayoutOptions.Center,
				IsVisible = false,
				VerticalOptions = LayoutOptions.Center
			};
			ProcessingBorder.SetDynamicResource(SfBorder.BackgroundColorProperty, "AppBackgroundColor");

			TheLoadingStackLayout = new StackLayout
			{
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				Orientation = StackOrientation.Vertical,
				VerticalOptions = LayoutOptions.CenterAndExpand
			};

			var loadingTitleStackLayout = new StackLayout
			{
				HorizontalOptions = LayoutOptions.Center,
				Orientation = StackOrientation.Horizontal
			};

			var loadingLabel = new Label
			{
				FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
				Text = "Loading app data..."
			};
			loadingLabel.SetDynamicResource(Label.FontFamilyProperty, "AppBoldFontFamily");
			loadingLabel.SetDynamicResource(VisualElement.StyleProperty, "AppInputControlLabelStyle");
			loadingTitleStackLayout.Children.Add(loadingLabel);

			SyncStatusLabel = new Label
			{
				FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label))
			};
			SyncStatusLabel.SetDynamicResource(Label.FontFamilyProperty, "AppBoldFontFamily");
			SyncStatusLabel.SetDynamicResource(VisualElement.StyleProperty, "AppInputControlLabelStyle");
			loadingTitleStackLayout.Children.Add(SyncStatusLabel);

			TheLoadingStackLayout.Children.Add(loadingTitleStackLayout);

			var loadingLine = new BoxView
			{
				Margin = new Thickness(5),
				HeightRequest = 1
			};
			loadingLine.SetDynamicResource(BoxView.ColorProperty, "AppLineColor");
			TheLoadingStackLayout.Children.Add(loadingLine);

			var waitLabel = new Label
			{
				Margin = new Thickness(0, 10, 0, 0),
				FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
				HorizontalOptions = LayoutOptions.Center,
				Text = "This may take a few minutes depending on your internet connection."
			};
			waitLabel.SetDynamicResource(Label.FontFamilyProperty, "AppBoldFontFamily");
			waitLabel.SetDynamicResource(VisualElement.StyleProperty, "AppInputControlLabelStyle");
			TheLoadingStackLayout.Children.Add(waitLabel);

			var busyIndicator = new SfBusyIndicator
			{
				AnimationType = AnimationTypes.Ball,
				BackgroundColor = Color.Transparent,
				HeightRequest = 70,
				IsBusy = true,
				ViewBoxHeight = 65,
				ViewBoxWidth = 65,
				WidthRequest = 70
			};
			busyIndicator.SetDynamicResource(SfBusyIndicator.TextColorProperty, "AppLoadingAnimationColor");
			TheLoadingStackLayout.Children.Add(busyIndicator);

			CancelSyncButton = new SfButton
			{
				AutomationId = "CancelSyncButton",
				HorizontalOptions = LayoutOptions.Center,
				IsVisible = false,
				Text = "Cancel Sync"
			};
			CancelSyncButton.Clicked += CancelRefreshButtonClicked;
			CancelSyncButton.SetDynamicResource(VisualElement.StyleProperty, "AppButtonStyle");
			TheLoadingStackLayout.Children.Add(CancelSyncButton);

			ProcessingBorder.Content = TheLoadingStackLayout;
			mainGrid.Children.Add(ProcessingBorder);

			Content = mainGrid;
		}

		/// <summary>
		/// Call back method for diaply data seeding progress
		/// </summary>
		private void SeedDataProgressUpdateHandler(IndexingProgressUpdate value)
		{
			// value.Description is read before the null checks below, so a null update throws
			// here; the later "value != null" tests never guard this line.
			var syncStatus = "Sync Status: " + value.Description;
			if (value != null && value.ErrorCount != null)
			{
				// ErrorCount is a page field, so an update without an error count keeps showing
				// the last known total instead of resetting it to zero.
				ErrorCount = value.ErrorCount.Value;
			}

			if (ErrorCount > 0)
			{
				syncStatus = syncStatus + " (" + ErrorCount + " Errors)";
			}

			if (value != null && value.CompletedCount != null && value.CompletedCount.Value > 0)
			{
				// CompletedCount is only appended when above zero, e.g. 12 gives "Sync Status: X
				// (2 Errors) 12 Items Synced".
				syncStatus = syncStatus + " " + Int32.Parse(value.CompletedCount.ToString()) + " Items Synced";
			}

			SafeSetSyncStatusLabel(syncStatus);
		}


		/// <summary>
		/// Called when the [sync data check box state changed].
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="StateChangedEventArgs"/> instance containing the event data.</param>
		public void SyncDataCheckBox_StateChanged(object sender, StateChangedEventArgs e)
		{
			try
			{
				LogTrackMessageManager.TrackMessage("SyncDataCheckBox_StateChanged at page SyncPage");
			}
			catch (Exception ex)
			{
				LogTrackMessageManager.TrackMessage("SyncDataCheckBox_StateChanged Error at page SyncPage", ex);
			}
		}

		/// <summary>
		/// Continues the button clicked.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		async void ContinueButtonTapped(System.Object sender, System.EventArgs e)
		{
			try
			{
				LogTrackMessageManager.TrackMessage("ContinueButtonTapped at page SyncPage");

				ContinueButton.IsEnabled = false;
				CancelSyncButton.IsVisible = true;
				OptionsBorder.IsVisible = false;
				TheLoadingStackLayout.IsVisible = true;
				ProcessingBorder.IsVisible = true;
				viewModel.PerformLogout = false;
				viewModel.ForceReindex = RefreshDataCheckBox.IsChecked;
				viewModel.RetrieveCCITables = RefreshImagesCheckBox.IsChecked;

				//Callback method to show display message
				Action<IndexingProgressUpdate> progressUpdatedHandler = SeedDataProgressUpdateHandler;

				// The sync runs in an immediately invoked async lambda, so this handler returns
				// once the first await yields, and exceptions thrown after that point are not
				// caught by the catch block below.
				new Action(async () =>
				{
					// AllowForceIndex is set before SyncData so the sync sees the worker's
					// "Refresh Data?" choice.
					InitialSync.AllowForceIndex = viewModel.ForceReindex;
					//Call Main method for sync data
					await InitialSync.SyncData(viewModel, progressUpdatedHandler);
					// The source model is cleared only after SyncData completes without throwing.
					viewModel.sourceDataModel.Clear();
				})();
			}
			catch (Exception exception)
			{
				// Restores the options panel so the worker can retry after a failure that occurred
				// before the sync started.
				ContinueButton.IsEnabled = true;
				CancelSyncButton.IsVisible = false;
				OptionsBorder.IsVisible = true;
				TheLoadingStackLayout.IsVisible = false;
				ProcessingBorder.IsVisible = false;

				CrashManager.ReportCrash(exception, "Crash raised at page: SyncPage, method: ContinueButtonTapped");
				// This exact message text selects the service-unavailable modal; any other message
				// is shown raw.
				if (exception.Message == "portalUnavailableError")
				{
					EvvMsgBox.ShowCustomModal("Service Unavailable",
							"The application was unable to connect to the host service. Please verify that the destination can be reached and try again.",
							"Cancel", null, null);
				}
				else
				{
					await UserDialogs.DisplayAlert("Alert", "Exception_" + exception.Message, "OK");
				}
			}
		}

		/// <summary>
		/// Buttons the tapped.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		async void CancelRefreshButtonClicked(System.Object sender, System.EventArgs e)
		{


			try
			{
				LogTrackMessageManager.TrackMessage("CancelRefreshButtonClicked at page SyncPage");
				// Sync work is cancelled before the database backup, so the backup is taken while
				// no sync is writing.
				await viewModel.syncEngine.CancelAllAsync();
				InitialSync.BackupDb();
				await Shell.Current.GoToAsync("//LoginPage");
			}
			catch (Exception ex)
			{
				LogTrackMessageManager.TrackMessage("CancelRefreshButtonClicked Error at page SyncPage", ex);
				// Navigation to login happens even when cancelling or the backup fails, so the
				// worker is never left on this page.
				await Shell.Current.GoToAsync("//LoginPage");
			}
		}
	}
}
