using Brirevia.Essentials.Bindables;
using Brirevia.Essentials.Rigging;

namespace Brirevia.Essentials.Xam.Extended.Bindables
{
    /// <summary>
    /// Setter definition.
    /// </summary>
    /// <seealso cref="BindableBase" />
    public class SetterDefinition : BindableBase
    {
        #region Public Properties

        /// <summary>
        /// The name of the target property.
        /// </summary>
        public string TargetPropertyName { get => _targetPropertyName; set => SetProperty(ref _targetPropertyName, value); }
        /// <summary>
        /// Holds a property name as text and is not checked against the target type here.
        /// </summary>
        private string _targetPropertyName;

        /// <summary>
        /// The value information.
        /// </summary>
        public ValueInfo ValueInfo { get => _valueInfo; set => SetProperty(ref _valueInfo, value); }
        /// <summary>
        /// Null until assigned, which leaves the setter with no value to apply.
        /// </summary>
        private ValueInfo _valueInfo;

        #endregion
    }
}
