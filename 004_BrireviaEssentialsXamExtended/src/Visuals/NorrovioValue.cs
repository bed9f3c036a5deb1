using System.ComponentModel;
using Brirevia.Essentials.Xam.Extended.Bindables;
using Brirevia.Essentials.Xam.Extended.Rigging;

namespace Brirevia.Essentials.Xam.Extended.Visuals
{
    /// <summary>
    /// Wraps one <see cref="Bindables.ObservableValue"/> of a form and reports changes of its value.
    /// </summary>
    public class NorrovioValue
    {
        /// <summary>
        /// Wraps <paramref name="observableValue"/>.
        /// </summary>
        public NorrovioValue(ObservableValue observableValue)
        {
            ObservableValue = observableValue;
            ObservableValue.PropertyChanged += OnObservableValuePropertyChanged;
        }

        /// <summary>
        /// True while the value differs from the original value.
        /// </summary>
        public bool IsDirty => !Equals(ObservableValue.Value, ObservableValue.OriginalValue);

        /// <summary>
        /// Called each time the value changes.
        /// </summary>
        public ValueCommandDelegate<NorrovioValue> NorrovioFormValueChanged { get; set; }

        /// <summary>
        /// The wrapped value, which the form's controls bind to.
        /// </summary>
        public ObservableValue ObservableValue { get; }

        private void OnObservableValuePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Bindables.ObservableValue.Value))
                NorrovioFormValueChanged?.Invoke(this);
        }
    }
}
