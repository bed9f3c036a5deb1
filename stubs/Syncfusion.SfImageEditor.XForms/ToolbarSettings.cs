// Stand-in for Syncfusion's image editor ToolbarSettings (Syncfusion.SfImageEditor.XForms). It is an element under its
// editor, so bindings that look for an ancestor find one.
using Xamarin.Forms;

namespace Syncfusion.SfImageEditor.XForms
{
    /// <summary>
    /// The look of an image editor's toolbar.
    /// </summary>
    public class ToolbarSettings : Element
    {
        public static readonly BindableProperty IsVisibleProperty = BindableProperty.Create(nameof(IsVisible), typeof(bool), typeof(ToolbarSettings), true);

        /// <summary>
        /// Whether the toolbar is shown.
        /// </summary>
        public bool IsVisible
        {
            get => (bool)GetValue(IsVisibleProperty);
            set => SetValue(IsVisibleProperty, value);
        }
    }
}
