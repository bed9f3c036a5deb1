using System;
using System.Globalization;

namespace Brirevia.Essentials.CareFabric.Sdk.Rigging
{
    /// <summary>
    /// Converts dates to and from the CareFabric SDK date strings: ISO-8601 text written in UTC,
    /// e.g. "2024-03-05T14:30:00.000Z".
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// Parses an SDK date string into local time.
        /// </summary>
        /// <param name="value">The SDK date string.</param>
        /// <returns>The local date and time, or null when the text is null, blank or unreadable.</returns>
        public static DateTime? ToDateTimeFromSdkString(this string value)
        {
            return value.ToDateTimeOffsetFromSdkString()?.LocalDateTime;
        }

        /// <summary>
        /// Parses an SDK date string into a date and time with the local offset.
        /// </summary>
        /// <param name="value">The SDK date string.</param>
        /// <returns>The date and time at the local offset, or null when the text is null, blank or unreadable.</returns>
        public static DateTimeOffset? ToDateTimeOffsetFromSdkString(this string value)
        {
            // Text without an offset is taken as UTC, as the SDK writes it.
            if (DateTimeOffset.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AllowWhiteSpaces, out var result))
            {
                return result.ToLocalTime();
            }

            return null;
        }

        /// <summary>
        /// Writes a date as an SDK date string in UTC. An unspecified kind is taken as local time.
        /// </summary>
        /// <param name="value">The date and time.</param>
        /// <param name="includeMilliseconds">False to write whole seconds, as for ranges and user-entered times.</param>
        /// <returns>The SDK date string.</returns>
        public static string ToSdkUtcString(this DateTime value, bool includeMilliseconds = true)
        {
            return new DateTimeOffset(value.ToUniversalTime()).ToSdkUtcString(includeMilliseconds);
        }

        /// <summary>
        /// Writes a date as an SDK date string in UTC. An unspecified kind is taken as local time.
        /// </summary>
        /// <param name="value">The date and time.</param>
        /// <param name="includeMilliseconds">False to write whole seconds, as for ranges and user-entered times.</param>
        /// <returns>The SDK date string, or null when the value is null.</returns>
        public static string ToSdkUtcString(this DateTime? value, bool includeMilliseconds = true)
        {
            return value?.ToSdkUtcString(includeMilliseconds);
        }

        /// <summary>
        /// Writes a date as an SDK date string in UTC.
        /// </summary>
        /// <param name="value">The date and time.</param>
        /// <param name="includeMilliseconds">False to write whole seconds, as for ranges and user-entered times.</param>
        /// <returns>The SDK date string.</returns>
        public static string ToSdkUtcString(this DateTimeOffset value, bool includeMilliseconds = true)
        {
            return value.UtcDateTime.ToString(includeMilliseconds ? "yyyy-MM-dd'T'HH:mm:ss.fff'Z'" : "yyyy-MM-dd'T'HH:mm:ss'Z'", CultureInfo.InvariantCulture);
        }
    }
}
