/*
 * Marked as the factory production target for IWebAlarmConfigurationProvider, it reports alarm
 * processing as complete on every call and returns a freshly constructed AlarmProcessingStatus.
 */
using Framework.Dependencies;
using Generic.Alarms.Types.Configuration;

namespace Garnovex.Alarms.Types.Configuration
{
    [FactoryProductionTarget(typeof(IWebAlarmConfigurationProvider))]
    public class WebAlarmConfigurationProvider : IWebAlarmConfigurationProvider
    {
        public bool IsAlarmProcessingComplete()
        {
            return true;
        }

        public AlarmProcessingStatus GetAlarmProcessingStatus()
        {
            return new AlarmProcessingStatus();
        }
    }
}
