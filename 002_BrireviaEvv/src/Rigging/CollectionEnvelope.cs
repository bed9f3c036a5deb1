/*
 * Wraps a list under an Items property; the constructor stores the given list itself, not a copy.
 */
using System.Collections.Generic;

namespace Brirevia.Evv.Rigging
{
	public class CollectionEnvelope<T>
	{
		public CollectionEnvelope(IList<T> items)
		{
			Items = items;
		}

		public IList<T> Items { get; set; }
	}
}
