/*
 * Settable result of an annunciator status request, carrying the per-priority counts together with
 * the status filters and AND/OR flag used to produce them, the audible flags, and whether the
 * feature is enabled and the result valid.
 */
using System.Collections.Generic;
using Generic.Alarms.Types.AlarmStatus;
using Generic.Alarms.Types.Filters;
using Garnovex.Alarms.Types.Proto.AlarmEvents;

namespace Garnovex.Alarms.Types.AlarmStatus
{
    public class AlarmStatusDisplay : IAlarmStatusDisplay
    {
        public bool AudibleNotification { get; set; }
        public bool AudibleNotificationDisabled { get; set; }
        public IReadOnlyCollection<IAlarmStatusEntryDisplay> AlarmCounts { get; set; }

        public ActiveStatusFilter ActiveFilter { get; set; }

        public AcknowledgementStatusFilter AcknowledgementFilter { get; set; }

        public bool StatusCompareAnd { get; set; }

        public bool IsEnabled { get; set; }

        public bool IsValid { get; set; }

    }

}
