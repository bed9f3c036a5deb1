/*
 * Wraps one visit task for data binding in a Xamarin.Forms view, reading its values straight from
 * the wrapped task. The Comments and WasPerformed setters write back to the task, call the
 * supplied save callback, and then raise change notices for the icon properties that depend on
 * them, so bound views refresh. The constructor builds three commands: one flips the performed
 * flag through that same setter path, and two push the notes or comments page onto the main page's
 * navigation, passing this instance so those pages bind to the same object.
 */
using System;
using System.Windows.Input;
using Brirevia.Essentials.CareFabric.Cdm.Entities;
using Brirevia.Essentials.Rigging;
using Brirevia.Evv.Pages;
using FormsControls.Base;
using Xamarin.Forms;

namespace Brirevia.Evv.Bindables
{
    public class EvvTaskBindable : BindableBase
    {
        private readonly Action saveVisit;
        /// <summary>
        /// The most note characters TaskNote shows before it appends an ellipsis; it defaults to
        /// 100.
        /// </summary>
        private readonly int maxNoteDisplayLength;

        /// <summary>
        /// Comments and WasPerformed dereference evvVisitTask without a null check, so it must be
        /// non-null for them; saveVisit may be null because every call to it uses ?.Invoke.
        /// </summary>
        public EvvTaskBindable(EvvVisitTask evvVisitTask, Action saveVisit, bool isEditCommentsButtonDisabled, int maxNoteDisplayLength = 100)
        {
            EvvVisitTask = evvVisitTask;
            IsEditCommentsButtonVisible = !isEditCommentsButtonDisabled;
            this.saveVisit = saveVisit;
            this.maxNoteDisplayLength = maxNoteDisplayLength;
            EditCommentsCommand = new Command(OnEditComments);
            DisplayTaskNotesCommand = new Command(OnDisplayNotes);
            TogglePerformedCommand = new Command(OnTogglePerformed);
        }

        #region Public Properties

        /// <summary>
        /// The three CheckedIcon properties switch together on WasPerformed, and its setter raises
        /// a change notice for each of them.
        /// </summary>
        public Color CheckedIconColor
        {
            get
            {
                if (WasPerformed)
                    return Color.Green;
                return Color.LightGray;
            }
        }

        public string CheckedIconFontFamily
        {
            get
            {
                if (WasPerformed)
                    return "Font Awesome 5 Free-Solid-900";
                return "Font Awesome 5 Free-Regular-400";
            }
        }

        public string CheckedIconText
        {
            get
            {
                if (WasPerformed)
                    return "\uF058";
                return "\uF111";
            }
        }

        public Color CommentButtonIconColor
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(Comments))
                    return Color.Green;
                return Color.Green;
            }
        }

        public string CommentButtonIconFontFamily
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(Comments))
                    return "MaterialDesignIcons";
                return "MaterialDesignIcons";
            }
        }

        public string CommentButtonIconText
        {
            get
            {
                // The glyph depends on whether Comments holds text that is not just whitespace; a
                // null, empty or whitespace value picks the second glyph.
                if (!string.IsNullOrWhiteSpace(Comments))
                    return "\udb80\udd88";
                return "\udb80\udd89";
            }
        }
        public string Comments
        {
            get => EvvVisitTask.Comments;
            set
            {
                // The task is updated before saveVisit runs, so the save sees the new comments;
                // the notices come last, so bound views refresh after the save has been triggered.
                EvvVisitTask.Comments = value;
                saveVisit?.Invoke();
                OnPropertyChanged(nameof(Comments));
                OnPropertyChanged(nameof(CommentButtonIconColor));
                OnPropertyChanged(nameof(CommentButtonIconFontFamily));
                OnPropertyChanged(nameof(CommentButtonIconText));
            }
        }

        public ICommand DisplayTaskNotesCommand { get; }

        public ICommand EditCommentsCommand { get; }
        
        public EvvVisitTask EvvVisitTask { get; }

        public bool IsEditCommentsButtonVisible { get; }

        public string TaskDescription => EvvVisitTask?.TaskCode?.DisplayName;

        /// <summary>
        /// With maxNoteDisplayLength 100, a 150-character note gives its first 100 characters plus
        /// "...", 103 characters in all; a note of 100 characters or fewer is returned whole.
        /// </summary>
        public string TaskNote
        {
            get
            {
                // When the task, its code or the note is null, the lifted comparison is false, so
                // the negated test passes and null is returned rather than reaching Substring.
                if (!(EvvVisitTask?.TaskCode?.Note?.Length > maxNoteDisplayLength))
                    return EvvVisitTask?.TaskCode?.Note;

                return $"{EvvVisitTask?.TaskCode?.Note?.Substring(0, maxNoteDisplayLength)}...";
            }
        }

        public ICommand TogglePerformedCommand { get; }

        /// <summary>
        /// TogglePerformedCommand writes through this setter as well, so a tap also saves the visit
        /// and refreshes the check icon.
        /// </summary>
        public bool WasPerformed
        {
            get => EvvVisitTask.WasPerformed;
            set
            {
                EvvVisitTask.WasPerformed = value;
                saveVisit?.Invoke();
                OnPropertyChanged(nameof(WasPerformed));
                OnPropertyChanged(nameof(CheckedIconFontFamily));
                OnPropertyChanged(nameof(CheckedIconText));
                OnPropertyChanged(nameof(CheckedIconColor));
            }
        }

        #endregion Public Properties

        #region Private Methods

        private void OnDisplayNotes()
        {
            var toNotesPage = new VisitTaskNotesPage(this)
            {
                PageAnimation = new SlidePageAnimation()
                {
                    Duration = AnimationDuration.Medium,
                    Subtype = AnimationSubtype.FromBottom,
                    Type = AnimationType.Slide
                }
            };
            // The push task is discarded, so the command returns before navigation completes.
            _ = Application.Current.MainPage.Navigation.PushAsync(toNotesPage);
        }

        private void OnEditComments()
        {
            var toCommentsPage = new VisitTaskCommentsPage(this)
            {
                PageAnimation = new SlidePageAnimation()
                {
                    Duration = AnimationDuration.Medium,
                    Subtype = AnimationSubtype.FromBottom,
                    Type = AnimationType.Slide
                }
            };
            _ = Application.Current.MainPage.Navigation.PushAsync(toCommentsPage);
        }

        private void OnTogglePerformed()
        {
            // Goes through the property setter rather than the task, so the toggle also saves and
            // notifies.
            WasPerformed = !WasPerformed;
        }

        #endregion Private Methods
    }
}
