using System;
using System.Threading.Tasks;
using Brirevia.Essentials.Enumerations;
using Brirevia.Essentials.Interfaces;
using Brirevia.Essentials.Rigging;
using Syncfusion.XForms.Buttons;
using Syncfusion.XForms.PopupLayout;
using Syncfusion.XForms.SignaturePad;
using Xamarin.Forms.Xaml;

namespace Brirevia.Essentials.Xam.Extended.Visuals
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class NorrovioSignatureDialogBox : SfPopupLayout
  {
    private TaskCompletionSource<IResponse<Xamarin.Forms.ImageSource>> taskCompletionSource;
    /// <summary>
    /// Constructs an instance.
    /// </summary>
    public NorrovioSignatureDialogBox()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Shows the dialog to the client.
    /// </summary>
    /// <returns></returns>
    public static async Task<IResponse<Xamarin.Forms.ImageSource>> ShowAsync()
    {
      NorrovioSignatureDialogBox instance = new NorrovioSignatureDialogBox();
      // Show runs before GetPromise creates the completion source, and nothing yields between
      // them, so no button handler can run before the source exists.
      instance.Show(true);
      return await instance.GetPromise();
    }

    /// <summary>
    /// Cancels the signature process.
    /// </summary>
    /// <param name="sender">The event source.</param>
    /// <param name="e">The event parameters.</param>
    private void CancelButtonTapped(object sender, EventArgs e)
    {
      // IsOpen is checked and cleared first so that a repeat tap does nothing and the result is
      // set only once; a second SetResult would throw.
      if (IsOpen)
      {
        IsOpen = false;
        taskCompletionSource.SetResult(new Response<Xamarin.Forms.ImageSource>(ExecutionStatus.Cancelled, null, "User tapped No."));
      }
    }

    /// <summary>
    /// Gets th promise for the client to wait on.
    /// </summary>
    /// <returns></returns>
    private Task<IResponse<Xamarin.Forms.ImageSource>> GetPromise()
    {
      taskCompletionSource = new TaskCompletionSource<IResponse<Xamarin.Forms.ImageSource>>();
      return taskCompletionSource.Task;
    }

    /// <summary>
    /// Gets an image from what was signed.
    /// </summary>
    /// <param name="sender">The event source.</param>
    /// <param name="e">The event parameters.</param>
    private void OkButtonTapped(object sender, EventArgs e)
    {
      if (IsOpen)
      {
        IsOpen = false;
        if (sender is SfButton sfButton && sfButton.CommandParameter is SfSignaturePad signaturePad)
        {
          // Save fills ImageSource from the strokes, so it must come before ImageSource is read.
          signaturePad.Save();
          taskCompletionSource.SetResult(new Response<Xamarin.Forms.ImageSource>(ExecutionStatus.Successful, signaturePad.ImageSource));
        }
        else
        {
          // Without a pad parameter the result is still Successful, but with a null image.
          taskCompletionSource.SetResult(new Response<Xamarin.Forms.ImageSource>(ExecutionStatus.Successful, null));
        }
      }
    }

    /// <summary>
    /// Handles the clear (X) button tap.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnClearButtonTapped(object sender, EventArgs e)
    {
      if (IsEnabled)
      {
        // The popup stays disabled while clearing so that taps are ignored; finally re-enables it
        // even if Clear throws.
        IsEnabled = false;
        try
        {
          if (sender is SfButton sfButton && sfButton.CommandParameter is SfSignaturePad signaturePad)
          {
            signaturePad.Clear();
          }
        }
        finally
        {
          IsEnabled = true;
        }
      }
    }
  }
}
