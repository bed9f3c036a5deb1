namespace Brirevia.Essentials.CareFabric.Cdm.Entities
{
    /// <summary>
    /// The summary of a client.
    /// </summary>
    public class ClientSummary
    {
        /// <summary>
        /// Gets or sets the client ID.
        /// </summary>
        public CareFabricID ClientID { get; set; }

        /// <summary>
        /// Gets or sets the client's name.
        /// </summary>
        public PersonName ClientName { get; set; }

        /// <summary>
        /// Gets or sets the date of birth (SDK date string).
        /// </summary>
        public string BirthDate { get; set; }

        /// <summary>
        /// Gets or sets the gender, e.g. "Female".
        /// </summary>
        public string GenderDescription { get; set; }

        /// <summary>
        /// Gets or sets the cell phone number.
        /// </summary>
        public PhoneNumber CellPhoneNumber { get; set; }

        /// <summary>
        /// Gets or sets the home phone number.
        /// </summary>
        public PhoneNumber HomePhoneNumber { get; set; }
    }
}
