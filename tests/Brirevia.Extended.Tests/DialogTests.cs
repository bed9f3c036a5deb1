/*
 * Drives the Norrovio dialogs on a started phone. Each test opens a dialog inside phone.Do, reads
 * the rendered screen text from phone.Show and taps a button by its text or name. It then awaits
 * the IResponse task the dialog returned. Answers are awaited with a five-second WaitAsync, so a
 * dialog that never completes fails the test instead of hanging it.
 */
using Brirevia.Essentials.Enumerations;
using Brirevia.Essentials.Interfaces;
using Brirevia.Essentials.Rigging;
using Brirevia.Essentials.Xam.Extended.Visuals;
using Xamarin.Forms;

namespace Brirevia.Extended.Tests;

public class DialogTests
{
    [Fact]
    public async Task MessageBoxShowsTheMessageAndReturnsOkWhenTapped()
    {
        using var phone = Phones.Start(new ContentPage());
        Task<IResponse> answer = null;

        // The task is captured here and must stay pending until Ok is tapped, which the
        // IsCompleted check below confirms.
        phone.Do(() => answer = NorrovioMessageBox.ShowAsync("Notification", "Application has timed out."));

        var screen = phone.Show();
        Assert.Contains("TitleLabel: \"Notification\"", screen);
        Assert.Contains("MessageLabel: \"Application has timed out.\"", screen);
        // A message box given only a title and message shows no cancel button.
        Assert.DoesNotContain("CancelButton", screen);
        Assert.False(answer.IsCompleted);
        phone.Tap("Ok");
        Assert.True((await answer.WaitAsync(TimeSpan.FromSeconds(5))).WasSuccessful());
        Assert.DoesNotContain("Notification", phone.Show());
        Assert.Empty(phone.Crashes);
    }

    /// <summary>
    /// Yes maps to Successful and No to Cancelled, so the response status tells which button closed
    /// the dialog.
    /// </summary>
    [Theory]
    [InlineData("Yes", ExecutionStatus.Successful)]
    [InlineData("No", ExecutionStatus.Cancelled)]
    public async Task DialogBoxReturnsTheButtonTheUserPressed(string button, ExecutionStatus status)
    {
        using var phone = Phones.Start(new ContentPage());
        Task<IResponse> answer = null;

        phone.Do(() => answer = NorrovioDialogBox.ShowAsync("Confirm Logout?", "Are you certain you want to log out?", "Yes", "No", "Font Awesome 5 Free-Solid-900", "\uF059", Color.Red));

        Assert.Contains("IconLabel: \"\uF059\"", phone.Show());
        phone.Tap(button);
        Assert.Equal(status, (await answer.WaitAsync(TimeSpan.FromSeconds(5))).Status);
        Assert.Empty(phone.Crashes);
    }

    [Fact]
    public async Task DetailsMessageBoxExpandsItsCollapsedDetails()
    {
        using var phone = Phones.Start(new ContentPage());
        Task<IResponse> answer = null;

        // The details text is passed in, but it must not be on screen until Details is tapped,
        // after which it shows under DetailsLabel.
        phone.Do(() => answer = NorrovioDetailsMessageBox.ShowAsync("Warning", "No appointments returned.", "Scope: Brirevia:DEMO", "Ok", null, null, null, true, true, true));

        Assert.DoesNotContain("Scope: Brirevia:DEMO", phone.Show());
        phone.Tap("Details");
        Assert.Contains("DetailsLabel: \"Scope: Brirevia:DEMO\"", phone.Show());
        // Here the button is tapped by its name, OkButton, rather than its text.
        phone.Tap("OkButton");
        Assert.True((await answer.WaitAsync(TimeSpan.FromSeconds(5))).WasSuccessful());
        Assert.Empty(phone.Crashes);
    }
}
