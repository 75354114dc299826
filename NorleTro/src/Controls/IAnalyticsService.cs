/*
 * Abstracts event logging by event ID, either alone, with one named parameter, or with a
 * dictionary of parameters.
 */
using System.Collections.Generic;

namespace NorleTro.Controls
{
    public interface IAnalyticsService
    {
        void LogEvent(string eventId);

        void LogEvent(string eventId, string paramName, string value);

        void LogEvent(string eventId, IDictionary<string, string> parameters);
    }
}
