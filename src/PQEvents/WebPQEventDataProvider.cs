using System;
using System.Collections.Generic;
using Framework.Dependencies;
using Generic.Alarms.Types.PQEvents;

namespace Garnovex.Alarms.Types.PQEvents
{
    /// <summary>
    /// Data provider for power quality events
    /// </summary>
    [FactoryProductionTarget(typeof(IWebPQEventDataProvider))]
    public class WebPQEventDataProvider : IWebPQEventDataProvider
    {
        /// <summary>
        /// Get power quality event associated with the pq event id.
        /// </summary>
        /// <param name="pqEventId">PQ event id</param>
        /// <returns>A PQEventDisplay</returns>
        public IPQEventDisplay GetPQEventDisplays(string pqEventId)
        {
            // Every single-event lookup here returns null, so callers must handle null.
            return null;
        }

        /// <summary>
        /// No representative event is ever found; this always returns null.
        /// </summary>
        public IPQEventDisplay GetRepresentativePQEvent(string incidentId)
        {
            return null;
        }

        /// <summary>
        /// Get power quality events associated with the incident id.
        /// </summary>
        /// <param name="incidentId">Incident id</param>
        /// <returns>A collection of PQEventDisplay</returns>
        public IReadOnlyCollection<IPQEventDisplay> GetPQEventsByIncidentId(string incidentId)
        {
            // Collection lookups return empty lists, never null, whatever the id.
            return new List<IPQEventDisplay>();
        }

        /// <summary>
        /// Get power quality events associated with the pq event ids.
        /// </summary>
        /// <param name="pqEventIds">PQ event ids</param>
        /// <returns>A collection of PQEventDisplay</returns>
        public IReadOnlyCollection<IPQEventDisplay> GetPQEvents(IReadOnlyCollection<string> pqEventIds)
        {
            return new List<IPQEventDisplay>();
        }

        /// <summary>
        /// Gets high speed transient information.
        /// </summary>
        /// <param name="triggerTimestampUtc"></param>
        /// <param name="sourceSystemName"></param>
        /// <returns></returns>
        public IHighSpeedTransientInformation GetHighSpeedTransientInfo(DateTime triggerTimestampUtc, string sourceSystemName)
        {
            // Always null whatever the timestamp or source name.
            return null;
        }
    }
}
