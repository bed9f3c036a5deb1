/*
 * Names of events passed between parts of the app. Each value is its own identifier through
 * nameof, so renaming a constant also changes the string that senders and subscribers must match.
 */
namespace Brirevia.Evv.Constants
{
    public static class AppMessagingCenterEventNames
    {
        public const string DisplayClockOutVisual = nameof(DisplayClockOutVisual);
        public const string ForceLogout = nameof(ForceLogout);
        public const string BrireviaLoggerSendLogs = nameof(BrireviaLoggerSendLogs);
        public const string QueuedMessagesTransmitted = nameof(QueuedMessagesTransmitted);
        public const string RefreshAccessTokenIfExpired = nameof(RefreshAccessTokenIfExpired);
        public const string StartAutoLogoutTimer = nameof(StartAutoLogoutTimer);
        public const string StopAutoLogoutTimer = nameof(StopAutoLogoutTimer);
        public const string UserInteractionOccurred = nameof(UserInteractionOccurred);
    }
}
