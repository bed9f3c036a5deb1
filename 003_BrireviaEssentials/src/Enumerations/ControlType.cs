namespace Brirevia.Essentials.Enumerations
{
    /// <summary>
    /// This enumeration contains the allowed control types.
    /// </summary>
    public enum ControlType : int
    {
        /// <summary>
        /// Denotes a CheckBox control.
        /// </summary>
        CheckBox,

        /// <summary>
        /// Denotes a ComboBox control.
        /// </summary>
        ComboBox,

        /// <summary>
        /// Denotes a DatePicker control.
        /// </summary>
        DatePicker,

        /// <summary>
        /// Denotes a DateTimePicker control.
        /// </summary>
        DateTimePicker,

        /// <summary>
        /// Denotes a Grid control.
        /// </summary>
        Grid,

        /// <summary>
        /// Denotes an Html control.
        /// </summary>
        Html,

        /// <summary>
        /// Denotes an Image control.
        /// </summary>
        Image,

        /// <summary>
        /// Denotes an ImageCapture control.
        /// </summary>
        ImageCapture,

        /// <summary>
        /// Denotes a Label control.
        /// </summary>
        Label,

        /// <summary>
        /// Denotes a MultilineTextBox control.
        /// </summary>
        MultilineTextBox,

        /// <summary>
        /// Denotes a PopupSelection control.
        /// </summary>
        PopupSelection,

        /// <summary>
        /// Denotes a PopupView control.
        /// </summary>
        PopupView,

        /// <summary>
        /// Denotes a RadioGroup control.
        /// </summary>
        RadioGroup,

        /// <summary>
        /// Denotes a Separator control.
        /// </summary>
        Separator,

        /// <summary>
        /// Denotes a SignatureCapture control.
        /// </summary>
        SignatureCapture,

        /// <summary>
        /// Denotes a TextBox control.
        /// </summary>
        TextBox,

        /// <summary>
        /// Denotes a TimePicker control.
        /// </summary>
        TimePicker,
    }
}
