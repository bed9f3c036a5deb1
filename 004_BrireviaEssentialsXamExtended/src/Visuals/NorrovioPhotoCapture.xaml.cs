/*
 * Photo-capture control: tapping its grid opens a photo dialog, and its two-way ImageSource
 * property sets an inner image and hides a label once a picture is shown.
 */
using Brirevia.Essentials.Rigging;
using Brirevia.Essentials.Xam.Rigging;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brirevia.Essentials.Xam.Extended.Visuals
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NorrovioPhotoCapture : NorrovioControl
    {
        /// <summary>
        /// Two-way binding lets a photo picked in the dialog flow back to the bound source.
        /// </summary>
        public static readonly BindableProperty ImageSourceProperty = BindableProperty.Create(
            nameof(ImageSource),
            typeof(ImageSource),
            typeof(NorrovioPhotoCapture),
            coerceValue: OnImageSourceCoerceValue,
            defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: OnImageSourcePropertyChanged);

        public NorrovioPhotoCapture()
        {
            InitializeComponent();
        }

        public ImageSource ImageSource
        {
            get => (ImageSource)GetValue(ImageSourceProperty);
            set => SetValue(ImageSourceProperty, value);
        }

        /// <summary>
        /// While the inherited IsParentForging flag is set, any incoming value is dropped and the
        /// current one is kept, so the property stays unchanged.
        /// </summary>
        private static object OnImageSourceCoerceValue(BindableObject bindable, object value)
        {
            if (bindable is NorrovioPhotoCapture control && control.IsParentForging)
            {
                return control.ImageSource;
            }
            return value;
        }

        private static void OnImageSourcePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is NorrovioPhotoCapture control)
            {
                if (newValue is ImageSource source)
                {
                    control.TheImage.Source = source;
                }
                else
                {
                    control.TheImage.Source = null;
                }

                // The label is visible only when no image is shown, for example after ImageSource
                // is set to null.
                control.TheImageLabel.IsVisible = control.TheImage.Source == null;
            }
        }

        private async void OnGridTapped(object sender, System.EventArgs e)
        {
            // The current image is converted to a base64 string and back before going to the
            // dialog, and null is passed when none is set.
            var response = await NorrovioPhotoDialogBox.ShowAsync(this.ImageSource != null ? XamarinUtils.ConvertToImageSource(XamarinUtils.ToBase64String(this.ImageSource)) : null, true);
            // An unsuccessful response leaves the current image as it is.
            if (response.WasSuccessful())
            {
                this.ImageSource = response.Value;
            }
        }

    }
}
