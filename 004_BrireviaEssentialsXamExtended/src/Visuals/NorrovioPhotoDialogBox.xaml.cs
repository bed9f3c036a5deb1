/*
 * Shows a popup that displays a photo, lets the user take a new one with the device camera, and
 * hands the result back as an awaitable response. ShowAsync builds the dialog, shows it, then
 * awaits a task completion source created by GetPromise. The OK and cancel handlers complete that
 * task, and IsOpen keeps them from completing it twice. When the dialog opens with no image, the
 * camera handler runs on its own. A captured photo is read into base64, turned back into an
 * ImageSource, and its temporary file is deleted.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Brirevia.Essentials.Enumerations;
using Brirevia.Essentials.Interfaces;
using Brirevia.Essentials.Rigging;
using Brirevia.Essentials.Xam.Rigging;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Syncfusion.SfImageEditor.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brirevia.Essentials.Xam.Extended.Visuals
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NorrovioPhotoDialogBox
    {
        /// <summary>
        /// Two-way binding lets the bound view and the camera handler both write the shown photo
        /// through this one property.
        /// </summary>
        public static readonly BindableProperty ImageSourceProperty = BindableProperty.Create("ImageSource", typeof(ImageSource), typeof(NorrovioPhotoDialogBox), null, BindingMode.TwoWay);
        public static readonly BindableProperty IsEditableProperty = BindableProperty.Create("IsEditable", typeof(bool), typeof(NorrovioPhotoDialogBox), null, BindingMode.TwoWay);

        /// <summary>
        /// Stays null until GetPromise runs, which is why every completion goes through the
        /// null-conditional call.
        /// </summary>
        private TaskCompletionSource<IResponse<ImageSource>> taskCompletionSource;

        public NorrovioPhotoDialogBox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// With the defaults the dialog has no image, so opening it goes straight to the camera
        /// through PhotoDialogBox_OnOpened.
        /// </summary>
        public NorrovioPhotoDialogBox(ImageSource imageSource = null, bool isEditable = false)
            : this()
        {
            ImageSource = imageSource;
            IsEditable = isEditable;
        }

        public ImageSource ImageSource
        {
            get => (ImageSource) GetValue(ImageSourceProperty);
            set => SetValue(ImageSourceProperty, value);
        }

        public bool IsEditable
        {
            get => (bool) GetValue(IsEditableProperty);
            set => SetValue(IsEditableProperty, value);
        }

        public static async Task<IResponse<ImageSource>> ShowAsync(ImageSource imageSource = null, bool isEditable = false)
        {
            var dialogBox = new NorrovioPhotoDialogBox(imageSource, isEditable);
            dialogBox.Show(true);
            // ConfigureAwait(true) resumes on the caller's context, so the caller can update UI
            // with the response right away.
            return await dialogBox.GetPromise().ConfigureAwait(true);
        }

        private void CancelButtonTapped(object sender, EventArgs e)
        {
            // A repeated tap, or a cancel after OK, returns here instead of calling SetResult on
            // an already completed source, which would throw.
            if (!IsOpen) return;
            IsOpen = false;
            taskCompletionSource?.SetResult(new Response<ImageSource>(ExecutionStatus.OperationCanceled, null, "User tapped No.", null));
        }

        private Task<IResponse<ImageSource>> GetPromise()
        {
            // Each call replaces the source, so only the task from the latest call gets completed.
            taskCompletionSource = new TaskCompletionSource<IResponse<ImageSource>>();
            return taskCompletionSource.Task;
        }

        private async void OkButtonTapped(object sender, EventArgs e)
        {
            if (!IsOpen) return;
            // IsOpen is cleared before the awaits below, so a second OK tap while the image is
            // being saved is ignored.
            IsOpen = false;
            // The editor path runs only when the button carries an SfImageEditor as its
            // CommandParameter; otherwise the caller gets Ok with a null image.
            if (sender is Syncfusion.XForms.Buttons.SfButton button && button.CommandParameter is SfImageEditor imageEditor)
            {
                // The editor saves its current edits first, so the stream read next holds the
                // edited image.
                imageEditor.Save(null, new Size());
                string base64String = null;
                using (Stream stream = await imageEditor.GetStream())
                {
                    // A missing or empty stream leaves base64String null, and that null is what
                    // gets converted into the response image.
                    if (stream != null && stream.Length > 0)
                    {
                        base64String = XamarinUtils.ToBase64String(stream);
                    }
                }

                taskCompletionSource?.SetResult(new Response<ImageSource>(ExecutionStatus.Ok, XamarinUtils.ConvertToImageSource(base64String), null, null));
                return;
            }

            taskCompletionSource?.SetResult(new Response<ImageSource>(ExecutionStatus.Ok, null, null, null));
        }

        private async void OnCameraButtonTapped(object sender, EventArgs e)
        {
            // IsEnabled works as a reentrancy guard while the camera is open, and the finally
            // block restores it even if capture throws.
            if (!IsEnabled) return;
            IsEnabled = false;
            try
            {
                await CrossMedia.Current.Initialize();
                // Without a camera or photo support nothing happens and the dialog stays as it is.
                if (CrossMedia.Current.IsCameraAvailable && CrossMedia.Current.IsTakePhotoSupported)
                {
                    var file = await CrossMedia.Current.TakePhotoAsync(
                        new StoreCameraMediaOptions
                        {
                            Directory = "Temp",
                            ModalPresentationStyle = MediaPickerModalPresentationStyle.OverFullScreen,
                            Name = "temp.jpg",
                            PhotoSize = PhotoSize.Large,
                            CompressionQuality = 90
                        }
                    ).ConfigureAwait(true);

                    if (file != null)
                    {
                        using (Stream stream = file.GetStream())
                        {
                            string base64String = XamarinUtils.ToBase64String(stream);
                            if (!string.IsNullOrWhiteSpace(base64String))
                            {
                                ImageSource = XamarinUtils.ConvertToImageSource(base64String);
                            }
                        }
                        // The photo has already been copied into base64, so the temporary file can
                        // go.
                        File.Delete(file.Path);
                        file.Dispose();
                    }
                    // If no picture is selected, and there was no picture to begin with...
                    else if (ImageSource == null || ImageSource.IsEmpty)
                    {
                        // With nothing to show, the dialog closes and the caller's task completes
                        // as OperationCanceled.
                        CancelButtonTapped(this, null);
                    }
                }
            }
            finally
            {
                IsEnabled = true;
            }
        }

        private void OnTheImageEditorImageLoaded(object sender, ImageLoadedEventArgs args)
        {
            // Hides the editor's own save tool, so saving happens only through OK.
            if (sender is SfImageEditor imageEditor)
            {
                // Disallow save.
                imageEditor.SetToolbarItemVisibility("save", false);
            }
        }

        private void PhotoDialogBox_OnOpened(object sender, EventArgs e)
        {
            // Launch camera on open...
            if (ImageSource == null || ImageSource.IsEmpty)
            {
                // The handler is async void, so the camera starts without this method waiting for
                // it.
                OnCameraButtonTapped(this, null);
            }
        }
    }
}
