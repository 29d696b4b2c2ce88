/*
 * Settable holder for one acknowledgement behind IAcknowledgementDisplay, plus an internal alarm
 * definition id that code outside this assembly cannot reach.
 */
using System;
using Generic.Alarms.Types.Acknowledgements;

namespace Garnovex.Alarms.Types.Acknowlegements
{
    public class AcknowledgementDisplay : IAcknowledgementDisplay
    {
        public string Id { get; set; }
        public string Comment { get; set; }
        public string UserDisplayName { get; set; }
        public DateTime TimestampUtc { get; set; }

        internal string AlarmDefinitionIdForSampleOnly { get; set; }

    }
}
