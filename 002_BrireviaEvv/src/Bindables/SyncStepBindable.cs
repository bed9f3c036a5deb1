/*
 * Holds the display state of one step in a sync progress view, using Syncfusion step-progress
 * types for shape, content and status. Each setter goes through the base class's SetProperty, and
 * a new step starts NotStarted and marked unsuccessful.
 */
using Brirevia.Essentials.Rigging;
using Syncfusion.XForms.ProgressBar;
using Xamarin.Forms;

namespace Brirevia.Evv.Bindables
{
    public class SyncStepBindable : BindableBase
    {
        private StepContentType contentType;
        private string description;
        private Color iconColor;
        private StepShapeType shapeType;
        private StepStatus status;
        private string title;
        private bool wasSuccessful;

        public SyncStepBindable()
        {
            Status = StepStatus.NotStarted;
            WasSuccessful = false;
        }

        /// <summary>
        /// Chains to the parameterless constructor first so the NotStarted default is applied; note
        /// that description comes before title in the arguments.
        /// </summary>
        public SyncStepBindable(string description, string title) : this()
        {
            Description = description;
            Title = title;
        }

        public StepContentType ContentType
        {
            get => contentType;
            set => SetProperty(ref contentType, value);
        }

        public string Description
        {
            get => description;
            set => SetProperty(ref description, value);
        }

        public Color IconColor
        {
            get => iconColor;
            set => SetProperty(ref iconColor, value);
        }

        public StepShapeType ShapeType
        {
            get => shapeType;
            set => SetProperty(ref shapeType, value);
        }

        public StepStatus Status
        {
            get => status;
            set => SetProperty(ref status, value);
        }

        public string Title
        {
            get => title;
            set => SetProperty(ref title, value);
        }

        /// <summary>
        /// Kept apart from Status, so any combination of progress state and success flag can be
        /// set.
        /// </summary>
        public bool WasSuccessful
        {
            get => wasSuccessful;
            set => SetProperty(ref wasSuccessful, value);
        }
    }
}
