#region

using Brirevia.Essentials.Xam.Events;
using Brirevia.Evv.Bindables;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

#endregion
namespace Brirevia.Evv.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VisitTaskNotesPage : FormsControls.Base.AnimationPage
    {
        /// <summary>
        /// Instance of <see cref="_evvTaskBindable"/>
        /// </summary>
        private readonly EvvTaskBindable _evvTaskBindable;

        /// <summary>
        /// Instance of <see cref="startTime"/>
        /// </summary>
        private readonly DateTime startTime;

        /// <summary>
        /// Initializes a new instance of the <see cref="VisitTaskNotesPage" /> class.
        /// </summary>
        public VisitTaskNotesPage(EvvTaskBindable evvTaskBindable)
        {
            _evvTaskBindable = evvTaskBindable;
            // InitializeComponent must run before NoteLabel is touched, since the XAML-named
            // controls are only assigned there.
            InitializeComponent();
            // Either link may be missing; the label is then given null and shows no text.
            NoteLabel.Text = evvTaskBindable.EvvVisitTask?.TaskCode?.Note;
            startTime = DateTime.Now;

        }

        /// <summary>
        /// On back button tapped
        /// </summary>
        /// <param name="sender">Back button</param>
        /// <param name="e">Event arguments</param>
        private async void BackTapped(object sender, EventArgs e)
        {
            // Disabling the page blocks repeat taps while the pop is pending, so the view is
            // reported and popped only once.
            IsEnabled = false;
            // Elapsed seconds count from construction, not from the page appearing.
            MessagingCenter.Send<object, PageViewedEventArgs>(this,
                "XamarinPageViewed",
                new PageViewedEventArgs(GetType().Name,
                "Successful",
               (DateTimeOffset.Now - startTime).TotalSeconds,
               null));
            await Navigation.PopAsync(true);
            // Re-enabled in case the page is shown again.
            IsEnabled = true;
        }
    }
}
