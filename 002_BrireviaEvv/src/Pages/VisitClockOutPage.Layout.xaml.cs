/*
 * Builds the clock-out screen in code as an eight-row grid: a header with a back button, a hidden
 * notice, client and service labels with a signature button, start and end time rows with buttons,
 * a map frame and a Complete button. The fields keep references so the partial class's handlers
 * can fill and toggle them.
 */
using System;
using FormsControls.Base;
using Microsoft.AppCenter.Analytics;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Brirevia.Evv.Services;
using Syncfusion.XForms.Pickers;
using Brirevia.Essentials;
using Xamarin.Essentials;
using SelectionChangedEventArgs = Syncfusion.SfPicker.XForms.SelectionChangedEventArgs;

namespace Brirevia.Evv.Pages
{
    public partial class VisitClockOutPage : AnimationPage
    {
        #region Fields

        private Label AppNameLabel;
        /// <summary>
        /// Starts hidden; nothing in this method shows it.
        /// </summary>
        private Grid PastEndDateNotificationGrid;
        private Label ClientNameLabel;
        private Label ServiceNameLabel;
        private Syncfusion.XForms.Buttons.SfButton SignatureCaptureButton;
        private Label SignatureCaptureIconLabel;
        private Label ActualVisitStartTimeLabel;
        private Syncfusion.XForms.Buttons.SfButton ActualVisitStartTimeButton;
        private Label ActualVisitEndTimeLabel;
        private Syncfusion.XForms.Buttons.SfButton ActualVisitEndTimeButton;
        /// <summary>
        /// Sits in row 6, the only star-height row, so it takes the height the auto rows leave.
        /// </summary>
        private Frame TheLocationMapFrame;
        private Syncfusion.XForms.Buttons.SfButton CompleteButton;
        #endregion

        /// <summary>
        /// Assigns every field above, so they stay null until this runs.
        /// </summary>
        private void InitializeComponent()
        {
            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(this, true);
            SetDynamicResource(VisualElement.BackgroundColorProperty, "AppHeaderBackgroundColor");
            NavigationPage.SetHasNavigationBar(this, false);

            Grid mainGrid = new Grid { RowSpacing = 0 };
            mainGrid.SetDynamicResource(VisualElement.BackgroundColorProperty, "AppBackgroundColor");
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            // Header
            BoxView headerBoxView = new BoxView();
            headerBoxView.SetDynamicResource(VisualElement.StyleProperty, "AppHeaderStyle");
            Grid.SetRow(headerBoxView, 0);
            mainGrid.Children.Add(headerBoxView);

            Label backIconLabel = new Label
            {
                FontFamily = "Font Awesome 5 Free-Solid-900",
                FontSize = 28,
                HorizontalOptions = LayoutOptions.Center,
                Text = "\uF060",
                VerticalTextAlignment = TextAlignment.Center
            };
            backIconLabel.SetDynamicResource(Label.TextColorProperty, "AppButtonTextColor");

            Syncfusion.XForms.Buttons.SfButton backButton = new Syncfusion.XForms.Buttons.SfButton
            {
                Margin = new Thickness(5, 0, 0, 0),
                AutomationId = "BackButton",
                BackgroundColor = Color.Transparent,
                HeightRequest = 42,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 42,
                Content = backIconLabel
            };
            backButton.Clicked += BackTapped;
            Grid.SetRow(backButton, 0);
            mainGrid.Children.Add(backButton);

            StackLayout headerStack = new StackLayout
            {
                Margin = new Thickness(0),
                HorizontalOptions = LayoutOptions.Center,
                Orientation = StackOrientation.Horizontal,
                Spacing = 10,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(headerStack, 0);

            Image logoImage = new Image
            {
                Margin = new Thickness(0),
                HeightRequest = 36,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 36
            };
            logoImage.SetDynamicResource(Image.SourceProperty, "AppHeaderLogoImage");
            headerStack.Children.Add(logoImage);

            AppNameLabel = new Label
            {
                FontSize = 20,
                Text = "Clock Out",
                VerticalOptions = LayoutOptions.Center
            };
            AppNameLabel.SetDynamicResource(Label.FontFamilyProperty, "AppBlackFontFamily");
            AppNameLabel.SetDynamicResource(Label.TextColorProperty, "AppHeaderTextColor");
            headerStack.Children.Add(AppNameLabel);
            mainGrid.Children.Add(headerStack);

            // Past end date notification
            PastEndDateNotificationGrid = new Grid
            {
                Padding = new Thickness(10),
                IsVisible = false
            };
            PastEndDateNotificationGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(36) });
            PastEndDateNotificationGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3) });
            PastEndDateNotificationGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            Grid.SetRow(PastEndDateNotificationGrid, 1);

            Label clockIconLabel = new Label
            {
                FontFamily = "Font Awesome 5 Free-Regular-400",
                FontSize = 32,
                HorizontalOptions = LayoutOptions.Center,
                Text = "\uF017",
                TextColor = Color.FromRgb(219, 163, 65),
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(clockIconLabel, 0);
            PastEndDateNotificationGrid.Children.Add(clockIconLabel);

            BoxView notificationLine = new BoxView();
            notificationLine.SetDynamicResource(BoxView.ColorProperty, "AppSecondaryColor");
            Grid.SetColumn(notificationLine, 1);
            PastEndDateNotificationGrid.Children.Add(notificationLine);

            Label notificationLabel = new Label
            {
                Margin = new Thickness(5, 0),
                FontSize = 18,
                Text = "Clock out so the next session can be started.",
                VerticalOptions = LayoutOptions.Center
            };
            notificationLabel.SetDynamicResource(Label.FontFamilyProperty, "AppBlackFontFamily");
            notificationLabel.SetDynamicResource(Label.TextColorProperty, "AppTextColor");
            Grid.SetColumn(notificationLabel, 2);
            PastEndDateNotificationGrid.Children.Add(notificationLabel);
            mainGrid.Children.Add(PastEndDateNotificationGrid);

            // Client and service
            StackLayout visitInfoStack = new StackLayout
            {
                Padding = new Thickness(5),
                HorizontalOptions = LayoutOptions.Fill,
                Spacing = 0
            };
            visitInfoStack.SetDynamicResource(VisualElement.BackgroundColorProperty, "AppSecondaryColor");
            Grid.SetRow(visitInfoStack, 2);

            ClientNameLabel = new Label
            {
                FontSize = 18,
                HorizontalOptions = LayoutOptions.Start
            };
            ClientNameLabel.SetDynamicResource(Label.FontFamilyProperty, "AppBoldFontFamily");
            ClientNameLabel.SetDynamicResource(Label.TextColorProperty, "AppHeaderTextColor");
            visitInfoStack.Children.Add(ClientNameLabel);

            ServiceNameLabel = new Label
            {
                FontSize = 16,
                HorizontalOptions = LayoutOptions.Start
            };
            ServiceNameLabel.SetDynamicResource(Label.FontFamilyProperty, "AppBlackItalicFontFamily");
            ServiceNameLabel.SetDynamicResource(Label.TextColorProperty, "AppHeaderTextColor");
            visitInfoStack.Children.Add(ServiceNameLabel);
            mainGrid.Children.Add(visitInfoStack);

            SignatureCaptureIconLabel = new Label
            {
                FontFamily = "Font Awesome 5 Free-Solid-900",
                FontSize = 30,
                HorizontalOptions = LayoutOptions.Center,
                Text = "\uF5B7",
                VerticalTextAlignment = TextAlignment.Center
            };
            SignatureCaptureIconLabel.SetDynamicResource(Label.TextColorProperty, "AppButtonTextColor");

            SignatureCaptureButton = new Syncfusion.XForms.Buttons.SfButton
            {
                Margin = new Thickness(0, 0, 5, 0),
                AutomationId = "SignatureCaptureButton",
                CornerRadius = new Thickness(5),
                HeightRequest = 42,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 42,
                Content = SignatureCaptureIconLabel
            };
            SignatureCaptureButton.SetDynamicResource(VisualElement.StyleProperty, "AppButtonStyle");
            SignatureCaptureButton.Clicked += SignatureCaptureTapped;
            Grid.SetRow(SignatureCaptureButton, 2);
            mainGrid.Children.Add(SignatureCaptureButton);

            // Actual visit start time
            Grid startTimeGrid = new Grid
            {
                Margin = new Thickness(5, 0, 0, 0),
                HorizontalOptions = LayoutOptions.Fill
            };
            startTimeGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            startTimeGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(80) });
            startTimeGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            startTimeGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            Grid.SetRow(startTimeGrid, 3);

            Label startTimeCaptionLabel = new Label
            {
                Margin = new Thickness(0, 2, 0, 0),
                FontSize = 16,
                HorizontalOptions = LayoutOptions.Start,
                Text = "Actual Visit Start Date/Time"
            };
            startTimeCaptionLabel.SetDynamicResource(Label.FontFamilyProperty, "AppBlackItalicFontFamily");
            startTimeCaptionLabel.SetDynamicResource(Label.TextColorProperty, "AppInputControlLabelTextColor");
            Grid.SetRow(startTimeCaptionLabel, 0);
            Grid.SetColumn(startTimeCaptionLabel, 0);
            startTimeGrid.Children.Add(startTimeCaptionLabel);

            ActualVisitStartTimeLabel = new Label
            {
                Margin = new Thickness(0, 0, 0, 5),
                FontSize = 20,
                HorizontalOptions = LayoutOptions.Start
            };
            ActualVisitStartTimeLabel.SetDynamicResource(Label.FontFamilyProperty, "AppBoldFontFamily");
            ActualVisitStartTimeLabel.SetDynamicResource(VisualElement.StyleProperty, "AppInputControlLabelStyle");
            Grid.SetRow(ActualVisitStartTimeLabel, 1);
            Grid.SetColumn(ActualVisitStartTimeLabel, 0);
            startTimeGrid.Children.Add(ActualVisitStartTimeLabel);

            Label startTimeIconLabel = new Label
            {
                FontFamily = "MaterialDesignIcons",
                FontSize = 30,
                HorizontalOptions = LayoutOptions.Center,
                Text = "\uDB80\uDFEB",
                VerticalTextAlignment = TextAlignment.Center
            };
            startTimeIconLabel.SetDynamicResource(Label.TextColorProperty, "AppButtonTextColor");

            ActualVisitStartTimeButton = new Syncfusion.XForms.Buttons.SfButton
            {
                Margin = new Thickness(0, 0, 5, 0),
                AutomationId = "ActualVisitStartTimeButton",
                CornerRadius = new Thickness(5),
                HeightRequest = 42,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 42,
                Content = startTimeIconLabel
            };
            ActualVisitStartTimeButton.SetDynamicResource(VisualElement.StyleProperty, "AppButtonStyle");
            ActualVisitStartTimeButton.Clicked += ActualVisitStartTimeTapped;
            Grid.SetRow(ActualVisitStartTimeButton, 0);
            Grid.SetRowSpan(ActualVisitStartTimeButton, 2);
            Grid.SetColumn(ActualVisitStartTimeButton, 1);
            startTimeGrid.Children.Add(ActualVisitStartTimeButton);
            mainGrid.Children.Add(startTimeGrid);

            BoxView separatorLine = new BoxView { HeightRequest = 1 };
            separatorLine.SetDynamicResource(VisualElement.BackgroundColorProperty, "AppLineColor");
            Grid.SetRow(separatorLine, 4);
            mainGrid.Children.Add(separatorLine);

            // Actual visit end time
            Grid endTimeGrid = new Grid
            {
                Margin = new Thickness(5, 0, 0, 0),
                HorizontalOptions = LayoutOptions.Fill
            };
            endTimeGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            endTimeGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(80) });
            endTimeGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            endTimeGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            Grid.SetRow(endTimeGrid, 5);

            Label endTimeCaptionLabel = new Label
            {
                Margin = new Thickness(0, 2, 0, 0),
                FontSize = 16,
                HorizontalOptions = LayoutOptions.Start,
                Text = "Actual Visit End Date/Time"
            };
            endTimeCaptionLabel.SetDynamicResource(Label.FontFamilyProperty, "AppBlackItalicFontFamily");
            endTimeCaptionLabel.SetDynamicResource(Label.TextColorProperty, "AppInputControlLabelTextColor");
            Grid.SetRow(endTimeCaptionLabel, 0);
            Grid.SetColumn(endTimeCaptionLabel, 0);
            endTimeGrid.Children.Add(endTimeCaptionLabel);

            ActualVisitEndTimeLabel = new Label
            {
                Margin = new Thickness(0, 0, 0, 5),
                FontSize = 20,
                HorizontalOptions = LayoutOptions.Start
            };
            ActualVisitEndTimeLabel.SetDynamicResource(Label.FontFamilyProperty, "AppBoldFontFamily");
            ActualVisitEndTimeLabel.SetDynamicResource(VisualElement.StyleProperty, "AppInputControlLabelStyle");
            Grid.SetRow(ActualVisitEndTimeLabel, 1);
            Grid.SetColumn(ActualVisitEndTimeLabel, 0);
            endTimeGrid.Children.Add(ActualVisitEndTimeLabel);

            Label endTimeIconLabel = new Label
            {
                FontFamily = "MaterialDesignIcons",
                FontSize = 30,
                HorizontalOptions = LayoutOptions.Center,
                Text = "\uDB80\uDFEB",
                VerticalTextAlignment = TextAlignment.Center
            };
            endTimeIconLabel.SetDynamicResource(Label.TextColorProperty, "AppButtonTextColor");

            ActualVisitEndTimeButton = new Syncfusion.XForms.Buttons.SfButton
            {
                Margin = new Thickness(0, 0, 5, 0),
                AutomationId = "ActualVisitEndTimeButton",
                CornerRadius = new Thickness(5),
                HeightRequest = 42,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 42,
                Content = endTimeIconLabel
            };
            ActualVisitEndTimeButton.SetDynamicResource(VisualElement.StyleProperty, "AppButtonStyle");
            ActualVisitEndTimeButton.Clicked += ActualVisitEndTimeTapped;
            Grid.SetRow(ActualVisitEndTimeButton, 0);
            Grid.SetRowSpan(ActualVisitEndTimeButton, 2);
            Grid.SetColumn(ActualVisitEndTimeButton, 1);
            endTimeGrid.Children.Add(ActualVisitEndTimeButton);
            mainGrid.Children.Add(endTimeGrid);

            // Location map
            TheLocationMapFrame = new Frame
            {
                Margin = new Thickness(5),
                Padding = new Thickness(0)
            };
            TheLocationMapFrame.SetDynamicResource(Frame.BorderColorProperty, "AppTextColor");
            Grid.SetRow(TheLocationMapFrame, 6);
            mainGrid.Children.Add(TheLocationMapFrame);

            CompleteButton = new Syncfusion.XForms.Buttons.SfButton
            {
                Margin = new Thickness(0, 10),
                AutomationId = "CompleteButton",
                HorizontalOptions = LayoutOptions.Center,
                Text = "Complete",
                VerticalOptions = LayoutOptions.Center
            };
            CompleteButton.SetDynamicResource(VisualElement.StyleProperty, "AppButtonStyle");
            CompleteButton.Clicked += CompleteVisitTapped;
            Grid.SetRow(CompleteButton, 7);
            mainGrid.Children.Add(CompleteButton);

            Content = mainGrid;
        }
    }
}
