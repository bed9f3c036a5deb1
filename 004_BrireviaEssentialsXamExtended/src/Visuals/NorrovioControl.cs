using Xamarin.Forms;

namespace Brirevia.Essentials.Xam.Extended.Visuals
{
    /// <summary>
    /// Base of the NORROVIO form controls: shows the view set as <see cref="NorrovioControlView"/>.
    /// </summary>
    public class NorrovioControl : ContentView
    {
        /// <summary>
        /// Bindable property holding the view the control shows.
        /// </summary>
        public static readonly BindableProperty NorrovioControlViewProperty = BindableProperty.Create(nameof(NorrovioControlView),
            typeof(View), typeof(NorrovioControl), null, BindingMode.OneWay, null,
            (bindable, oldValue, newValue) => ((NorrovioControl) bindable).Content = (View) newValue);

        /// <summary>
        /// The view the control shows; it becomes the control's content.
        /// </summary>
        public View NorrovioControlView
        {
            get => (View) GetValue(NorrovioControlViewProperty);
            set => SetValue(NorrovioControlViewProperty, value);
        }

        /// <summary>
        /// True while the <see cref="NorrovioForm"/> that holds this control is forging.
        /// </summary>
        public bool IsParentForging
        {
            get
            {
                for (var element = Parent; element != null; element = element.Parent)
                    if (element is NorrovioForm norrovioForm)
                        return norrovioForm.IsForging;
                return false;
            }
        }
    }
}
