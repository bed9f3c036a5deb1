using Brirevia.Essentials.Rigging;

namespace Brirevia.Essentials.Xam.Extended.Bindables
{
    /// <summary>
    /// Observed value definition.
    /// </summary>
    /// <seealso cref="BindableBase" />
    public class ObservableValue : BindableBase
    {
        #region Public Properties

        /// <summary>
        /// The display text.
        /// </summary>
        public string DisplayText { get => _displayText; set => SetProperty(ref _displayText, value); }
        private string _displayText;

        /// <summary>
        /// The identifier.
        /// </summary>
        public string ID { get => _id; set => SetProperty(ref _id, value); }
        /// <summary>
        /// No uniqueness is enforced among values that share a collection.
        /// </summary>
        private string _id;

        /// <summary>
        /// The original value.
        /// </summary>
        public object OriginalValue { get => _originalValue; set => SetProperty(ref _originalValue, value); }
        /// <summary>
        /// Kept apart from Value so that the two can be compared later; setting Value never changes
        /// this field.
        /// </summary>
        private object _originalValue;

        /// <summary>
        /// The value.
        /// </summary>
        public object Value { get => _value; set => SetProperty(ref _value, value); }
        /// <summary>
        /// Typed as object, so any type can be stored and consumers must cast it.
        /// </summary>
        private object _value;

        #endregion
    }
}
