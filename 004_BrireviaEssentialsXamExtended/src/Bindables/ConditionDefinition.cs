using Brirevia.Essentials.Bindables;
using Brirevia.Essentials.Enumerations;
using Brirevia.Essentials.Rigging;

namespace Brirevia.Essentials.Xam.Extended.Bindables
{
    /// <summary>
    /// The condition definition.
    /// </summary>
    public class ConditionDefinition: BindableBase
    {
        #region Public Properties

        /// <summary>
        /// The comparator.
        /// </summary>
        public Comparator Comparator { get => _comparator; set => SetProperty(ref _comparator, value); }
        /// <summary>
        /// Defaults to the enum's default member when no comparator is assigned.
        /// </summary>
        private Comparator _comparator;

        /// <summary>
        /// The source information
        /// </summary>
        public ValueInfo SourceInfo { get => _sourceInfo; set => SetProperty(ref _sourceInfo, value); }
        /// <summary>
        /// Null until assigned; code that evaluates the condition must handle a missing source.
        /// </summary>
        private ValueInfo _sourceInfo;

        /// <summary>
        /// The value information
        /// </summary>
        public ValueInfo ValueInfo { get => _valueInfo; set => SetProperty(ref _valueInfo, value); }
        /// <summary>
        /// Null until assigned, just like the source information.
        /// </summary>
        private ValueInfo _valueInfo;

        #endregion
    }
}
