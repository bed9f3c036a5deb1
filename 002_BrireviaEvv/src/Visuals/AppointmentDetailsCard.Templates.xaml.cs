/*
 * Builds two shared cell templates for a grouped list of extra appointment details. The header
 * template shows each group's GroupName on a themed background. The item template stacks a Type
 * label over a Value label with a separator line beneath. Colors and styles come from dynamic
 * resources, so they follow resource changes at runtime, while the text binds to each cell's
 * binding context.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brirevia.Evv.Visuals
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppointmentDetailsCard : ContentView
    {
        /// <summary>
        /// The static template is shared by every card, but its factory lambda runs once per
        /// created cell, so no views are shared between cells.
        /// </summary>
        private static readonly DataTemplate AdditionalDetailsGroupHeaderTemplate = new DataTemplate(() =>
        {
            StackLayout stackLayout = new StackLayout
            {
                Padding = new Thickness(5.0)
            };
            stackLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "AppSettingsGroupBackgroundColor");

            Label groupNameLabel = new Label();
            groupNameLabel.SetDynamicResource(VisualElement.StyleProperty, "AppointmentCardAdditionalDetailsSectionTitleStyle");
            groupNameLabel.SetBinding(Label.TextProperty, "GroupName");
            stackLayout.Children.Add(groupNameLabel);

            return stackLayout;
        });

        private static readonly DataTemplate AdditionalDetailsItemTemplate = new DataTemplate(() =>
        {
            StackLayout stackLayout = new StackLayout
            {
                Padding = new Thickness(0.0),
                Spacing = 0.0
            };

            Label typeLabel = new Label();
            typeLabel.SetDynamicResource(VisualElement.StyleProperty, "AppointmentCardMainDetailStyle");
            typeLabel.SetBinding(Label.TextProperty, "Type");
            stackLayout.Children.Add(typeLabel);

            Label valueLabel = new Label();
            valueLabel.SetDynamicResource(VisualElement.StyleProperty, "AppointmentCardSecondaryDetailStyle");
            valueLabel.SetBinding(Label.TextProperty, "Value");
            stackLayout.Children.Add(valueLabel);

            // A 1-unit-high BoxView set to Fill draws a full-width separator, colored by its
            // background.
            BoxView line = new BoxView
            {
                HeightRequest = 1.0,
                HorizontalOptions = LayoutOptions.Fill
            };
            line.SetDynamicResource(VisualElement.BackgroundColorProperty, "AppLineColor");
            stackLayout.Children.Add(line);

            return stackLayout;
        });
    }
}
