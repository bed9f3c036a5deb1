/*
 * Describes a form as a bindable object. It holds the form's identifier, name, version and version
 * date, and an enabled flag. It also holds the section definitions that carry the form's controls,
 * plus form-level data and event trigger definitions. Each property stores into its private field
 * through the base class's SetProperty.
 */
using System;
using System.Collections.ObjectModel;
using Brirevia.Essentials.Rigging;

namespace Brirevia.Essentials.Xam.Extended.Bindables
{
    /// <summary>
    /// Form definition.
    /// </summary>
    /// <seealso cref="Brirevia.Essentials.Rigging.BindableBase" />
    public class FormDefinition : BindableBase
    {
        #region Public Properties

        /// <summary>
        /// The data trigger definitions.
        /// </summary>
        public ObservableCollection<DataTriggerDefinition> DataTriggerDefinitions { get => _dataTriggerDefinitions; set => SetProperty(ref _dataTriggerDefinitions, value); }
        /// <summary>
        /// None of the collection fields has an initializer, so each stays null until assigned.
        /// Code that adds items must create the collection first.
        /// </summary>
        private ObservableCollection<DataTriggerDefinition> _dataTriggerDefinitions;

        /// <summary>
        /// Form-level event triggers, each naming an event and carrying action definitions
        /// inherited from TriggerDefinitionBase.
        /// </summary>
        public ObservableCollection<EventTriggerDefinition> EventTriggerDefinitions { get => _eventTriggerDefinitions; set => SetProperty(ref _eventTriggerDefinitions, value); }
        private ObservableCollection<EventTriggerDefinition> _eventTriggerDefinitions;

        /// <summary>
        /// The identifier.
        /// </summary>
        public string ID { get => _id; set => SetProperty(ref _id, value); }
        private string _id;

        /// <summary>
        /// Specifies whether the form is enabled.
        /// </summary>
        public bool IsEnabled { get => _isEnabled; set => SetProperty(ref _isEnabled, value); }
        private bool _isEnabled;

        /// <summary>
        /// The name.
        /// </summary>
        public string Name { get => _name; set => SetProperty(ref _name, value); }
        private string _name;

        /// <summary>
        /// The section definitions
        /// </summary>
        public ObservableCollection<SectionDefinition> SectionDefinitions { get => _sectionDefinitions; set => SetProperty(ref _sectionDefinitions, value); }
        /// <summary>
        /// Assigning a new collection replaces it as a whole. Changes made inside it are raised by
        /// ObservableCollection itself, not by this property.
        /// </summary>
        private ObservableCollection<SectionDefinition> _sectionDefinitions;

        /// <summary>
        /// The version.
        /// </summary>
        public string Version { get => _version; set => SetProperty(ref _version, value); }
        private string _version;

        /// <summary>
        /// The version date.
        /// </summary>
        public DateTimeOffset? VersionDate { get => _versionDate; set => SetProperty(ref _versionDate, value); }
        /// <summary>
        /// Nullable, so a form may have no version date.
        /// </summary>
        private DateTimeOffset? _versionDate;

        #endregion
    }
}
