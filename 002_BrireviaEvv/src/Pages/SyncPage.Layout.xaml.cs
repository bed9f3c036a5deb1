/*
 * Builds the sync page in code: a full-screen background image with two centred cards in one grid
 * cell, an options card that starts visible and a progress card that starts hidden. It also wires
 * the checkboxes and buttons to the class's handlers.
 */
using System;
using System.Collections.Generic;
using Brirevia.Evv.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.ComponentModel;
using Syncfusion.XForms.Buttons;
using System.Runtime.CompilerServices;
using FormsControls.Base;
using Syncfusion.XForms.Border;
using Syncfusion.SfBusyIndicator.XForms;

namespace Brirevia.Evv.Pages
{
	public partial class SyncPage : AnimationPage
	{
		#region Controls for SyncPage

		/// <summary>
		/// Holds the reason text, the data and image refresh checkboxes (both checked at start) and
		/// Continue.
		/// </summary>
		SfBorder OptionsBorder;
		Label RefreshReasonLabel;
		Label DataInProgressLabel;
		SfCheckBox RefreshDataCheckBox;
		SfCheckBox RefreshImagesCheckBox;
		SfButton ContinueButton;
		/// <summary>
		/// Shares grid cell 0,0 with OptionsBorder, so switching their IsVisible values swaps the
		/// two cards.
		/// </summary>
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
	}
}
