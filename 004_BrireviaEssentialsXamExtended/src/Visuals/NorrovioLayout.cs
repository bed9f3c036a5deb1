using Xamarin.Forms;
using Brirevia.Essentials.Xam.Extended.Rigging;

namespace Brirevia.Essentials.Xam.Extended.Visuals
{
    /// <summary>
    /// Stack layout that pushes its own layout configuration onto every direct NorrovioSection child
    /// each time children are arranged, so sections always lay out with the container's current
    /// setting.
    /// </summary>
    public class NorrovioLayout : StackLayout
    {
        public NorrovioLayoutConfiguration LayoutConfiguration
        {
            get { return (NorrovioLayoutConfiguration)GetValue(LayoutConfigurationProperty); }
            set { SetValue(LayoutConfigurationProperty, value); }
        }

        /// <summary>
        /// Bindable layout configuration property
        /// </summary>
        public static readonly BindableProperty LayoutConfigurationProperty =
            BindableProperty.Create("LayoutConfiguration", typeof(NorrovioLayoutConfiguration), typeof(NorrovioLayout), new NorrovioLayoutConfiguration(), Xamarin.Forms.BindingMode.TwoWay, null, (bindable, oldvalue, newvalue) =>
            {
                ((NorrovioLayout)bindable).InvalidateLayout();
            });

        protected override void LayoutChildren(double x, double y, double width, double height)
        {
            foreach (var child in Children)
            {
                var norrovioSection = child as NorrovioSection;
                if (norrovioSection != null)
                {
                    // Runs before the base arrangement so each section measures with the current
                    // configuration; nested sections deeper than direct children are not reached.
                    norrovioSection.LayoutConfiguration = this.LayoutConfiguration;
                }
            }
            base.LayoutChildren(x, y, width, height);
        }
    }
}
