/*
 * One annunciator bucket: a priority key, how many definitions fell in it, and whether shown.
 */
using Generic.Alarms.Types.AlarmStatus;

namespace Garnovex.Alarms.Types.AlarmStatus
{
    public class AlarmStatusEntryDisplay : IAlarmStatusEntryDisplay
    {
        public string Key { get; set; }
        public int Count { get; set; }
        public bool Visible { get; set; }
    }
}
