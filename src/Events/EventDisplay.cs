/*
 * Mutable view model for one alarm event: its id, the associated alarm id, event type, priority,
 * cause and effect texts with their values, source, UTC timestamp, and a time-quality type with a
 * microsecond figure; the constructor sets nothing.
 */
using System;
using Generic.Alarms.Types.Events;
using Generic.Alarms.Types.Sources;
using Generic.Alarms.Types.TimeQuality;

namespace Garnovex.Alarms.Types.Events
{
	public class EventDisplay : IEventDisplay
    {
        public string AssociatedAlarmId { get; set; }
        public EventType EventType { get; set; }
        public string Cause { get; set; }
        public string CauseValue { get; set; }
        public string Effect { get; set; }
        public string EffectValue { get; set; }
        public string Id { get; set; }
        public int Priority { get; set; }
        public ISource Source { get; set; }
        public DateTime TimestampUtc { get; set; }
        public TimeQualityType TimeQuality { get; set; }
        public int TimeQualityMicroseconds { get; set; }

        public EventDisplay()
        {
        }
    }
}
