/*
 * Builds the visit validation page in code as a five-row grid: a header with a back button and
 * title, visit details, a validation area, a separator, and a Submit button above a busy
 * indicator. Controls kept in fields are assigned during layout construction; the rest stay local.
 */
using FormsControls.Base;
using Brirevia.Evv.Visuals;
using Syncfusion.SfBusyIndicator.XForms;
using Syncfusion.XForms.Buttons;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brirevia.Evv.Pages
{
    public partial class VisitValidationPage : AnimationPage
    {
        private SfButton BackButton;
        private Label AppNameLabel;
        private Label ClientNameLabel;
        private Label ServiceNameLabel;
        private Label AppointmentTimeRangeLabel;
        private Label NoValidationsLabel;
        private ValidationCriteriaCard ClockInCard;
        private ValidationCriteriaCard ClockOutCard;
        private StackLayout MissedOrLateCardTitleStackLayout;
        private Label MissedOrLateCardTitleLabel;
        private ValidationCriteriaRuleCard MissedOrLateCard;
        private Label PatientSignatureCardTitleLabel;
        private ValidationCriteriaRuleCard PatientSignatureCard;
        private Label TasksTitleLabel;
        private StackLayout TasksStackLayout;
        private ScrollView ValidationsScrollView;
        private SfButton SubmitVisitButton;
        private SfBusyIndicator SubmitVisitBusyIndicator;

        #region Layout
        /// <summary>
        /// Row 2 is the only star-sized row, so it takes the remaining height. It holds both the
        /// no-validations label and the scroll view, which starts hidden, so the label shows until
        /// the scroll view is made visible.
        /// </summary>
        private void InitializeComponent()
        {
            SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
            SetDynamicResource(VisualElement.BackgroundColorProperty, "AppHeaderBackgroundColor");
            NavigationPage.SetHasNavigationBar(this, false);

            var rootGrid = new Grid { RowSpacing = 0 };
            rootGrid.SetDynamicResource(VisualElement.BackgroundColorProperty, "AppBackgroundColor");
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            #region Header
            var headerBoxView = new BoxView();
            headerBoxView.SetDynamicResource(VisualElement.StyleProperty, "AppHeaderStyle");
            Grid.SetRow(headerBoxView, 0);
            rootGrid.Children.Add(headerBoxView);

            var backIconLabel = new Label
            {
                FontFamily = "Font Awesome 5 Free-Solid-900",
                FontSize = 28,
                HorizontalOptions = LayoutOptions.Center,
                Text = "\uF060",
                VerticalTextAlignment = TextAlignment.Center
            };
            backIconLabel.SetDynamicResource(Label.TextColorProperty, "AppButtonTextColor");
            BackButton = new SfButton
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
            BackButton.Clicked += BackTapped;
            Grid.SetRow(BackButton, 0);
            rootGrid.Children.Add(BackButton);

            var appTitleStackLayout = new StackLayout
            {
                Margin = new Thickness(0),
                HorizontalOptions = LayoutOptions.Center,
                Orientation = StackOrientation.Horizontal,
                Spacing = 10,
                VerticalOptions = LayoutOptions.Center
            };
            var appLogoImage = new Image
            {
                Margin = new Thickness(0),
                HeightRequest = 36,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 36
            };
            appLogoImage.SetDynamicResource(Image.SourceProperty, "AppHeaderLogoImage");
            appTitleStackLayout.Children.Add(appLogoImage);
            AppNameLabel = new Label
            {
                FontSize = 20,
                Text = "Validate",
                VerticalOptions = LayoutOptions.Center
            };
            AppNameLabel.SetDynamicResource(Label.FontFamilyProperty, "AppBlackFontFamily");
            AppNameLabel.SetDynamicResource(Label.TextColorProperty, "AppHeaderTextColor");
            appTitleStackLayout.Children.Add(AppNameLabel);
            Grid.SetRow(appTitleStackLayout, 0);
            rootGrid.Children.Add(appTitleStackLayout);
            #endregion

            #region Visit Info
            var visitInfoStackLayout = new StackLayout
            {
                Padding = new Thickness(5),
                HorizontalOptions = LayoutOptions.Fill,
                Spacing = 0
            };
            visitInfoStackLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "AppSecondaryColor");
            ClientNameLabel = new Label
            {
                FontSize = 18,
                HorizontalOptions = LayoutOptions.Start
            };
            ClientNameLabel.SetDynamicResource(Label.FontFamilyProperty, "AppBlackFontFamily");
            ClientNameLabel.SetDynamicResource(Label.TextColorProperty, "AppHeaderTextColor");
            visitInfoStackLayout.Children.Add(ClientNameLabel);
            ServiceNameLabel = new Label
            {
                FontSize = 16,
                HorizontalOptions = LayoutOptions.Start
            };
            ServiceNameLabel.SetDynamicResource(Label.FontFamilyProperty, "AppBoldItalicFontFamily");
            ServiceNameLabel.SetDynamicResource(Label.TextColorProperty, "AppHeaderTextColor");
            visitInfoStackLayout.Children.Add(ServiceNameLabel);
            AppointmentTimeRangeLabel = new Label
            {
                FontSize = 16,
                HorizontalOptions = LayoutOptions.Start
            };
            AppointmentTimeRangeLabel.SetDynamicResource(Label.FontFamilyProperty, "AppBlackFontFamily");
            AppointmentTimeRangeLabel.SetDynamicResource(Label.TextColorProperty, "AppHeaderTextColor");
            visitInfoStackLayout.Children.Add(AppointmentTimeRangeLabel);
            Grid.SetRow(visitInfoStackLayout, 1);
            rootGrid.Children.Add(visitInfoStackLayout);
            #endregion

            #region Validations
            NoValidationsLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                Text = "No validations to perform...",
                VerticalOptions = LayoutOptions.Center
            };
            NoValidationsLabel.SetDynamicResource(Label.FontFamilyProperty, "AppBlackBoldFontFamily");
            Grid.SetRow(NoValidationsLabel, 2);
            rootGrid.Children.Add(NoValidationsLabel);

            var validationsStackLayout = new StackLayout();
            ClockInCard = new ValidationCriteriaCard
            {
                Title = "Clock-In",
                IsVisible = false
            };
            validationsStackLayout.Children.Add(ClockInCard);
            ClockOutCard = new ValidationCriteriaCard
            {
                Title = "Clock-Out",
                IsVisible = false
            };
            validationsStackLayout.Children.Add(ClockOutCard);

            MissedOrLateCardTitleStackLayout = new StackLayout
            {
                Padding = new Thickness(0),
                HorizontalOptions = LayoutOptions.Fill,
                IsVisible = true,
                Spacing = 1
            };
            MissedOrLateCardTitleStackLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "AppUnderlayColor");
            MissedOrLateCardTitleLabel = new Label { Text = "Missed Appointment" };
            MissedOrLateCardTitleLabel.SetDynamicResource(VisualElement.StyleProperty, "ValidationRuleTitleStyle");
            MissedOrLateCardTitleStackLayout.Children.Add(MissedOrLateCardTitleLabel);
            validationsStackLayout.Children.Add(MissedOrLateCardTitleStackLayout);
            MissedOrLateCard = new ValidationCriteriaRuleCard
            {
                InstructionDescription = "Please provide a reason and action."
            };
            validationsStackLayout.Children.Add(MissedOrLateCard);

            var patientSignatureTitleStackLayout = new StackLayout
            {
                Padding = new Thickness(0),
                HorizontalOptions = LayoutOptions.Fill,
                Spacing = 1
            };
            patientSignatureTitleStackLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "AppUnderlayColor");
            PatientSignatureCardTitleLabel = new Label
            {
                IsVisible = false,
                Text = "Patient Signature"
            };
            PatientSignatureCardTitleLabel.SetDynamicResource(VisualElement.StyleProperty, "ValidationRuleTitleStyle");
            patientSignatureTitleStackLayout.Children.Add(PatientSignatureCardTitleLabel);
            validationsStackLayout.Children.Add(patientSignatureTitleStackLayout);
            PatientSignatureCard = new ValidationCriteriaRuleCard { IsVisible = false };
            validationsStackLayout.Children.Add(PatientSignatureCard);

            var tasksTitleStackLayout = new StackLayout
            {
                Padding = new Thickness(0),
                HorizontalOptions = LayoutOptions.Fill,
                Spacing = 1
            };
            tasksTitleStackLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "AppUnderlayColor");
            TasksTitleLabel = new Label
            {
                IsVisible = false,
                Text = "Task(s)"
            };
            TasksTitleLabel.SetDynamicResource(VisualElement.StyleProperty, "ValidationRuleTitleStyle");
            tasksTitleStackLayout.Children.Add(TasksTitleLabel);
            validationsStackLayout.Children.Add(tasksTitleStackLayout);
            TasksStackLayout = new StackLayout
            {
                IsVisible = false,
                Spacing = 1
            };
            TasksStackLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "AppUnderlayColor");
            validationsStackLayout.Children.Add(TasksStackLayout);

            ValidationsScrollView = new ScrollView
            {
                AutomationId = "ValidationsScrollView",
                HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
                IsVisible = false,
                Content = validationsStackLayout
            };
            Grid.SetRow(ValidationsScrollView, 2);
            rootGrid.Children.Add(ValidationsScrollView);
            #endregion

            #region Footer
            var separatorBoxView = new BoxView { HeightRequest = 1 };
            separatorBoxView.SetDynamicResource(VisualElement.BackgroundColorProperty, "AppLineColor");
            Grid.SetRow(separatorBoxView, 3);
            rootGrid.Children.Add(separatorBoxView);

            var submitStackLayout = new StackLayout { Margin = new Thickness(5, 15, 5, 5) };
            SubmitVisitButton = new SfButton
            {
                AutomationId = "SubmitVisitButton",
                HorizontalOptions = LayoutOptions.Center,
                Text = "Submit"
            };
            SubmitVisitButton.Clicked += SubmitVisitTapped;
            SubmitVisitButton.SetDynamicResource(VisualElement.StyleProperty, "AppButtonStyle");
            var commonStates = new VisualStateGroup { Name = "CommonStates" };
            var normalState = new VisualState { Name = "Normal" };
            normalState.Setters.Add(new Setter
            {
                Property = VisualElement.StyleProperty,
                Value = new Xamarin.Forms.Internals.DynamicResource("AppButtonStyle")
            });
            commonStates.States.Add(normalState);
            var disabledState = new VisualState { Name = "Disabled" };
            disabledState.Setters.Add(new Setter
            {
                Property = VisualElement.StyleProperty,
                Value = new Xamarin.Forms.Internals.DynamicResource("AppButtonDisabledStyle")
            });
            commonStates.States.Add(disabledState);
            VisualStateManager.GetVisualStateGroups(SubmitVisitButton).Add(commonStates);
            submitStackLayout.Children.Add(SubmitVisitButton);

            SubmitVisitBusyIndicator = new SfBusyIndicator
            {
                Margin = new Thickness(0, -10, 0, 0),
                AnimationType = AnimationTypes.Ball,
                HeightRequest = 70,
                HorizontalOptions = LayoutOptions.Center,
                IsBusy = false,
                VerticalOptions = LayoutOptions.Center,
                ViewBoxHeight = 65,
                ViewBoxWidth = 65,
                WidthRequest = 70
            };
            SubmitVisitBusyIndicator.SetDynamicResource(SfBusyIndicator.TextColorProperty, "AppLoadingAnimationColor");
            submitStackLayout.Children.Add(SubmitVisitBusyIndicator);
            Grid.SetRow(submitStackLayout, 4);
            rootGrid.Children.Add(submitStackLayout);
            #endregion

            Content = rootGrid;
        }
        #endregion
    }
}
