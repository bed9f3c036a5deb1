/*
 * Picks the data source a local data call targets; numbers are explicit.
 */
namespace Brirevia.Evv.Enumerations
{
    public enum DataSourceType
    {
        App = 0,
        Messages = 1,
        System = 2,
    }
}
