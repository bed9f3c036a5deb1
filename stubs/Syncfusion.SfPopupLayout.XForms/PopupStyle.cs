// Stand-in for Syncfusion's PopupStyle (Syncfusion.SfPopupLayout.XForms): the look of a popup.
using Xamarin.Forms;

namespace Syncfusion.XForms.PopupLayout
{
    /// <summary>
    /// The border, corners and overlay of a popup.
    /// </summary>
    public class PopupStyle : Element
    {
        public static readonly BindableProperty BorderThicknessProperty = BindableProperty.Create(nameof(BorderThickness), typeof(double), typeof(PopupStyle), 1d);
        public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(nameof(CornerRadius), typeof(double), typeof(PopupStyle), 0d);
        public static readonly BindableProperty OverlayOpacityProperty = BindableProperty.Create(nameof(OverlayOpacity), typeof(double), typeof(PopupStyle), 0.5d);
        public static readonly BindableProperty OverlayColorProperty = BindableProperty.Create(nameof(OverlayColor), typeof(Color), typeof(PopupStyle), Color.Black);

        /// <summary>
        /// The border width.
        /// </summary>
        public double BorderThickness
        {
            get => (double)GetValue(BorderThicknessProperty);
            set => SetValue(BorderThicknessProperty, value);
        }

        /// <summary>
        /// The corner rounding.
        /// </summary>
        public double CornerRadius
        {
            get => (double)GetValue(CornerRadiusProperty);
            set => SetValue(CornerRadiusProperty, value);
        }

        /// <summary>
        /// How opaque the overlay behind the popup is.
        /// </summary>
        public double OverlayOpacity
        {
            get => (double)GetValue(OverlayOpacityProperty);
            set => SetValue(OverlayOpacityProperty, value);
        }

        /// <summary>
        /// The colour of the overlay behind the popup.
        /// </summary>
        public Color OverlayColor
        {
            get => (Color)GetValue(OverlayColorProperty);
            set => SetValue(OverlayColorProperty, value);
        }
    }
}
