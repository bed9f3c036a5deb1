namespace Brirevia.Essentials.CareFabric.Cdm.Entities
{
    /// <summary>
    /// The output of the GetStaffMember message.
    /// </summary>
    public class GetStaffMemberOutputPayload
    {
        /// <summary>
        /// Gets or sets the staff member.
        /// </summary>
        public StaffMember SelectedStaffMember { get; set; }
    }
}
