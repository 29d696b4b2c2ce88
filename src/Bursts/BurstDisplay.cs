/*
 * Mutable display model for one burst: its id, its source, the UTC times of its first data point,
 * last data point and trigger, and a list of series that the constructor starts empty rather than
 * null.
 */
using System;
using System.Collections.Generic;

using Generic.Alarms.Types.Bursts;
using Generic.Alarms.Types.Sources;

namespace Garnovex.Alarms.Types.Bursts
{
    public class BurstDisplay : IBurstDisplay
    {
        public string Id { get; set; }
        public DateTime FirstDataPointTimeUtc { get; set; }
        public DateTime LastDataPointTimeUtc { get; set; }
        public DateTime TriggerTimeUtc { get; set; }
        public ISource Source { get; set; }
        public List<IBurstSeriesDisplay> Series { get; set; }

        public BurstDisplay()
        {
            Series = new List<IBurstSeriesDisplay>();
        }
    }
}
