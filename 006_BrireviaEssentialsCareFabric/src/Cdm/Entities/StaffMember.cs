namespace Brirevia.Essentials.CareFabric.Cdm.Entities
{
    /// <summary>
    /// A staff member.
    /// </summary>
    public class StaffMember
    {
        /// <summary>
        /// Gets or sets the staff member ID.
        /// </summary>
        public CareFabricID StaffMemberID { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public PersonName Name { get; set; }
    }
}
