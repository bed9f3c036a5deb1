using Brirevia.Essentials.Enumerations;
using Brirevia.Essentials.Interfaces;

namespace Brirevia.Essentials.Xam.Extended.Bindables
{
    /// <summary>
    /// Text box control definition.
    /// </summary>
    /// <seealso cref="ControlDefinitionBase" />
    public class TextBoxControlDefinition : ControlDefinitionBase
    {
        #region public properties

        /// <summary>
        /// the icon class
        /// </summary>
        public string IconClass { get => _iconClass; set => SetProperty(ref _iconClass, value); }
        /// <summary>
        /// Stored as text; an icon is set only when this is given.
        /// </summary>
        private string _iconClass;

        /// <summary>
        /// the position of the icon.
        /// </summary>
        public LayoutPosition IconPosition { get => _iconPosition; set => SetProperty(ref _iconPosition, value); }
        /// <summary>
        /// Defaults to the enum's default member when no position is assigned.
        /// </summary>
        private LayoutPosition _iconPosition;

        /// <summary>
        /// Flag indicating whether data can be pasted into the control.
        /// </summary>
        public bool IsClipboardEnabled { get => _isClipboardEnabled; set => SetProperty(ref _isClipboardEnabled, value); }
        /// <summary>
        /// Defaults to false, so pasting stays off until this is enabled.
        /// </summary>
        private bool _isClipboardEnabled;

        /// <summary>
        /// Whether to format the value when it receives focus
        /// </summary>
        public bool ShouldFormatOnGetFocus
        {
            // Defaults to false, so the value is not formatted on focus unless this is set.
            get => _shouldFormatOnGetFocus;
            set => SetProperty(ref _shouldFormatOnGetFocus, value);
        }
        private bool _shouldFormatOnGetFocus;

        /// <summary>
        /// Flag indicating whether the control should obscure the text that is entered.
        /// </summary>
        public bool IsProtected { get => _isProtected; set => SetProperty(ref _isProtected, value); }
        /// <summary>
        /// Defaults to false, so entered text is shown in the clear unless this is set.
        /// </summary>
        private bool _isProtected;

        /// <summary>
        /// The type of keyboard.
        /// </summary>
        public TextBoxType TextBoxType { get => _textBoxType; set => SetProperty(ref _textBoxType, value); }
        /// <summary>
        /// Defaults to the enum's default member when no keyboard type is assigned.
        /// </summary>
        private TextBoxType _textBoxType;

        /// <summary>
        /// The validation regex.
        /// </summary>
        public string ValidationRegex { get => _validationRegex; set => SetProperty(ref _validationRegex, value); }
        /// <summary>
        /// This is separate from the ValueRegex property in the base class; both are stored
        /// independently with no check of the pattern.
        /// </summary>
        private string _validationRegex;

        #endregion
    }
}
