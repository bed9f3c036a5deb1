using System.Collections.ObjectModel;
using Brirevia.Essentials.Bindables;
using Brirevia.Essentials.Rigging;

namespace Brirevia.Essentials.Xam.Extended.Bindables
{
    /// <summary>
    /// Data trigger definition.
    /// </summary>
    /// <seealso cref="TriggerDefinitionBase" />
    public class DataTriggerDefinition : TriggerDefinitionBase
    {
        #region Public Properties

        /// <summary>
        /// The conditions.
        /// </summary>
        public ObservableCollection<ConditionDefinition> ConditionDefinitions { get => _conditionDefinitions; set => SetProperty(ref _conditionDefinitions, value); }
        /// <summary>
        /// Null until assigned; replacing the collection notifies listeners, editing its items does
        /// not.
        /// </summary>
        private ObservableCollection<ConditionDefinition> _conditionDefinitions;

        /// <summary>
        /// Gets or sets the bindable information.
        /// </summary>
        public ValueInfo BindableInfo { get => _bindableInfo; set => SetProperty(ref _bindableInfo, value); }
        /// <summary>
        /// Null until assigned.
        /// </summary>
        private ValueInfo _bindableInfo;

        /// <summary>
        /// The setter definitions.
        /// </summary>
        public ObservableCollection<SetterDefinition> SetterDefinitions { get => _setterDefinitions; set => SetProperty(ref _setterDefinitions, value); }
        /// <summary>
        /// Null until assigned, just like the condition collection.
        /// </summary>
        private ObservableCollection<SetterDefinition> _setterDefinitions;

        #endregion
    }
}
