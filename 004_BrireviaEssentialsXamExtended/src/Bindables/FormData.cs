using System.Collections.ObjectModel;
using Brirevia.Essentials.Rigging;

namespace Brirevia.Essentials.Xam.Extended.Bindables
{
    /// <summary>
    /// Form data definition.
    /// </summary>
    /// <seealso cref="BindableBase" />
    public class FormData : BindableBase
    {
        #region Public Properties

        /// <summary>
        /// The form definition identifier.
        /// </summary>
        public string FormDefinitionID { get => _formDefinitionID; set => SetProperty(ref _formDefinitionID, value); }
        /// <summary>
        /// No check here that this ID matches an existing form definition.
        /// </summary>
        private string _formDefinitionID;

        /// <summary>
        /// The identifier.
        /// </summary>
        public string ID { get => _id; set => SetProperty(ref _id, value); }
        private string _id;

        /// <summary>
        /// Whether the object has been edited.
        /// </summary>
        public bool IsDirty { get => _isDirty; set => SetProperty(ref _isDirty, value); }
        /// <summary>
        /// Nothing in this class sets this flag when values change; it moves only when assigned.
        /// </summary>
        private bool _isDirty;

        /// <summary>
        /// Gets or sets the values.
        /// </summary>
        public ObservableCollection<ObservableValue> Values { get => _values; set => SetProperty(ref _values, value); }
        /// <summary>
        /// Null until assigned; item edits are reported by the collection and by each
        /// ObservableValue, not by this property.
        /// </summary>
        private ObservableCollection<ObservableValue> _values;

        /// <summary>
        /// Gets or sets the variables.
        /// </summary>
        public ObservableCollection<ObservableValue> Variables { get => _variables; set => SetProperty(ref _variables, value); }
        /// <summary>
        /// Typed the same as Values and null until assigned.
        /// </summary>
        private ObservableCollection<ObservableValue> _variables;

        #endregion
    }
}
