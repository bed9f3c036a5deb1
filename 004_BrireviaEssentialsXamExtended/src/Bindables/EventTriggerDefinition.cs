namespace Brirevia.Essentials.Xam.Extended.Bindables
{
    /// <summary>
    /// Event trigger definition.
    /// </summary>
    /// <seealso cref="T:Brirevia.Essentials.Xam.Extended.Bindables.TriggerDefinitionBase" />
    public class EventTriggerDefinition : TriggerDefinitionBase
    {
        #region Public Properties

        /// <summary>
        /// Name of the event.
        /// </summary>
        public string EventName { get => _eventName; set => SetProperty(ref _eventName, value); }
        /// <summary>
        /// Held as plain text and not checked against any real event name here.
        /// </summary>
        private string _eventName;

        #endregion
    }
}
