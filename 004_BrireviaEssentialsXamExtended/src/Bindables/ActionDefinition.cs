/*
 * Holds one action's settings as a bindable object: a collection of condition definitions and a
 * flag saying whether its target is an internal control. Each assignment goes through the base
 * class's SetProperty rather than writing the field directly.
 */
using System.Collections.ObjectModel;
using Brirevia.Essentials.Enumerations;
using Brirevia.Essentials.Interfaces;
using Brirevia.Essentials.Rigging;

namespace Brirevia.Essentials.Xam.Extended.Bindables
{
    /// <summary>
    /// Action definition.
    /// </summary>
    /// <seealso cref="T:Brirevia.Essentials.Rigging.BindableBase" />
    public class ActionDefinition: BindableBase
    {
        #region Public Properties

        /// <summary>
        /// The condition definitions.
        /// </summary>
        public ObservableCollection<ConditionDefinition> ConditionDefinitions
        {
            get => _conditionDefinitions;
            // Assigning replaces the whole collection. Adding or removing items is reported by the
            // ObservableCollection itself, not by this property.
            set => SetProperty(ref _conditionDefinitions, value);
        }
        /// <summary>
        /// No initializer, so this stays null until a collection is assigned.
        /// </summary>
        private ObservableCollection<ConditionDefinition> _conditionDefinitions;

        /// <summary>
        /// Targets an internal control.
        /// </summary>
        public bool IsTargetAnInternalControl { get => _isTargetAnInternalControl; set => SetProperty(ref _isTargetAnInternalControl, value); }
        private bool _isTargetAnInternalControl;

        #endregion
    }
}
