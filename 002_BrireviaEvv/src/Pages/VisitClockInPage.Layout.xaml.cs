/*
 * Builds the clock-in page in code as a five-row grid. Its star-sized fourth row gives the map
 * frame the leftover height, and the controls kept in fields are also registered in the page's
 * name scope.
 */
namespace Brirevia.Evv.Pages {
    using Syncfusion.SfBusyIndicator.XForms;
    using Syncfusion.XForms.Border;
    using Syncfusion.XForms.Buttons;
    using Xamarin.Forms;
    using Xamarin.Forms.Internals;

    /// <summary>
    ///VisitClockInPage
    /// </summary>
    public partial class VisitClockInPage : global::FormsControls.Base.AnimationPage {
        private Label AppNameLabel;
        private Label ClientNameLabel;
        private Label ServiceNameLabel;
        private Label AppointmentTimeRangeLabel;
        private Grid EditActualStartTimeGrid;
        private Label ActualVisitTimeLabel;
        private SfButton ActualVisitTimeButton;
        private Frame TheLocationMapFrame;
        private SfButton StartVisitButton;
        private SfBusyIndicator StartVisitBusyIndicator;

        /// <summary>
        /// Reuses any name scope the page already has, so the registrations add to it rather than
        /// replace it.
        /// </summary>
        private void InitializeComponent() {
            SetValue(global::Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
            SetDynamicResource(VisualElement.BackgroundColorProperty, "AppHeaderBackgroundColor");
            NavigationPage.SetHasNavigationBar(this, false);

            var rootGrid = new Grid {
                RowSpacing = 0d,
                RowDefinitions = {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };
            rootGrid.SetDynamicResource(VisualElement.BackgroundColorProperty, "AppBackgroundColor");

            // Header background
            var headerBox = new BoxView();
            Grid.SetRow(headerBox, 0);
            headerBox.SetDynamicResource(VisualElement.StyleProperty, "AppHeaderStyle");
            rootGrid.Children.Add(headerBox);

            // Back button
            var backButton = new SfButton {
                Margin = new Thickness(1d, 0d, 0d, 0d),
                AutomationId = "BackButton",
                HeightRequest = 42d,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 42d
            };
            Grid.SetRow(backButton, 0);
            backButton.SetValue(SfButton.BackgroundColorProperty, Color.Transparent);
            backButton.Clicked += BackTapped;
            var backIconLabel = new Label {
                FontFamily = "Font Awesome 5 Free-Solid-900",
                FontSize = 28d,
                HorizontalOptions = LayoutOptions.Center,
                Text = "\uF060",
                VerticalTextAlignment = TextAlignment.Center
            };
            backIconLabel.SetDynamicResource(Label.TextColorProperty, "AppButtonTextColor");
            backButton.Content = backIconLabel;
            rootGrid.Children.Add(backButton);

            // Header logo and title
            var headerStack = new StackLayout {
                Margin = new Thickness(0d),
                HorizontalOptions = LayoutOptions.Center,
                Orientation = StackOrientation.Horizontal,
                Spacing = 10d,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(headerStack, 0);
            var headerLogo = new Image {
                Margin = new Thickness(0d),
                HeightRequest = 36d,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 36d
            };
            headerLogo.SetDynamicResource(Image.SourceProperty, "AppHeaderLogoImage");
            headerStack.Children.Add(headerLogo);
            AppNameLabel = new Label {
                StyleId = "AppNameLabel",
                FontSize = 20d,
                Text = "Clock In",
                VerticalOptions = LayoutOptions.Center
            };
            AppNameLabel.SetDynamicResource(Label.FontFamilyProperty, "AppBlackFontFamily");
            AppNameLabel.SetDynamicResource(Label.TextColorProperty, "AppHeaderTextColor");
            headerStack.Children.Add(AppNameLabel);
            rootGrid.Children.Add(headerStack);

            // Visit details
            var visitDetailsStack = new StackLayout {
                Padding = new Thickness(5d),
                HorizontalOptions = LayoutOptions.Fill,
                Spacing = 0d
            };
            Grid.SetRow(visitDetailsStack, 1);
            visitDetailsStack.SetDynamicResource(VisualElement.BackgroundColorProperty, "AppSecondaryColor");
            ClientNameLabel = new Label {
                StyleId = "ClientNameLabel",
                FontSize = 18d,
                HorizontalOptions = LayoutOptions.Start
            };
            ClientNameLabel.SetDynamicResource(Label.FontFamilyProperty, "AppBoldFontFamily");
            ClientNameLabel.SetDynamicResource(Label.TextColorProperty, "AppHeaderTextColor");
            visitDetailsStack.Children.Add(ClientNameLabel);
            ServiceNameLabel = new Label {
                StyleId = "ServiceNameLabel",
                FontSize = 16d,
                HorizontalOptions = LayoutOptions.Start
            };
            ServiceNameLabel.SetDynamicResource(Label.FontFamilyProperty, "AppBoldItalicFontFamily");
            ServiceNameLabel.SetDynamicResource(Label.TextColorProperty, "AppHeaderTextColor");
            visitDetailsStack.Children.Add(ServiceNameLabel);
            AppointmentTimeRangeLabel = new Label {
                StyleId = "AppointmentTimeRangeLabel",
                FontSize = 16d,
                HorizontalOptions = LayoutOptions.Start
            };
            AppointmentTimeRangeLabel.SetDynamicResource(Label.FontFamilyProperty, "AppBlackFontFamily");
            AppointmentTimeRangeLabel.SetDynamicResource(Label.TextColorProperty, "AppHeaderTextColor");
            visitDetailsStack.Children.Add(AppointmentTimeRangeLabel);
            rootGrid.Children.Add(visitDetailsStack);

            // Actual start time
            EditActualStartTimeGrid = new Grid {
                StyleId = "EditActualStartTimeGrid",
                Margin = new Thickness(0d),
                Padding = new Thickness(5d),
                HorizontalOptions = LayoutOptions.Fill,
                ColumnDefinitions = {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = new GridLength(80d) }
                },
                RowDefinitions = {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };
            Grid.SetRow(EditActualStartTimeGrid, 2);
            var actualStartCaptionLabel = new Label {
                Margin = new Thickness(0d),
                FontSize = 16d,
                HorizontalOptions = LayoutOptions.Start,
                Text = "Actual Visit Start Date/Time"
            };
            Grid.SetRow(actualStartCaptionLabel, 0);
            Grid.SetColumn(actualStartCaptionLabel, 0);
            actualStartCaptionLabel.SetDynamicResource(Label.FontFamilyProperty, "AppBlackItalicFontFamily");
            actualStartCaptionLabel.SetDynamicResource(Label.TextColorProperty, "AppInputControlLabelTextColor");
            EditActualStartTimeGrid.Children.Add(actualStartCaptionLabel);
            ActualVisitTimeLabel = new Label {
                StyleId = "ActualVisitTimeLabel",
                FontSize = 16d,
                HorizontalOptions = LayoutOptions.Start,
                Text = "Please put in actual start date/time"
            };
            Grid.SetRow(ActualVisitTimeLabel, 1);
            Grid.SetColumn(ActualVisitTimeLabel, 0);
            ActualVisitTimeLabel.SetDynamicResource(Label.FontFamilyProperty, "AppBoldFontFamily");
            ActualVisitTimeLabel.SetDynamicResource(VisualElement.StyleProperty, "AppInputControlLabelStyle");
            ActualVisitTimeLabel.SetDynamicResource(Label.TextColorProperty, "AppErrorMessageTextColor");
            EditActualStartTimeGrid.Children.Add(ActualVisitTimeLabel);
            ActualVisitTimeButton = new SfButton {
                StyleId = "ActualVisitTimeButton",
                Margin = new Thickness(0d),
                AutomationId = "ActualVisitTimeButton",
                HeightRequest = 42d,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 42d
            };
            Grid.SetRow(ActualVisitTimeButton, 0);
            Grid.SetRowSpan(ActualVisitTimeButton, 2);
            Grid.SetColumn(ActualVisitTimeButton, 1);
            ActualVisitTimeButton.Clicked += ActualVisitTimeTapped;
            ActualVisitTimeButton.SetValue(SfBorder.CornerRadiusProperty, new Thickness(5d));
            ActualVisitTimeButton.SetDynamicResource(VisualElement.StyleProperty, "AppButtonStyle");
            var actualVisitTimeIconLabel = new Label {
                FontFamily = "MaterialDesignIcons",
                FontSize = 30d,
                HorizontalOptions = LayoutOptions.Center,
                Text = "\uDB80\uDFEB",
                VerticalTextAlignment = TextAlignment.Center
            };
            actualVisitTimeIconLabel.SetDynamicResource(Label.TextColorProperty, "AppButtonTextColor");
            ActualVisitTimeButton.Content = actualVisitTimeIconLabel;
            EditActualStartTimeGrid.Children.Add(ActualVisitTimeButton);
            rootGrid.Children.Add(EditActualStartTimeGrid);

            // Location map
            TheLocationMapFrame = new Frame {
                StyleId = "TheLocationMapFrame",
                Margin = new Thickness(5d),
                Padding = new Thickness(0d)
            };
            Grid.SetRow(TheLocationMapFrame, 3);
            TheLocationMapFrame.SetDynamicResource(Frame.BorderColorProperty, "AppTextColor");
            rootGrid.Children.Add(TheLocationMapFrame);

            // Start visit
            var startVisitStack = new StackLayout {
                Margin = new Thickness(5d, 15d, 5d, 5d)
            };
            Grid.SetRow(startVisitStack, 4);
            StartVisitButton = new SfButton {
                StyleId = "StartVisitButton",
                AutomationId = "StartVisitButton",
                HorizontalOptions = LayoutOptions.Center,
                Text = "Start",
                VerticalOptions = LayoutOptions.Center
            };
            StartVisitButton.Clicked += StartVisitTapped;
            StartVisitButton.SetDynamicResource(VisualElement.StyleProperty, "AppButtonStyle");
            var commonStates = new VisualStateGroup { Name = "CommonStates" };
            var normalState = new VisualState { Name = "Normal" };
            normalState.Setters.Add(new Setter { Property = VisualElement.StyleProperty, Value = new DynamicResource("AppButtonStyle") });
            commonStates.States.Add(normalState);
            var disabledState = new VisualState { Name = "Disabled" };
            disabledState.Setters.Add(new Setter { Property = VisualElement.StyleProperty, Value = new DynamicResource("AppButtonDisabledStyle") });
            commonStates.States.Add(disabledState);
            VisualStateManager.GetVisualStateGroups(StartVisitButton).Add(commonStates);
            startVisitStack.Children.Add(StartVisitButton);
            StartVisitBusyIndicator = new SfBusyIndicator {
                StyleId = "StartVisitBusyIndicator",
                Margin = new Thickness(0d, -10d, 0d, 0d),
                HeightRequest = 70d,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 70d
            };
            StartVisitBusyIndicator.SetValue(SfBusyIndicator.AnimationTypeProperty, default(AnimationTypes));
            StartVisitBusyIndicator.SetValue(SfBusyIndicator.IsBusyProperty, false);
            StartVisitBusyIndicator.SetDynamicResource(SfBusyIndicator.TextColorProperty, "AppLoadingAnimationColor");
            StartVisitBusyIndicator.SetValue(SfBusyIndicator.ViewBoxHeightProperty, 65);
            StartVisitBusyIndicator.SetValue(SfBusyIndicator.ViewBoxWidthProperty, 65);
            startVisitStack.Children.Add(StartVisitBusyIndicator);
            rootGrid.Children.Add(startVisitStack);

            var nameScope = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);
            nameScope.RegisterName("AppNameLabel", AppNameLabel);
            nameScope.RegisterName("ClientNameLabel", ClientNameLabel);
            nameScope.RegisterName("ServiceNameLabel", ServiceNameLabel);
            nameScope.RegisterName("AppointmentTimeRangeLabel", AppointmentTimeRangeLabel);
            nameScope.RegisterName("EditActualStartTimeGrid", EditActualStartTimeGrid);
            nameScope.RegisterName("ActualVisitTimeLabel", ActualVisitTimeLabel);
            nameScope.RegisterName("ActualVisitTimeButton", ActualVisitTimeButton);
            nameScope.RegisterName("TheLocationMapFrame", TheLocationMapFrame);
            nameScope.RegisterName("StartVisitButton", StartVisitButton);
            nameScope.RegisterName("StartVisitBusyIndicator", StartVisitBusyIndicator);

            Content = rootGrid;
        }
    }
}
