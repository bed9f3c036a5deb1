/*
 * Shows a modal page that asks for a reason code, an optional action code and comments, and
 * returns the choice to the caller as an awaited tuple. Each static display method builds the page
 * and takes its promise. It then pushes the page modally and waits until Save or Cancel completes
 * the promise, pops the page and returns the tuple. Save returns the current selections, while
 * Cancel and the back button return the values the page was opened with. Picking a reason or
 * typing comments re-evaluates whether the comments editor and the Save button are enabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FormsControls.Base;
using Brirevia.Essentials.CareFabric.Cdm.Entities;
using Brirevia.Essentials.Rigging;
using Brirevia.Essentials.Xam.Events;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brirevia.Evv.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class VisitTaskExceptionReasonPage : AnimationPage
    {
		public CodedEntry ActionCode => ActionCodesComboBox.SelectedItem as CodedEntry;

		public static readonly BindableProperty CommentsProperty = BindableProperty.Create(nameof(Comments), typeof(string), typeof(VisitTaskExceptionReasonPage), null, BindingMode.TwoWay);

		public string Comments
		{
			get => (string)GetValue(CommentsProperty);
			set => SetValue(CommentsProperty, value);
		}
		public ValidationCodedEntry ReasonCode => ReasonCodesComboBox.SelectedItem as ValidationCodedEntry;

		private readonly bool isCommentsDisabled;
		private readonly CodedEntry originalActionCode;
		private readonly string originalComments;
		private readonly ValidationCodedEntry originalReasonCode;
		private readonly DateTime startTime;

        /// <summary>
        /// Created by GetPromise and completed by Save or Cancel; while it is null, neither button
        /// completes anything.
        /// </summary>
        private TaskCompletionSource<(ValidationCodedEntry reasonCode, CodedEntry actionCode, string comments)> taskCompletionSource;

		/// <summary>
		/// The incoming values are kept before anything else runs, so Cancel can hand them back
		/// unchanged whatever the user edits.
		/// </summary>
		public VisitTaskExceptionReasonPage(ValidationCodedEntry currentReasonCode, CodedEntry currentActionCode, string currentComments, string title, List<ValidationCodedEntry> reasonCodes, List<CodedEntry> actionCodes, bool isCommentsDisabled)
		{
            originalComments = currentComments;
            this.isCommentsDisabled = isCommentsDisabled;
            originalActionCode = currentActionCode;
            originalReasonCode = currentReasonCode;
			InitializeComponent();
			startTime = DateTime.Now;
            Comments = currentComments;
			// Writing a different value and then the original one makes the bindable property
			// raise two changes, so bound controls refresh even though the final value equals
			// currentComments.
			var commentsTemp = Comments;
			Comments = commentsTemp + Environment.NewLine;
            Comments = commentsTemp;
            NameLabel.Text = title;
			ActionCodesLayout.IsVisible = actionCodes?.Count > 0;
            ActionCodesComboBox.DataSource = actionCodes;
            ActionCodesComboBox.SelectedItem = currentActionCode;
            ReasonCodesComboBox.DataSource = reasonCodes;
			ReasonCodesComboBox.SelectedItem = currentReasonCode;
            // With no reason selected, the editor and Save states are set here; ReasonCode is then
            // null, so Save is enabled and the editor follows isCommentsDisabled.
            if (currentReasonCode == null)
            {
                UpdateEditor();
				UpdateSaveButton();
            }
		}

		public static async Task<(CodedEntry reasonCode, CodedEntry actionCode, string comments)> DisplayReasonAndActionPage(INavigation navigation, CodedEntry reasonCode, CodedEntry actionCode, string comments, string title, List<ValidationCodedEntry> reasonCodes, List<CodedEntry> actionCodes, bool isCommentDisabled)
        {
			// A missing reason defaults to the only entry when exactly one reason is offered; with
			// two or more, none is chosen.
			if (reasonCode == null)
			{
				if (reasonCodes?.Count == 1)
				{
					reasonCode = reasonCodes.First();
				}
			}
			// The reason is matched by Code so the combo box receives the list's own instance; a
			// code absent from the list, or a null list, yields null.
			var currentReasonCode = reasonCodes?.FirstOrDefault(f => f.Code == reasonCode?.Code);
			var page = new VisitTaskExceptionReasonPage(currentReasonCode, actionCode, comments, title, reasonCodes, actionCodes, isCommentDisabled) {PageAnimation = new SlidePageAnimation { Duration = AnimationDuration.Normal, Subtype = AnimationSubtype.FromBottom, Type = AnimationType.Present }};
			// The promise is created before the push, so a Save or Cancel while the page is still
			// animating in completes it.
			var promise = page.GetPromise();
			await navigation.PushModalAsync(page);
			var results = await promise;
			await navigation.PopModalAsync();
			return results;
		}

		/// <summary>
		/// Passing null action codes makes actionCodes?.Count &gt; 0 false in the constructor, so
		/// the action section stays hidden and Cancel returns a null action code.
		/// </summary>
		public static async Task<(CodedEntry reasonCode, CodedEntry actionCode, string comments)> DisplayReasonPage(INavigation navigation, CodedEntry reasonCode, string comments, string title, List<ValidationCodedEntry> reasonCodes, bool isCommentDisabled)
		{
			if (reasonCode == null)
			{
				if (reasonCodes?.Count == 1)
				{
					reasonCode = reasonCodes.First();
				}
			}
			var currentReasonCode = reasonCodes?.FirstOrDefault(f => f.Code == reasonCode?.Code);
			var page = new VisitTaskExceptionReasonPage(currentReasonCode, null, comments, title, reasonCodes, null, isCommentDisabled) { PageAnimation = new SlidePageAnimation { Duration = AnimationDuration.Normal, Subtype = AnimationSubtype.FromBottom, Type = AnimationType.Present }};
			var promise = page.GetPromise();
			await navigation.PushModalAsync(page);
			var results = await promise;
			await navigation.PopModalAsync();
			return results;
		}
       
		/// <summary>
		/// Returning true keeps the platform from closing the page itself, so the awaiting display
		/// method does the pop after Cancel completes the promise.
		/// </summary>
		protected override bool OnBackButtonPressed()
		{
			CancelButtonTapped(this, null);
            return true;
		}

		private void CancelButtonTapped(object sender, EventArgs e)
		{
            // The page is disabled first so a second tap cannot cancel again. The back button is
            // not blocked by that, so a press after Save or Cancel finds the source completed
            // and leaves it as it is.
            IsEnabled = false;
			MessagingCenter.Send<object, PageViewedEventArgs>(this, "XamarinPageViewed", new PageViewedEventArgs(GetType().Name, "Successful", DateTimeOffset.Now.Subtract(startTime).TotalSeconds, null));
			taskCompletionSource?.TrySetResult((originalReasonCode, originalActionCode, originalComments));
		}

		/// <summary>
		/// The filler box is visible only while the editor has focus.
		/// </summary>
		private void CommentsEditorFocused(object sender, FocusEventArgs e)
		{
			FillerBoxView.IsVisible = true;
		}

		private void CommentsEditorUnFocused(object sender, FocusEventArgs e)
		{
			FillerBoxView.IsVisible = false;
		}

		private Task<(ValidationCodedEntry reasonCode, CodedEntry actionCode, string comments)> GetPromise()
        {
            taskCompletionSource = new TaskCompletionSource<(ValidationCodedEntry reasonCode, CodedEntry actionCode, string comments)>();
            return taskCompletionSource.Task;
        }

		private void OnReasonCodesComboBoxSelectionChanged(object sender, Syncfusion.XForms.ComboBox.SelectionChangedEventArgs e)
		{
			UpdateEditor();
			UpdateSaveButton();
		}

		private void SaveButtonTapped(object sender, EventArgs e)
		{
            IsEnabled = false;
            MessagingCenter.Send<object, PageViewedEventArgs>(this, "XamarinPageViewed", new PageViewedEventArgs(GetType().Name, "Successful", DateTimeOffset.Now.Subtract(startTime).TotalSeconds, null));
            // Returns the live selections; a combo box with nothing selected gives a null code in
            // the tuple.
            taskCompletionSource?.SetResult((ReasonCode, ActionCode, Comments));
		}

        private void UpdateEditor()
		{
            // A required reason always enables the editor, even when comments were opened as
            // disabled.
            if (ReasonCode?.IsRequired == true)
			{
				CommentsEditor.IsEnabled = true;
				CommentsEditor.BackgroundColor = (Color) Application.Current.Resources["AppBackgroundColor"];
				// The label appears only for a positive minimum and states one less than it; a
				// minimum of 5 reads "must be more than 4 characters", matching the >= 5 check in
				// UpdateSaveButton.
				CommentMinimumLengthLabel.IsVisible = ReasonCode.MinimumReasonLength.HasValue && ReasonCode.MinimumReasonLength.Value > 0;
				CommentMinimumLengthLabel.Text = ReasonCode.MinimumReasonLength.HasValue && ReasonCode.MinimumReasonLength.Value > 0 ? $"* (must be more than {ReasonCode.MinimumReasonLength.Value - 1} characters)" : "";
			}
			else
			{
				CommentMinimumLengthLabel.IsVisible = false;
				CommentsEditor.IsEnabled = !isCommentsDisabled;
				// Only a disabled editor gets the line colour; an enabled one keeps its current
				// background.
				if (isCommentsDisabled)
				{
					CommentsEditor.BackgroundColor = (Color) Application.Current.Resources["AppLineColor"];
				}
			}
        }

		private void UpdateSaveButton()
		{
			// Save is gated only for a required reason that has a minimum; null text counts as
			// length 0, so a minimum of 0 leaves Save enabled.
			if (ReasonCode?.IsRequired == true && ReasonCode?.MinimumReasonLength != null)
			{
				SaveButton.IsEnabled = (CommentsEditor.Text?.Length ?? 0) >= ReasonCode.MinimumReasonLength.Value;
			}
			else
			{
				SaveButton.IsEnabled = true;
			}
		}

		/// <summary>
		/// Re-checking on every keystroke enables Save as soon as the text reaches the minimum
		/// length, and disables it again if text is deleted below it.
		/// </summary>
		private void CommentsEditorTextChanged(object sender, TextChangedEventArgs e)
		{
			UpdateSaveButton();
		}
	}
}
