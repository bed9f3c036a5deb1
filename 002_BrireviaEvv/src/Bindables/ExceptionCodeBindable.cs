/*
 * Presents one coded entry as a selectable list item: DisplayName reads the entry's display name
 * and gives null when there is no entry, IsSelected raises a change notice whenever it is set, and
 * the select command comes from the caller.
 */
using System.Windows.Input;
using Brirevia.Essentials.CareFabric.Cdm.Entities;
using Brirevia.Essentials.Rigging;

namespace Brirevia.Evv.Bindables
{
    public class ExceptionCodeBindable : BindableBase
    {
        /// <summary>
        /// Setting this field raises no change notice, so a bound DisplayName does not refresh when
        /// the entry is replaced.
        /// </summary>
        private CodedEntry exceptionReasonCodedEntry;
        private bool isSelected;

        public ExceptionCodeBindable(CodedEntry codedEntry, ICommand selectCommand)
        {
            ExceptionReasonCodedEntry = codedEntry;
            SelectCommand = selectCommand;
        }

        public string DisplayName => ExceptionReasonCodedEntry?.DisplayName;

        public CodedEntry ExceptionReasonCodedEntry
        {
            get => exceptionReasonCodedEntry;
            set => exceptionReasonCodedEntry = value;
        }

        public ICommand SelectCommand { get; }

        #region INotifyPropertyChanged implementation
        public bool IsSelected
        {
            get => isSelected;
            set
            {
                isSelected = value;
                OnPropertyChanged(nameof(IsSelected));
            }
        }

        #endregion INotifyPropertyChanged implementation

        #region Private Methods
        
        private void OnToggleSelected()
        {
            // Passes the wrapped entry as the command parameter, and does nothing when no command
            // was supplied.
            SelectCommand?.Execute(ExceptionReasonCodedEntry);
        }
        #endregion Private Methods
    }
}
