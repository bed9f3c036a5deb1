using System.Collections.Generic;

namespace Brirevia.Essentials.CareFabric.Cdm.Entities
{
    /// <summary>
    /// A named group of type/value pairs.
    /// </summary>
    public class TypeValuePairGroup
    {
        /// <summary>
        /// Gets or sets the name of the group.
        /// </summary>
        public string GroupName { get; set; }

        /// <summary>
        /// Gets or sets the pairs of the group.
        /// </summary>
        public List<TypeValuePair> TypeValuePairs { get; set; }
    }
}
