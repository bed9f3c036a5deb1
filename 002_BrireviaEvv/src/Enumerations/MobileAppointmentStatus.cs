/*
 * Appointment states with explicit numbers; numeric order follows the names alphabetically.
 */
namespace Brirevia.Evv.Enumerations
{
    public enum MobileAppointmentStatus
    {
        Completed = 0,
        InProgress = 1,
        NotStartedLate = 2,
        NotStartedOnTime = 3,
        Submitted = 4,
        Transmitted = 5
    }
}
