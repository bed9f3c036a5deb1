/*
 * Builds an appointment card's additional-details section from its binding context. When the
 * context becomes a MobileAppointmentBindable, the title and details stack are shown only if
 * groups exist, and the stack is rebuilt with a header view per non-empty group followed by one
 * item view per type-value pair. The templates must be in Resources before the rebuild, because it
 * looks them up by key.
 */
using Brirevia.Evv.Bindables;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;

namespace Brirevia.Evv.Visuals
{
    public partial class AppointmentDetailsCard : ContentView
    {
        public AppointmentDetailsCard()
        {
            this.InitializeComponent();

            // The shared templates are the resources OnBindingContextChanged builds the additional details from.
            this.Resources["AdditionalDetailsGroupHeaderDataTemplate"] = AdditionalDetailsGroupHeaderTemplate;
            this.Resources["AdditionalDetailsItemDataTemplate"] = AdditionalDetailsItemTemplate;
        }


        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // Any other context type, including null, leaves the current visibility and children
            // as they were.
            if (this.BindingContext is MobileAppointmentBindable appointment)
            {
                // Visibility
                this.AdditionalDetailsTitleStackLayout.IsVisible = appointment.AdditionalDetails?.Count > 0;
                this.AdditionalDetailsStackLayout.IsVisible = appointment.AdditionalDetails?.Count > 0;

                // Layout content
                if (this.AdditionalDetailsStackLayout.IsVisible)
                {
                    // Clearing first stops a second binding from appending a duplicate set of
                    // views.
                    this.AdditionalDetailsStackLayout.Children.Clear();

                    foreach (var group in appointment.AdditionalDetails)
                    {
                        // A group whose TypeValuePairs is null or empty gets no header and no
                        // items.
                        if (group.TypeValuePairs?.Count > 0)
                        {
                            // Group header
                            if (this.Resources["AdditionalDetailsGroupHeaderDataTemplate"] is DataTemplate groupHeaderDataTemplate)
                            {
                                // A missing key, a non-DataTemplate resource or content that is
                                // not a View drops only that view.
                                if (groupHeaderDataTemplate.CreateContent() is View groupHeaderView)
                                {
                                    groupHeaderView.BindingContext = group;
                                    this.AdditionalDetailsStackLayout.Children.Add(groupHeaderView);
                                }
                            }

                            // Group items
                            foreach (var item in group.TypeValuePairs)
                            {
                                if (this.Resources["AdditionalDetailsItemDataTemplate"] is DataTemplate groupItemDataTemplate)
                                {
                                    if (groupItemDataTemplate.CreateContent() is View groupItemView)
                                    {
                                        groupItemView.BindingContext = item;
                                        this.AdditionalDetailsStackLayout.Children.Add(groupItemView);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
