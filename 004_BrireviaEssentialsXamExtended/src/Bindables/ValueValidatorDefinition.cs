using Brirevia.Essentials.Rigging;

namespace Brirevia.Essentials.Xam.Extended.Bindables
{
    /// <summary>
    /// Value validator definition.
    /// </summary>
    /// <seealso cref="BindableBase" />
    public class ValueValidatorDefinition : BindableBase
    {
        #region Public Properties

        /// <summary>
        /// Specifies whether the values is required
        /// </summary>
        public bool IsRequired { get => _isRequired; set => SetProperty(ref _isRequired, value); }
        /// <summary>
        /// Defaults to false, so a value is optional unless this is set.
        /// </summary>
        private bool _isRequired;

        /// <summary>
        /// The maximum length.
        /// </summary>
        public int? MaximumLength { get => _maximumLength; set => SetProperty(ref _maximumLength, value); }
        /// <summary>
        /// Nullable, so null means no maximum length applies; nothing here checks that it is at
        /// least the minimum length.
        /// </summary>
        private int? _maximumLength;

        /// <summary>
        /// The maximum value.
        /// </summary>
        public object MaximumValue { get => _maximumValue; set => SetProperty(ref _maximumValue, value); }
        /// <summary>
        /// Typed as object, so the bound must be comparable with the value it is checked against;
        /// null means no maximum.
        /// </summary>
        private object _maximumValue;

        /// <summary>
        /// The minimum length
        /// </summary>
        public int? MinimumLength { get => _minimumLength; set => SetProperty(ref _minimumLength, value); }
        /// <summary>
        /// Nullable, so null means no minimum length; negative values are not rejected here.
        /// </summary>
        private int? _minimumLength;

        /// <summary>
        /// The minimum value.
        /// </summary>
        public object MinimumValue { get => _minimumValue; set => SetProperty(ref _minimumValue, value); }
        /// <summary>
        /// Typed as object, the same as the maximum; null means no minimum.
        /// </summary>
        private object _minimumValue;

        #endregion
    }
}
