namespace Brirevia.Essentials.CareFabric.Cdm.Entities
{
    /// <summary>
    /// The ID of a CareFabric record within a scope.
    /// </summary>
    public class CareFabricID
    {
        /// <summary>
        /// This is the default constructor.
        /// </summary>
        public CareFabricID()
        {
        }

        /// <summary>
        /// This constructor sets the ID.
        /// </summary>
        /// <param name="id">The ID.</param>
        public CareFabricID(string id)
        {
            ID = id;
        }

        /// <summary>
        /// This constructor sets every part of the ID.
        /// </summary>
        /// <param name="humanReadableValue">The value shown to people, or null when there is none.</param>
        /// <param name="id">The ID.</param>
        /// <param name="scopeID">The scope the ID belongs to.</param>
        public CareFabricID(string humanReadableValue, string id, string scopeID)
        {
            HumanReadableValue = humanReadableValue;
            ID = id;
            ScopeID = scopeID;
        }

        /// <summary>
        /// Gets or sets the value shown to people in place of the ID, when there is one.
        /// </summary>
        public string HumanReadableValue { get; set; }

        /// <summary>
        /// Gets or sets the ID.
        /// </summary>
        public string ID { get; set; }

        /// <summary>
        /// Gets or sets the scope the ID belongs to.
        /// </summary>
        public string ScopeID { get; set; }
    }
}
