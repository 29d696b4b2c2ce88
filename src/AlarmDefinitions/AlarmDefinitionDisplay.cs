/*
 * Settable holder for one alarm definition's summary data behind IAlarmDefinitionDisplay, with no
 * logic beyond a creation timestamp.
 */
using System;
using Generic.Alarms.Types.AlarmDefinitions;
using Generic.Alarms.Types.Sources;

namespace Garnovex.Alarms.Types.AlarmDefinitions
{
    public class AlarmDefinitionDisplay : IAlarmDefinitionDisplay
    {
        public string Id { get; set; }

        public ISource Source { get; set; }

        public string Type { get; set; }

        public string DisplayName { get; set; }

        public bool IsActive { get; set; }

        public DateTime FirstOccurrenceUTC { get; set; }

        public DateTime LastOccurrenceUTC { get; set; }

        public DateTime LastAcknowledgementUTC { get; set; }

        public int Unacknowledged { get; set; }

        public int Occurrences { get; set; }

        public int Priority { get; set; }

        public DateTime LastModifiedUtc { get; set; }

        /// <summary>
        /// LastModifiedUtc starts as the UTC time this object was built, not any time from the
        /// alarm source, until a caller overwrites it.
        /// </summary>
        public AlarmDefinitionDisplay()
        {
            LastModifiedUtc = System.DateTime.UtcNow;
        }
    }
}
