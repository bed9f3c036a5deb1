namespace Brirevia.Essentials.CareFabric.Cdm.Entities
{
    /// <summary>
    /// The input of the GetStaffMember message.
    /// </summary>
    public class GetStaffMemberInputPayload
    {
        /// <summary>
        /// Gets or sets the staff member ID.
        /// </summary>
        public CareFabricID RequestedStaffMemberID { get; set; }
    }
}
