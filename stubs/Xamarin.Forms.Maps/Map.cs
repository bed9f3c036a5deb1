// Stand-in for Xamarin.Forms.Maps' Map: a view that keeps the region it shows and its pins. No map is drawn.
using System.Collections.Generic;

namespace Xamarin.Forms.Maps
{
    /// <summary>
    /// A map.
    /// </summary>
    public class Map : View
    {
        /// <summary>
        /// Creates a map showing the platform's default region.
        /// </summary>
        public Map()
        {
        }

        /// <summary>
        /// Creates a map showing <paramref name="region"/>.
        /// </summary>
        public Map(MapSpan region)
        {
            VisibleRegion = region;
        }

        /// <summary>
        /// Whether the user's own place is marked.
        /// </summary>
        public bool IsShowingUser { get; set; }

        /// <summary>
        /// How the map is drawn.
        /// </summary>
        public MapType MapType { get; set; }

        /// <summary>
        /// The marked places.
        /// </summary>
        public IList<Pin> Pins { get; } = new List<Pin>();

        /// <summary>
        /// The region shown; null until one is given.
        /// </summary>
        public MapSpan VisibleRegion { get; private set; }

        /// <summary>
        /// Shows <paramref name="region"/>.
        /// </summary>
        public void MoveToRegion(MapSpan region)
        {
            VisibleRegion = region;
        }
    }
}
