/*
 * Shows a two-way bindable image source in TheImage, showing TheImageLabel in its place whenever
 * there is no image. Tapping opens the image in a photo dialog, but only when a non-empty source
 * is set.
 */
using System;
using Brirevia.Essentials.Xam.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brirevia.Essentials.Xam.Extended.Visuals
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NorrovioImage : NorrovioControl
    {
        public static readonly BindableProperty ImageSourceProperty = BindableProperty.Create(
            nameof(ImageSource), typeof(ImageSource), typeof(NorrovioImage), null, BindingMode.TwoWay,
            null, OnImageSourcePropertyChanged);

        public NorrovioImage()
        {
            InitializeComponent();
        }

        public ImageSource ImageSource
        {
            get => (ImageSource) GetValue(ImageSourceProperty);
            set => SetValue(ImageSourceProperty, value);
        }

        private static void OnImageSourcePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is NorrovioImage norrovioImage)
            {
                // A null or non-ImageSource value clears the image rather than keeping the old
                // one.
                if (newValue is ImageSource imageSource)
                    norrovioImage.TheImage.Source = imageSource;
                else
                    norrovioImage.TheImage.Source = null;
                norrovioImage.TheImageLabel.IsVisible = norrovioImage.TheImage.Source == null;
            }
        }

        private async void OnGridTapped(object sender, EventArgs e)
        {
            // A null source makes the lifted negation null, which falls back to false, so no
            // dialog opens; an empty source also opens nothing.
            if (!ImageSource?.IsEmpty ?? false)
                await NorrovioPhotoDialogBox.ShowAsync(ImageSource, false);
        }
    }
}
