/*
 * Builds the page's view tree in code: an eight-row grid with a header, reason and action combo
 * boxes, a comments editor bound to the page's Comments property, and Cancel and Save buttons
 * wired to page handlers.
 */
using FormsControls.Base;
using Brirevia.Evv.Services;
using Brirevia.Evv.Visuals;
using Brirevia.Essentials;
using Syncfusion.XForms.ComboBox;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brirevia.Evv.Pages
{
    public partial class VisitTaskExceptionReasonPage : AnimationPage
    {
        private Label NameLabel;
        private SfComboBox ReasonCodesComboBox;
        private StackLayout ActionCodesLayout;
        private SfComboBox ActionCodesComboBox;
        private Label CommentMinimumLengthLabel;
        /// <summary>
        /// Starts hidden; when shown, it adds a 255-unit blank row below the comments editor.
        /// </summary>
        private BoxView FillerBoxView;
        private NorrovioEditor CommentsEditor;
        private Syncfusion.XForms.Buttons.SfButton CancelButton;
        private Syncfusion.XForms.Buttons.SfButton SaveButton;

        private void InitializeComponent()
        {
            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(this, true);
            SetDynamicResource(BackgroundColorProperty, "AppHeaderBackgroundColor");
            this.SetValue(NavigationPage.HasNavigationBarProperty, false);

            var layoutGrid = new Grid();

            layoutGrid.SetValue(Xamarin.Forms.Layout.PaddingProperty, new Thickness(0));
            layoutGrid.SetDynamicResource(BackgroundColorProperty, "AppBackgroundColor");
            layoutGrid.SetValue(Grid.RowSpacingProperty, 0d);

            layoutGrid.RowDefinitions.Add(new RowDefinition { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto") });

            layoutGrid.RowDefinitions.Add(new RowDefinition { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto") });

            layoutGrid.RowDefinitions.Add(new RowDefinition { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("60") });

            layoutGrid.RowDefinitions.Add(new RowDefinition { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto") });

            layoutGrid.RowDefinitions.Add(new RowDefinition { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto") });

            layoutGrid.RowDefinitions.Add(new RowDefinition { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*") });

            layoutGrid.RowDefinitions.Add(new RowDefinition { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto") });

            layoutGrid.RowDefinitions.Add(new RowDefinition { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto") });


            #region Header

            BoxView appHeaderView = new BoxView();

            appHeaderView.SetValue(Grid.RowProperty, 0);

            appHeaderView.SetDynamicResource(StyleProperty, "AppHeaderStyle");

            layoutGrid.Children.Add(appHeaderView);


            StackLayout headerLayout = new StackLayout();

            headerLayout.SetValue(Grid.RowProperty, 0);

            headerLayout.SetValue(StackLayout.MarginProperty, new Thickness(0));

            headerLayout.SetValue(StackLayout.HorizontalOptionsProperty, LayoutOptions.Center);

            headerLayout.SetValue(StackLayout.OrientationProperty, StackOrientation.Horizontal);

            headerLayout.SetValue(StackLayout.SpacingProperty, 10d);

            headerLayout.SetValue(StackLayout.VerticalOptionsProperty, LayoutOptions.Center);


            Image logoImage = new Image();

            logoImage.SetValue(Image.MarginProperty, new Thickness(0d));

            logoImage.SetValue(VisualElement.HeightRequestProperty, 36d);

            logoImage.SetDynamicResource(Image.SourceProperty, "AppHeaderLogoImage");

            logoImage.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);

            logoImage.SetValue(VisualElement.WidthRequestProperty, 36d);

            headerLayout.Children.Add(logoImage);

            Label nameLabel = new Label();

            nameLabel.SetDynamicResource(Label.FontFamilyProperty, "AppBlackFontFamily");

            nameLabel.SetValue(Label.FontSizeProperty, 20d);

            nameLabel.SetDynamicResource(Label.TextColorProperty, "AppHeaderTextColor");

            nameLabel.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);

            headerLayout.Children.Add(nameLabel);

            layoutGrid.Children.Add(headerLayout);

            #endregion


            #region ReasonsLabel
            NameLabel = nameLabel;
            var reasonLabel = new Label
            {
                Margin = new Thickness(7, 10, 7, 0),
                Text = "Reason",
            };

            reasonLabel.SetValue(Grid.RowProperty, 1);
            reasonLabel.SetDynamicResource(StyleProperty, "AppInputControlLabelStyle");

            layoutGrid.Children.Add(reasonLabel);
            #endregion

            #region Exception Reason ComboBox
            var reasonCodeBorder = new Syncfusion.XForms.Border.SfBorder
            {

                Margin = new Thickness(7, 5),
            };

            reasonCodeBorder.SetValue(Grid.RowProperty, 2);
            reasonCodeBorder.SetDynamicResource(StyleProperty, "AppControlBorderStyle");

            var reasonCodesComboBox = new SfComboBox
            {
                AutomationId = "ReasonCodesComboBox",
                DisplayMemberPath = "DisplayName",
                TextSize = 16d,
                VerticalOptions = LayoutOptions.Center,

                ItemTemplate = new DataTemplate(new ReasonItemTemplate().LoadDataTemplate),
            };

            reasonCodesComboBox.SetDynamicResource(BackgroundColorProperty, "AppBackgroundColor");
            reasonCodesComboBox.SetDynamicResource(SfComboBox.FontFamilyProperty, "AppMediumFontFamily");
            reasonCodesComboBox.SetDynamicResource(SfComboBox.TextColorProperty, "AppTextColor");
            reasonCodesComboBox.SelectionChanged += OnReasonCodesComboBoxSelectionChanged;
            reasonCodesComboBox.SetValue(SfComboBox.ShowBorderProperty, false);
            ReasonCodesComboBox = reasonCodesComboBox;
            reasonCodeBorder.Content = reasonCodesComboBox;
            layoutGrid.Children.Add(reasonCodeBorder);
            #endregion

            #region ActionCodesLayout
            var actionCodesLayout = new StackLayout
            {
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                Orientation = StackOrientation.Vertical,
                Spacing = 0d,
            };

            actionCodesLayout.SetValue(Grid.RowProperty, 3);

            var actionCodesLabel = new Label
            {
                Margin = new Thickness(7, 10, 7, 0),
                Text = "Action",
            };
            actionCodesLabel.SetDynamicResource(StyleProperty, "AppInputControlLabelStyle");
            actionCodesLayout.Children.Add(actionCodesLabel);
            ActionCodesLayout = actionCodesLayout;

            var actionCodeBorder = new Syncfusion.XForms.Border.SfBorder
            {
                Margin = new Thickness(7, 5),
            };

            actionCodeBorder.SetDynamicResource(StyleProperty, "AppControlBorderStyle");

            var actionCodesComboBox = new SfComboBox
            {
                AutomationId = "ActionCodesComboBox",
                DisplayMemberPath = "DisplayName",
                TextSize = 16d,
                VerticalOptions = LayoutOptions.Center,
                ShowBorder = false,

                ItemTemplate = new DataTemplate(() => 
                {
                    var actionLabel = new Label() { TextColor = Color.Black,HorizontalOptions = LayoutOptions.CenterAndExpand };
                    actionLabel.SetBinding(Label.TextProperty, new Binding("DisplayName"));

                    return actionLabel;
                })
                
            };

            actionCodesComboBox.SetDynamicResource(BackgroundColorProperty, "AppBackgroundColor");
            actionCodesComboBox.SetDynamicResource(SfComboBox.FontFamilyProperty, "AppMediumFontFamily");
            actionCodesComboBox.SetDynamicResource(SfComboBox.TextColorProperty, "AppTextColor");
            actionCodeBorder.Content = actionCodesComboBox;
            actionCodesLayout.Children.Add(actionCodeBorder);
            ActionCodesComboBox = actionCodesComboBox;
            layoutGrid.Children.Add(actionCodesLayout);
            #endregion


            #region Comments Label
            var commentsLabelLayout = new StackLayout
            {
                Margin = new Thickness(7, 10, 7, 0),
                Orientation = StackOrientation.Horizontal,
                Spacing = 0d,
            };

            commentsLabelLayout.SetValue(Grid.RowProperty, 4);

            var commentslabel = new Label
            {
                Text = "Comments"
            };

            commentslabel.SetDynamicResource(VisualElement.StyleProperty, "AppInputControlLabelStyle");

            commentsLabelLayout.Children.Add(commentslabel);

            var commentMinimumLengthLabel = new Label { Text = "* (must be greater than xx)" };

            commentMinimumLengthLabel.SetValue(VisualElement.IsVisibleProperty, new VisualElement.VisibilityConverter().ConvertFromInvariantString("False"));

            commentMinimumLengthLabel.SetDynamicResource(VisualElement.StyleProperty, "AppInputControlLabelStyle");

            commentMinimumLengthLabel.SetDynamicResource(Label.TextColorProperty, "AppErrorMessageTextColor");

            commentsLabelLayout.Children.Add(commentMinimumLengthLabel);
            CommentMinimumLengthLabel = commentMinimumLengthLabel;

            layoutGrid.Children.Add(commentsLabelLayout);

            #endregion

            #region  CommentsEditor
            var commentsEditorGrid = new Grid();

            commentsEditorGrid.SetValue(Grid.RowProperty, 5);
            commentsEditorGrid.SetValue(Grid.RowSpacingProperty, 0d);

            commentsEditorGrid.RowDefinitions.Add(new RowDefinition { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto") });

            commentsEditorGrid.RowDefinitions.Add(new RowDefinition { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*") });

            commentsEditorGrid.RowDefinitions.Add(new RowDefinition { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto") });

            var commentsEditorBorder = new Syncfusion.XForms.Border.SfBorder
            {
                BorderWidth = 1,
                HasShadow = false,
                Margin = new Thickness(5),
                Padding = new Thickness(0),
            };

            commentsEditorBorder.SetValue(Grid.RowProperty, 1);

            commentsEditorBorder.SetDynamicResource(Syncfusion.XForms.Border.SfBorder.BorderColorProperty, "AppLineColor");

            var commentsEditor = new NorrovioEditor
            {
                AutomationId = "CommentsEditor",
                MinimumHeightRequest = 800d,
            };

            commentsEditor.SetDynamicResource(StyleProperty, "AppNorrovioEditorStyle");

            commentsEditor.SetBinding(Editor.TextProperty, new Binding("Comments", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(VisitTaskExceptionReasonPage))));

            commentsEditor.TextChanged += CommentsEditorTextChanged;

            commentsEditor.VerticalOptions = LayoutOptions.Fill;

            commentsEditor.Focused += CommentsEditorFocused;

            commentsEditor.Unfocused += CommentsEditorUnFocused;

            commentsEditorBorder.Content = commentsEditor;
            commentsEditorGrid.Children.Add(commentsEditorBorder);

            var fillerBoxView = new BoxView { BackgroundColor = Color.Transparent, HeightRequest = 255 };

            fillerBoxView.SetValue(VisualElement.IsVisibleProperty, new VisualElement.VisibilityConverter().ConvertFromInvariantString("False"));

            fillerBoxView.SetValue(Grid.RowProperty, 2);
            commentsEditorGrid.Children.Add(fillerBoxView);
            FillerBoxView = fillerBoxView;
            CommentsEditor = commentsEditor;

            layoutGrid.Children.Add(commentsEditorGrid);

            var lineBox = new BoxView { HeightRequest = 1 };

            lineBox.SetValue(Grid.RowProperty, 6);

            lineBox.SetDynamicResource(BackgroundColorProperty, "AppLineColor");

            layoutGrid.Children.Add(lineBox);
            #endregion

            #region ActionButtons
            var actionButtonStackLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(10, 10, 10, 10),
                Orientation = StackOrientation.Horizontal,
                Spacing = 20d,
            };

            actionButtonStackLayout.SetValue(Grid.RowProperty, 7);

            var cancelButton = new Syncfusion.XForms.Buttons.SfButton

            { 
                VerticalOptions = LayoutOptions.Center,
                Padding = new Thickness(0),
                ShowIcon = false,
            };

            cancelButton.Clicked += CancelButtonTapped;
            cancelButton.SetDynamicResource(VisualElement.StyleProperty, "AppButtonStyle");

            cancelButton.Text = "Cancel";

            CancelButton = cancelButton;
            actionButtonStackLayout.Children.Add(cancelButton);

            var saveButton = new Syncfusion.XForms.Buttons.SfButton
            {
                VerticalOptions = LayoutOptions.Center,
                Padding = new Thickness(0),
                ShowIcon = false
            };

            saveButton.Clicked += SaveButtonTapped;
            saveButton.Text = "Save";
            SaveButton = saveButton;


            VisualStateManager.SetVisualStateGroups(saveButton, new VisualStateGroupList
            {
                new VisualStateGroup
                {
                    Name = "CommonStates",
                    States =
                    {
                        new VisualState
                        {
                            Name = "Normal",
                            Setters =
                            {
                                new Setter { Property = VisualElement.StyleProperty, Value = new Xamarin.Forms.Internals.DynamicResource("AppButtonStyle") }
                            }
                        },
                        new VisualState
                        {
                            Name = "Disabled",
                            Setters =
                            {
                                new Setter { Property = VisualElement.StyleProperty, Value = new Xamarin.Forms.Internals.DynamicResource("AppButtonDisabledStyle") }
                            }
                        }
                    }
                }
            });

            actionButtonStackLayout.Children.Add(saveButton);

            layoutGrid.Children.Add(actionButtonStackLayout);
            #endregion

            Content = layoutGrid;
        }
    }
}
