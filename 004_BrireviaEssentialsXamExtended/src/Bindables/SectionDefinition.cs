using System.Collections.ObjectModel;
using Brirevia.Essentials.Rigging;

namespace Brirevia.Essentials.Xam.Extended.Bindables
{
    /// <summary>
    /// Section definition.
    /// </summary>
    /// <seealso cref="BindableBase" />
    public class SectionDefinition : BindableBase
    {
        #region Public Properties

        /// <summary>
        /// the bottom margin
        /// </summary>
        public int BottomMargin { get => _bottomMargin; set => SetProperty(ref _bottomMargin, value); }
        /// <summary>
        /// Whole numbers with no range check; negative values are stored as given.
        /// </summary>
        private int _bottomMargin;

        /// <summary>
        /// The control definitions.
        /// </summary>
        public ObservableCollection<ControlDefinitionBase> ControlDefinitions { get => _controlDefinitions; set => SetProperty(ref _controlDefinitions, value); }
        /// <summary>
        /// Holds the abstract base type, so any derived control definition can be placed in the
        /// list.
        /// </summary>
        private ObservableCollection<ControlDefinitionBase> _controlDefinitions;

        /// <summary>
        /// The display order.
        /// </summary>
        public int DisplayOrder { get => _displayOrder; set => SetProperty(ref _displayOrder, value); }
        /// <summary>
        /// Defaults to zero, so sections that never set an order tie with one another.
        /// </summary>
        private int _displayOrder;

        /// <summary>
        /// The identifier.
        /// </summary>
        public string ID { get => _id; set => SetProperty(ref _id, value); }
        private string _id;

        /// <summary>
        /// Specifies whether the section is collapsible.
        /// </summary>
        public bool IsCollapsible { get => _isCollapsible; set => SetProperty(ref _isCollapsible, value); }
        /// <summary>
        /// Independent of the collapsed flag below; nothing here stops a section from being
        /// initially collapsed while not collapsible.
        /// </summary>
        private bool _isCollapsible;

        /// <summary>
        /// Specifies whether the section is enabled.
        /// </summary>
        public bool IsEnabled { get => _isEnabled; set => SetProperty(ref _isEnabled, value); }
        private bool _isEnabled;

        /// <summary>
        /// Specifies whether the section should be initially collapsed.
        /// </summary>
        public bool IsInitiallyCollapsed { get => _isInitiallyCollapsed; set => SetProperty(ref _isInitiallyCollapsed, value); }
        /// <summary>
        /// Defaults to false, so a section starts expanded unless this is set.
        /// </summary>
        private bool _isInitiallyCollapsed;

        /// <summary>
        /// Determines if the section is visible.
        /// </summary>
        public bool IsVisible { get => _isVisible; set => SetProperty(ref _isVisible, value); }
        /// <summary>
        /// Defaults to false, so a section built in code is hidden until this is set.
        /// </summary>
        private bool _isVisible;

        /// <summary>
        /// The left margin.
        /// </summary>
        public int LeftMargin { get => _leftMargin; set => SetProperty(ref _leftMargin, value); }
        /// <summary>
        /// Whole numbers with no range check, the same as the bottom margin.
        /// </summary>
        private int _leftMargin;

        /// <summary>
        /// The right margin.
        /// </summary>
        public int RightMargin { get => _rightMargin; set => SetProperty(ref _rightMargin, value); }
        private int _rightMargin;

        /// <summary>
        /// The section title.
        /// </summary>
        public string Title { get => _title; set => SetProperty(ref _title, value); }
        private string _title;

        /// <summary>
        /// The top margin.
        /// </summary>
        public int TopMargin { get => _topMargin; set => SetProperty(ref _topMargin, value); }
        /// <summary>
        /// Whole numbers with no range check, the same as the other margins.
        /// </summary>
        private int _topMargin;

        #endregion
    }
}
