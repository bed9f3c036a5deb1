namespace Brirevia.Essentials.CareFabric.Cdm.Entities
{
    /// <summary>
    /// The input of the GetEvvConfiguration message.
    /// </summary>
    public class GetEvvConfigurationInputPayload
    {
        /// <summary>
        /// Gets or sets the staff member ID.
        /// </summary>
        public CareFabricID StaffMemberID { get; set; }
    }
}
