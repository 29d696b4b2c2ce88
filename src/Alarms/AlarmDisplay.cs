/*
 * Settable holder for one alarm's data behind IAlarmDisplay, including optional raw events and
 * power-quality event details; its only behaviour is stamping LastModifiedUtc when an instance is
 * created.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Generic.Alarms.Types.Alarms;
using Generic.Alarms.Types.Events;
using Generic.Alarms.Types.PQEvents;
using Generic.Alarms.Types.Sources;
using Generic.Alarms.Types.TimeQuality;

namespace Garnovex.Alarms.Types.Alarms
{
    public class AlarmDisplay : IAlarmDisplay
    {
        public string Id { get; set; }
        public string AlarmDefinitionId { get; set; }
        public string IncidentId { get; set; }

        public string Type { get; set; }
        
        public ISource Source { get; set; }

        public string WhatSummaryText { get; set; }

        public string WhatDetailText { get; set; }

        public System.DateTime StartTimeUtc { get; set; }

        public System.DateTime EndTimeUtc { get; set; }

        /// <summary>
        /// These attributes only silence code-analysis naming warnings about the "Ms" suffix;
        /// DurationMs is a plain double with no link to StartTimeUtc or EndTimeUtc in this class.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId="Ms")]
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId="Ms")]
		public double DurationMs { get; set; }

        public int Priority { get; set; }

        public IReadOnlyCollection<IEventDisplay> RawEvents { get; set; }

        public string PQEventId { get; set; }

        public IPQEventDisplay PQEvent { get; set; }

        /// <summary>
        /// The same naming-warning suppression for the "DDD" prefix; the attribute has no effect at
        /// run time.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId="DDD")]
        public DDDDirection DDDDirection { get; set; }
        [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId="DDD")]
        public DDDConfidence DDDConfidence { get; set; }

        public bool IsActive { get; set; }

        public bool IsUnacknowledged { get; set; }

        public double LoadChangePercent { get; set; }

        public TimeQualityType TimeQuality { get; set; }

        public int TimeQualityMicroseconds { get; set; }

        public DateTime LastModifiedUtc { get; set; }

        /// <summary>
        /// LastModifiedUtc is the UTC construction time of this object, not any time taken from the
        /// alarm, until it is overwritten.
        /// </summary>
        public AlarmDisplay()
        {
            LastModifiedUtc = System.DateTime.UtcNow;
        }
    }
}
