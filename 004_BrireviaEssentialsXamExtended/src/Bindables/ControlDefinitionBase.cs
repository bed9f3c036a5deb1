using System.Collections.ObjectModel;
using Brirevia.Essentials.Enumerations;
using Brirevia.Essentials.Rigging;

namespace Brirevia.Essentials.Xam.Extended.Bindables
{
    /// <summary>
    /// Control definition base.
    /// </summary>
    /// <seealso cref="BindableBase" />
    public abstract class ControlDefinitionBase : BindableBase
    {
        #region public properties

        /// <summary>
        /// The control identifier.
        /// </summary>
        public string ControlID { get => _controlID; set => SetProperty(ref _controlID, value); }
        /// <summary>
        /// No uniqueness or null check is made here; the identifier is stored as given.
        /// </summary>
        private string _controlID;

        /// <summary>
        /// Type of the control.
        /// </summary>
        public ControlType ControlType { get => _controlType; set => SetProperty(ref _controlType, value); }
        private ControlType _controlType;

        /// <summary>
        /// The data trigger definitions.
        /// </summary>
        public ObservableCollection<DataTriggerDefinition> DataTriggerDefinitions { get => _dataTriggerDefinitions; set => SetProperty(ref _dataTriggerDefinitions, value); }
        /// <summary>
        /// Null until assigned, so readers must check before enumerating; replacing it notifies
        /// listeners, editing its items does not.
        /// </summary>
        private ObservableCollection<DataTriggerDefinition> _dataTriggerDefinitions;

        /// <summary>
        /// The display format.
        /// </summary>
        public string DisplayFormat { get => _displayFormat; set => SetProperty(ref _displayFormat, value); }
        private string _displayFormat;

        /// <summary>
        /// The display order.
        /// </summary>
        public int DisplayOrder { get => _displayOrder; set => SetProperty(ref _displayOrder, value); }
        /// <summary>
        /// Defaults to zero, so controls that never set an order tie with one another.
        /// </summary>
        private int _displayOrder;

        /// <summary>
        /// The event trigger definitions.
        /// </summary>
        public ObservableCollection<EventTriggerDefinition> EventTriggerDefinitions { get => _eventTriggerDefinitions; set => SetProperty(ref _eventTriggerDefinitions, value); }
        /// <summary>
        /// Null until assigned, just like the data trigger collection.
        /// </summary>
        private ObservableCollection<EventTriggerDefinition> _eventTriggerDefinitions;

        /// <summary>
        /// The name of the formatter.
        /// </summary>
        public string FormatAsTypeFullName { get; set; }

        /// <summary>
        /// Flag indicating whether the control is enabled (editable).
        /// </summary>
        public bool IsEnabled { get => _isEnabled; set => SetProperty(ref _isEnabled, value); }
        /// <summary>
        /// Defaults to false, so a control built in code is disabled until this is set.
        /// </summary>
        private bool _isEnabled;

        /// <summary>
        /// Flag indicating whether the control should be visible.
        /// </summary>
        public bool IsVisible { get => _isVisible; set => SetProperty(ref _isVisible, value); }
        /// <summary>
        /// Defaults to false, so a control built in code is hidden until this is set.
        /// </summary>
        private bool _isVisible;

        /// <summary>
        /// Flag indicating whether the control's label is visible
        /// </summary>
        public bool IsLabelVisible { get => _isLabelVisible; set => SetProperty(ref _isLabelVisible, value); }
        private bool _isLabelVisible;

        /// <summary>
        /// The label.
        /// </summary>
        public string Label { get => _label; set => SetProperty(ref _label, value); }
        private string _label;

        /// <summary>
        /// The label layout position.
        /// </summary>
        public LayoutPosition LabelLayoutPosition { get => _labelLayoutPosition; set => SetProperty(ref _labelLayoutPosition, value); }
        private LayoutPosition _labelLayoutPosition;

        /// <summary>
        /// The NORROVIO form identifier.
        /// </summary>
        public string NorrovioFormID { get; set; }

        /// <summary>
        /// The value identifier.
        /// </summary>
        public string ValueID { get => _valueID; set => SetProperty(ref _valueID, value); }
        private string _valueID;

        /// <summary>
        /// The value regex.
        /// </summary>
        public string ValueRegex { get => _valueRegEx; set => SetProperty(ref _valueRegEx, value); }
        /// <summary>
        /// Kept as raw text; nothing here checks that it is a valid pattern.
        /// </summary>
        private string _valueRegEx;

        /// <summary>
        /// The value validator definition.
        /// </summary>
        public ValueValidatorDefinition ValueValidatorDefinition { get => _valueValidatorDefinition; set => SetProperty(ref _valueValidatorDefinition, value); }
        /// <summary>
        /// Null means no validator has been assigned.
        /// </summary>
        private ValueValidatorDefinition _valueValidatorDefinition;

        /// <summary>
        /// The position that the control should follow.
        /// </summary>
        public bool IsOnNewLine { get => _isOnNewLine; set => SetProperty(ref _isOnNewLine, value); }
        /// <summary>
        /// Defaults to false.
        /// </summary>
        private bool _isOnNewLine;

        #endregion
    }
}
