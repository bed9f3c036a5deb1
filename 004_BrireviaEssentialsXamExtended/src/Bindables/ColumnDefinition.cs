using Brirevia.Essentials.Enumerations;
using Brirevia.Essentials.Rigging;

namespace Brirevia.Essentials.Xam.Extended.Bindables
{
    /// <summary>
    /// Column definition.
    /// </summary>
    /// <seealso cref="BindableBase" />
    public class ColumnDefinition : BindableBase
    {
        #region Public Properties

        /// <summary>
        /// The type of control.
        /// </summary>
        public ControlType ControlType { get => _controlType; set => SetProperty(ref _controlType, value); }
        /// <summary>
        /// A new column takes the enum's default member until a value is assigned.
        /// </summary>
        private ControlType _controlType;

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
        /// Defaults to zero, so columns that never set an order share the same value and need
        /// another rule to break ties.
        /// </summary>
        private int _displayOrder;

        /// <summary>
        /// The field name.
        /// </summary>
        public string FieldName { get => _fieldName; set => SetProperty(ref _fieldName, value); }
        private string _fieldName;

        /// <summary>
        /// The header caption.
        /// </summary>
        public string HeaderCaption { get => _headerCaption; set => SetProperty(ref _headerCaption, value); }
        private string _headerCaption;

        /// <summary>
        /// The referential ID.
        /// </summary>
        public string ID { get => _id; set => SetProperty(ref _id, value); }
        /// <summary>
        /// This identifier has no uniqueness check here; two columns may carry the same ID.
        /// </summary>
        private string _id;

        /// <summary>
        /// Specifies whether the column is filterable.
        /// </summary>
        public bool IsFilterable { get => _isFilterable; set => SetProperty(ref _isFilterable, value); }
        private bool _isFilterable;

        /// <summary>
        /// Specifies whether the column is sortable.
        /// </summary>
        public bool IsSortable { get => _isSortable; set => SetProperty(ref _isSortable, value); }
        private bool _isSortable;

        /// <summary>
        /// Specifies whether the column is visible.
        /// </summary>
        public bool IsVisible { get => _isVisible; set => SetProperty(ref _isVisible, value); }
        /// <summary>
        /// Defaults to false, so a column that is built in code stays hidden until this is set to
        /// true.
        /// </summary>
        private bool _isVisible;

        /// <summary>
        /// The width in star units.
        /// </summary>
        public int WidthInStarUnits { get => _widthInStarUnits; set => SetProperty(ref _widthInStarUnits, value); }
        /// <summary>
        /// Stored as a whole number, so fractional star widths cannot be expressed; zero is the
        /// default and no range is enforced.
        /// </summary>
        private int _widthInStarUnits;

        #endregion
    }
}
