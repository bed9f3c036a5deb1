using System;
using System.Collections.Generic;
using Brirevia.Essentials.Rigging;

namespace Brirevia.Essentials.Xam.Events
{
    /// <summary>
    /// Describes a page view: which page, how it went and how long it was shown.
    /// </summary>
    public class PageViewedEventArgs : EventArgs
    {
        public PageViewedEventArgs(string pageName, string description, double durationInSeconds, List<LogParameter> logParameters = null)
        {
            PageName = pageName;
            Description = description;
            DurationInSeconds = durationInSeconds;
            LogParameters = logParameters;
        }

        public string Description { get; }

        public double DurationInSeconds { get; }

        public List<LogParameter> LogParameters { get; }

        public string PageName { get; }
    }
}
