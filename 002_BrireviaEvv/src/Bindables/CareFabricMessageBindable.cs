/*
 * Wraps a CareFabricMessage for display, turning its dates, status and names into strings, a color
 * and flags that views can bind to. Each property reads the wrapped message directly and tolerates
 * a null message by returning null, default flags or " : " text.
 */
using Brirevia.Essentials.Enumerations;
using Brirevia.Essentials.Rigging;
using Brirevia.Evv.Rigging;
using Xamarin.Forms;


namespace Brirevia.Evv.Bindables
{
    public class CareFabricMessageBindable : BindableBase
    {
        private readonly CareFabricMessage careFabricMessage;

        public CareFabricMessageBindable(CareFabricMessage careFabricMessage)
        {
            this.careFabricMessage = careFabricMessage;
        }

        public string CreatedDate => careFabricMessage == null ? null :
                    careFabricMessage.CreatedDateTime.ToLocalTime().ToString("M/d/yyyy hh:mm:ss tt");

        public string Description => careFabricMessage?.Description;

        /// <summary>
        /// LastTransmittedDateTime.Value is only read once WasTransmitted has confirmed it is
        /// non-null.
        /// </summary>
        public string LastTransmittedDate => !WasTransmitted ? null :
            careFabricMessage == null ? null :
                    careFabricMessage.LastTransmittedDateTime.Value.ToLocalTime().ToString("M/d/yyyy h:mm:ss tt");

        /// <summary>
        /// For a message never transmitted, the status part is null, so the result starts with " :
        /// ".
        /// </summary>
        public string LastTransmittedMessage => $"{LastTransmittedStatus} : {careFabricMessage?.LastTransmittedStatusMessage}";

        public string LastTransmittedStatus => !(careFabricMessage?.LastTransmittedDateTime).HasValue ? null :
            careFabricMessage == null ? null : careFabricMessage.LastTransmittedStatus.ToString();
        public string MessageName => $"{careFabricMessage?.MessageType} : {careFabricMessage?.MessageName}";

        /// <summary>
        /// Red marks a message that has had at least one transmission attempt, and yellow one that
        /// was never tried, including a null message.
        /// </summary>
        public Color QueuedStatusColor => careFabricMessage?.LastTransmittedDateTime != null ? Color.Red : Color.Yellow;

        /// <summary>
        /// True only for a message that was sent at least once and whose last status is not
        /// Completed.
        /// </summary>
        public bool ShowLastTransmissionDetails => WasTransmitted && !WasLastTransmissionSuccessful;

        public bool WasLastTransmissionSuccessful => careFabricMessage?.LastTransmittedStatus == ExecutionStatus.Completed;

        public bool WasTransmitted => careFabricMessage?.LastTransmittedDateTime != null;
    }
}
