/*
 * Builds, in code, the visual tree for a visit summary confirmation: a header, scheduled and
 * actual start and end times, the actual duration, and two buttons. Local helper functions give
 * repeated labels, section bars and buttons the same look, and they pull fonts, colors and sizes
 * from dynamic resources. Value labels are bound by property name, so their text comes from
 * whatever BindingContext the returned tree inherits. Three elements are registered in a fresh
 * name scope, and the buttons are wired to the class's CancelButtonTapped and OkButtonTapped
 * handlers.
 */
using Syncfusion.XForms.Buttons;

using Xamarin.Forms;

namespace Brirevia.Evv.Visuals
{
    public partial class VisitValidationConfirmation
    {
        /// <summary>
        /// Each call builds a brand-new tree and name scope, and nothing is cached, so two calls
        /// never share controls.
        /// </summary>
        private object LoadDataTemplate()
        {
            // Dynamic resources, unlike static values, let a runtime theme change restyle these
            // labels without rebuilding the tree.
            Label CreateSectionLabel(string text)
            {
                var label = new Label
                {
                    Margin = new Thickness(0, 5),
                    FontSize = 20d,
                    HorizontalTextAlignment = TextAlignment.Center,
                    Text = text
                };
                label.SetDynamicResource(Label.FontFamilyProperty, "AppBoldFontFamily");
                label.SetDynamicResource(Label.TextColorProperty, "AppTextColor");
                return label;
            }

            // The Grid stretches to full width, so the line-colored background spans the popup
            // while the label inside stays centered.
            Grid CreateSectionGrid(string text)
            {
                var grid = new Grid
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                grid.SetDynamicResource(VisualElement.BackgroundColorProperty, "AppLineColor");
                grid.Children.Add(CreateSectionLabel(text));
                return grid;
            }

            Label CreateCaptionLabel(string text)
            {
                var label = new Label
                {
                    FontSize = 18d,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    HorizontalTextAlignment = TextAlignment.Center,
                    Text = text
                };
                label.SetDynamicResource(Label.FontFamilyProperty, "AppBlackItalicFontFamily");
                label.SetDynamicResource(Label.TextColorProperty, "AppTextColor");
                return label;
            }

            // No static text is set here; the text comes from a binding on the inherited
            // BindingContext, so a path that matches no property leaves the label blank instead of
            // throwing.
            Label CreateValueLabel(string path)
            {
                var label = new Label
                {
                    FontSize = 18d,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                label.SetDynamicResource(Label.FontFamilyProperty, "AppBoldFontFamily");
                label.SetBinding(Label.TextProperty, new Binding(path));
                label.SetDynamicResource(Label.TextColorProperty, "AppTextColor");
                return label;
            }

            // Width is fixed at 110, and padding is cleared through the bindable property so that
            // width isn't reduced. Height and style come from resources.
            SfButton CreateButton(string styleId, string text)
            {
                var button = new SfButton
                {
                    StyleId = styleId,
                    ShowIcon = false,
                    Text = text,
                    VerticalOptions = LayoutOptions.Center,
                    WidthRequest = 110d
                };
                button.SetValue(SfButton.PaddingProperty, new Thickness(0));
                button.SetDynamicResource(VisualElement.HeightRequestProperty, "AppButtonHeightRequest");
                button.SetDynamicResource(VisualElement.StyleProperty, "AppButtonStyle");
                return button;
            }

            var rootLayout = new StackLayout
            {
                Padding = new Thickness(0),
                WidthRequest = 340d
            };
            // Attaching the scope to the root lets a name lookup on this tree find the registered
            // names. Registering the same name twice in one scope throws, and a fresh scope per
            // call prevents this across calls.
            Xamarin.Forms.Internals.INameScope nameScope = new Xamarin.Forms.Internals.NameScope();
            Xamarin.Forms.Internals.NameScope.SetNameScope(rootLayout, nameScope);

            var headerLayout = new StackLayout();
            headerLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "AppHeaderBackgroundColor");
            var contentLabel = new Label
            {
                StyleId = "ContentLabel",
                Margin = new Thickness(0, 10),
                FontSize = Device.GetNamedSize(NamedSize.Subtitle, typeof(Label)),
                HorizontalOptions = LayoutOptions.Center,
                Text = "Visit Summary"
            };
            contentLabel.SetDynamicResource(Label.FontFamilyProperty, "AppBoldFontFamily");
            contentLabel.SetDynamicResource(Label.TextColorProperty, "AppHeaderTextColor");
            nameScope.RegisterName("ContentLabel", contentLabel);
            headerLayout.Children.Add(contentLabel);
            rootLayout.Children.Add(headerLayout);

            var summaryLabel = new Label
            {
                Margin = new Thickness(0, 5),
                FontSize = 18d,
                HorizontalOptions = LayoutOptions.Center,
                Text = "Here is a summary view of your visit."
            };
            summaryLabel.SetDynamicResource(Label.FontFamilyProperty, "AppRegularFontFamily");
            summaryLabel.SetDynamicResource(Label.TextColorProperty, "AppTextColor");
            rootLayout.Children.Add(summaryLabel);

            // The order of Children.Add calls sets the top-to-bottom order, so each section bar
            // must come before its caption and value rows.
            rootLayout.Children.Add(CreateSectionGrid("Visit Start Date/Time"));
            rootLayout.Children.Add(CreateCaptionLabel("Scheduled"));
            rootLayout.Children.Add(CreateValueLabel("ScheduledStart"));
            rootLayout.Children.Add(CreateCaptionLabel("Actual"));
            rootLayout.Children.Add(CreateValueLabel("ActualStart"));

            rootLayout.Children.Add(CreateSectionGrid("Visit End Date/Time"));
            rootLayout.Children.Add(CreateCaptionLabel("Scheduled"));
            rootLayout.Children.Add(CreateValueLabel("ScheduledEnd"));
            rootLayout.Children.Add(CreateCaptionLabel("Actual"));
            rootLayout.Children.Add(CreateValueLabel("ActualEnd"));

            // Duration shows only the actual value, with no Scheduled or Actual caption.
            rootLayout.Children.Add(CreateSectionGrid("Visit Duration"));
            rootLayout.Children.Add(CreateValueLabel("ActualDuration"));

            // A 1-unit-high BoxView in the line color divides the details from the buttons.
            var separator = new BoxView
            {
                HeightRequest = 1d
            };
            separator.SetDynamicResource(VisualElement.BackgroundColorProperty, "AppLineColor");
            rootLayout.Children.Add(separator);

            var buttonsLayout = new StackLayout
            {
                Margin = new Thickness(10),
                HorizontalOptions = LayoutOptions.Center,
                Orientation = StackOrientation.Horizontal,
                Spacing = 20d
            };

            // The "Edit Visit" button is the one named CancelButton, and its Clicked event goes to
            // CancelButtonTapped.
            var cancelButton = CreateButton("CancelButton", "Edit Visit");
            cancelButton.Clicked += CancelButtonTapped;
            nameScope.RegisterName("CancelButton", cancelButton);
            buttonsLayout.Children.Add(cancelButton);

            var okButton = CreateButton("OkButton", "Confirm");
            okButton.Clicked += OkButtonTapped;
            nameScope.RegisterName("OkButton", okButton);
            buttonsLayout.Children.Add(okButton);

            rootLayout.Children.Add(buttonsLayout);
            // The tree is returned as an object. Its bindings resolve only once a BindingContext
            // reaches it from wherever it is placed.
            return rootLayout;
        }
    }
}
