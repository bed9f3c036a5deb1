using System;
using System.Collections.Generic;
using System.Text;
using Brirevia.Essentials.Enumerations;
using Brirevia.Essentials.Interfaces;

namespace Brirevia.Essentials.Rigging
{
    /// <summary>
    /// Extension methods used across the Brirevia libraries.
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// Returns the age in whole years of someone born on the given date, as of today.
        /// </summary>
        /// <param name="birthDate">The date of birth.</param>
        /// <returns>The age in years.</returns>
        public static int Age(this DateTime birthDate)
        {
            var today = DateTime.Today;
            var age = today.Year - birthDate.Year;

            if (birthDate.Date > today.AddYears(-age))
            {
                age--;
            }

            return age;
        }

        /// <summary>
        /// Returns the exception's type, message and stack trace, followed by those of its inner exceptions.
        /// </summary>
        /// <param name="exception">The exception.</param>
        /// <returns>A readable text of the exception.</returns>
        public static string ToFormattedString(this Exception exception)
        {
            var text = new StringBuilder();

            for (var current = exception; current != null; current = current.InnerException)
            {
                if (current != exception)
                {
                    text.AppendLine("--- Inner exception ---");
                }

                text.AppendLine($"{current.GetType().FullName}: {current.Message}");
                if (!string.IsNullOrWhiteSpace(current.StackTrace))
                {
                    text.AppendLine(current.StackTrace);
                }
            }

            return text.ToString().TrimEnd();
        }

        /// <summary>
        /// Returns the groups of key/value pairs as lines of text: each group name, then its pairs as "key: value".
        /// </summary>
        /// <param name="groups">The groups of key/value pairs.</param>
        /// <returns>A readable text of the groups.</returns>
        public static string ToFormattedString(this Dictionary<string, List<KeyValuePair<string, string>>> groups)
        {
            var text = new StringBuilder();

            foreach (var group in groups)
            {
                text.AppendLine(group.Key);
                foreach (var pair in group.Value ?? new List<KeyValuePair<string, string>>())
                {
                    text.AppendLine($"{pair.Key}: {pair.Value}");
                }

                text.AppendLine();
            }

            return text.ToString().TrimEnd();
        }

        /// <summary>
        /// Returns whether the response's status is <see cref="ExecutionStatus.Success"/>.
        /// </summary>
        /// <param name="response">The response.</param>
        /// <returns>True when the request succeeded.</returns>
        public static bool WasSuccessful(this IResponse response)
        {
            return response.Status == ExecutionStatus.Success;
        }

        /// <summary>
        /// Returns whether the response's status is <see cref="ExecutionStatus.Success"/>.
        /// </summary>
        /// <typeparam name="T">The type of the response value.</typeparam>
        /// <param name="response">The response.</param>
        /// <returns>True when the request succeeded.</returns>
        public static bool WasSuccessful<T>(this IResponse<T> response)
        {
            return response.Status == ExecutionStatus.Success;
        }
    }
}
