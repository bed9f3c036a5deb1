// Stand-in for Syncfusion's SfImageEditor (Syncfusion.SfImageEditor.XForms): holds the picture it was given; Save
// keeps the picture as it stands and GetStream reads the saved picture's bytes. No editing tools are offered here.
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Syncfusion.SfImageEditor.XForms
{
    /// <summary>
    /// Shows a picture for editing.
    /// </summary>
    public class SfImageEditor : View
    {
        public static readonly BindableProperty SourceProperty = BindableProperty.Create(nameof(Source), typeof(ImageSource), typeof(SfImageEditor),
            propertyChanged: (bindable, oldValue, newValue) => ((SfImageEditor)bindable).OnSourceChanged());
        public static readonly BindableProperty ToolbarSettingsProperty = BindableProperty.Create(nameof(ToolbarSettings), typeof(ToolbarSettings), typeof(SfImageEditor),
            propertyChanged: (bindable, oldValue, newValue) => { if (newValue is Element element) element.Parent = (Element)bindable; },
            defaultValueCreator: bindable => new ToolbarSettings { Parent = (Element)bindable });

        private ImageSource savedImage;

        /// <summary>
        /// Raised when a picture has been loaded from <see cref="Source"/>.
        /// </summary>
        public event EventHandler<ImageLoadedEventArgs> ImageLoaded;

        /// <summary>
        /// The picture to edit.
        /// </summary>
        public ImageSource Source
        {
            get => (ImageSource)GetValue(SourceProperty);
            set => SetValue(SourceProperty, value);
        }

        /// <summary>
        /// The editing toolbar.
        /// </summary>
        public ToolbarSettings ToolbarSettings
        {
            get => (ToolbarSettings)GetValue(ToolbarSettingsProperty);
            set => SetValue(ToolbarSettingsProperty, value);
        }

        /// <summary>
        /// Keeps the picture as it now stands for <see cref="GetStream"/>; <paramref name="format"/> and
        /// <paramref name="size"/> (empty: as it is) are not applied here.
        /// </summary>
        public void Save(string format, Size size)
        {
            savedImage = Source;
        }

        /// <summary>
        /// The bytes of the picture kept by <see cref="Save"/>; null when nothing was saved or the picture is not held
        /// as a stream or a file.
        /// </summary>
        public async Task<Stream> GetStream()
        {
            switch (savedImage)
            {
                case StreamImageSource streamImage:
                    return await streamImage.Stream(CancellationToken.None);
                case FileImageSource fileImage:
                    return File.OpenRead(fileImage.File);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Shows or hides the toolbar items named in <paramref name="names"/>; this stand-in draws no toolbar, so
        /// there is nothing to show or hide.
        /// </summary>
        public void SetToolbarItemVisibility(string names, bool visible)
        {
        }

        private void OnSourceChanged()
        {
            if (Source != null)
            {
                ImageLoaded?.Invoke(this, new ImageLoadedEventArgs());
            }
        }
    }
}
