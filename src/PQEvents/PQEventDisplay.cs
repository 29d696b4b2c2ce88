using System;
using Generic.Alarms.Types.PQEvents;
using Generic.Alarms.Types.Sources;

namespace Garnovex.Alarms.Types.PQEvents
{
    /// <summary>
    /// Represents a power quality event encapsulating information about the event.
    /// </summary>
    public class PQEventDisplay : IPQEventDisplay
    {
        /// <summary>
        /// Event type associated with the PQ event.
        /// </summary>
        public PQEventType EventType
        {
            // Plain data holder with no validation, so any combination of values can be set.
            get;
            set;
        }
        
        /// <summary>
        /// Unique identifier for the PQEventDisplay.
        /// </summary>
        public string Id
        {
            get;
            set;
        }

        /// <summary>
        /// Source of the PQEvent.
        /// </summary>
        public ISource Source
        {
            get;
            set;
        }

        /// <summary>
        /// Time of when the PQEvent begain in UTC.
        /// </summary>
        public DateTime StartTimestampUtc
        {
            get;
            set;
        }

        /// <summary>
        /// Time of when the PQEvent ended in UTC.
        /// </summary>
        public DateTime EndTimestampUtc
        {
            get;
            set;
        }

        /// <summary>
        /// Worst phase of the PQEvent.
        /// </summary>
        public string WorstPhase
        {
            get;
            set;
        }

        /// <summary>
        /// Worse duration (in seconds) of the PQEvent.
        /// </summary>
        public double WorstDuration
        {
            // Per the property's own description this value is in seconds, unlike the incident's
            // DurationMs.
            get;
            set;
        }

        /// <summary>
        /// Worst magnitude of the PQEvent.
        /// </summary>
        public double WorstMagnitude
        {
            get;
            set;
        }

        /// <summary>
        /// DDD direction of the PQEvent.
        /// </summary>
        public DDDDirection DDDDirection
        {
            // Direction and confidence are copied as given; the type does not check that they
            // agree.
            get;
            set;
        }

        /// <summary>
        /// Severity of a DDD event.
        /// </summary>
        public DDDConfidence DDDConfidence
        {
            get;
            set;
        }
    }
}
