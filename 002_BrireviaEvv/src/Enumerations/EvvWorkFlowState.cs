namespace Brirevia.Evv.Enumerations
{
    /// <summary>
    /// The step a stored EvvVisit has reached; the names are the values of its "WorkFlowStep" extended attribute.
    /// </summary>
    public enum EvvWorkFlowState
    {
        InProgress,
        ClockOut,
        Validate
    }
}
