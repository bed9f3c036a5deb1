/*
 * Distance units; values are implicit, so reordering members renumbers them.
 */
namespace Brirevia.Evv.Enumerations
{
    public enum DistanceType
    {
        Feet,
        KiloMeter,
        Meter,
        NauticalMile,
        Mile
    }
}
