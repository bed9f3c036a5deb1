using System.Collections.ObjectModel;
using Brirevia.Essentials.Rigging;

namespace Brirevia.Essentials.Xam.Extended.Bindables
{
    /// <summary>
    /// Trigger definition base.
    /// </summary>
    /// <seealso cref="BindableBase" />
    public abstract class TriggerDefinitionBase : BindableBase
    {
        #region Public Properties

        /// <summary>
        /// The action definitions.
        /// </summary>
        public ObservableCollection<ActionDefinition> ActionDefinitions { get => _actionDefinitions; set => SetProperty(ref _actionDefinitions, value); }
        /// <summary>
        /// Null until assigned; replacing the collection notifies listeners, editing its items does
        /// not.
        /// </summary>
        private ObservableCollection<ActionDefinition> _actionDefinitions;

        /// <summary>
        /// Specifies whether the trigger defined on an internal control.
        /// </summary>
        public bool IsOnInternalControl { get => _isOnInternalControl; set => SetProperty(ref _isOnInternalControl, value); }
        /// <summary>
        /// Defaults to false, so a trigger is not treated as on an internal control unless this is
        /// set.
        /// </summary>
        private bool _isOnInternalControl;
        #endregion
    }
}
