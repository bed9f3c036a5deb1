/*
 * Lets the user edit the comments of one visit task. The constructor copies the task's comments
 * into the page's Comments property and records when the page was built. Each editor text change
 * writes the text back to the task. A filler view shows while the editor has focus and hides on
 * unfocus or completion. Tapping back sends a page-view message with the elapsed seconds, then
 * pops the page.
 */
using System;
using System.Threading.Tasks;
using Brirevia.Essentials.Xam.Events;
using Brirevia.Evv.Bindables;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brirevia.Evv.Pages;

/// <summary>
///     VisitTaskCommentsPage XAML.
/// </summary>
[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class VisitTaskCommentsPage
{
    /// <summary>
    ///     Property comments
    /// </summary>
    public static readonly BindableProperty CommentsProperty = BindableProperty.Create(
        nameof(Comments),
        typeof(string),
        typeof(VisitTaskCommentsPage),
        null,
        BindingMode.TwoWay);

    /// <summary>
    /// The task whose Comments receive every editor change; set once in the constructor and never
    /// replaced.
    /// </summary>
    private readonly EvvTaskBindable evvTaskBindable;

    /// <summary>
    /// Set in the constructor, so the reported duration counts from when the page was built, not
    /// from when it appeared.
    /// </summary>
    private readonly DateTime startTime;

    /// <summary>
    /// Set on the first editor focus and never cleared, so the text nudge below runs once per page
    /// instance.
    /// </summary>
    private bool alreadyHacked;

    /// <summary>
    ///     Comments property
    /// </summary>
    public string Comments
    {
        get => (string)GetValue(CommentsProperty);
        set => SetValue(CommentsProperty, value);
    }

    /// <summary>
    ///     VisitTaskCommentsPage constructor
    /// </summary>
    /// <param name="evvTaskBindable"></param>
    public VisitTaskCommentsPage(EvvTaskBindable evvTaskBindable)
    {
        this.evvTaskBindable = evvTaskBindable;
        InitializeComponent();
        Comments = evvTaskBindable.Comments;
        startTime = DateTime.Now;
    }

    /// <inheritdoc />
    protected override void OnAppearing()
    {
        base.OnAppearing();
        CommentEditor.Focus();
    }

    private async void BackTapped(object sender, EventArgs e)
    {
        // Disabling the page blocks repeated taps while the message is sent and the pop animation
        // is awaited.
        IsEnabled = false;
        MessagingCenter.Send<object, PageViewedEventArgs>(
            this,
            "XamarinPageViewed",
            new PageViewedEventArgs(GetType().Name, "Successful", (DateTimeOffset.Now - startTime).TotalSeconds, null));
        await Navigation.PopAsync(true);
        IsEnabled = true;
    }

    private async void CommentEditorFocused(object sender, FocusEventArgs e)
    {
        FillerBoxView.IsVisible = true;
        if (!alreadyHacked)
        {
            /*
             * THIS IS A HACK FOR AN XAMARIN.FORMS ISSUE THAT IS NOT TAKING THE KEYBOARD INSETS WHEN THE PAGE HAS BEEN PUSHED
             * ONLY AFFECTS Xamarin.Forms 3.x or 4.x https://github.com/xamarin/Xamarin.Forms/issues/7060 */
            alreadyHacked = true;
            string correct = Comments;
            // The trailing newline stays for 100 ms, then the saved text is restored, so Comments
            // ends unchanged.
            Comments = correct + Environment.NewLine;
            await Task.Delay(100);
            Comments = correct;
        }
    }

    private async void CommentEditorUnfocused(object sender, FocusEventArgs e)
    {
        FillerBoxView.IsVisible = false;
    }

    private void CommentEditorCompleted(object sender, EventArgs e)
    {
        FillerBoxView.IsVisible = false;
    }

    private void CommentEditorTextChanged(object sender, TextChangedEventArgs e)
    {
        // Writing on every change keeps the task current even if the page is left without the back
        // tap.
        evvTaskBindable.Comments = CommentEditor.Text;
    }
}
