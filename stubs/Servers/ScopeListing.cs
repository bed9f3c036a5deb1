// Stands in for an agency scope as the scope validation hosts and the sign-in service know it (data/settings.json).
namespace Servers
{
    /// <summary>
    /// One scope: the environments that list it and the staff member who signs in with it.
    /// </summary>
    public class ScopeListing
    {
        /// <summary>Gets or sets the scope text, e.g. "Brirevia:AGENCY".</summary>
        public string Scope { get; set; }

        /// <summary>Gets or sets the environments listing the scope: Production, QA, Development.</summary>
        public List<string> Environments { get; set; } = new List<string>();

        /// <summary>Gets or sets the staff member ID that signs in with this scope (blank: the first staff member in staff.json).</summary>
        public string StaffMemberID { get; set; }
    }
}
