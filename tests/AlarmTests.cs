using System.Linq;
using Framework.Dependencies;
using Garnovex.Alarms.Types.Alarms;
using Garnovex.Alarms.Types.Sources;
using Generic.Alarms.Types.Alarms;
using Xunit;

namespace Garnovex.Alarms.Types.Tests
{
    public class AlarmTests
    {
        [Fact]
        public void AlarmsComeFromTheBackendNewestFirstCutToMaxRecords()
        {
            var backend = TestBackend.Answer();

            var alarms = ObjectFactory.Resolve<IWebAlarmDataProvider>().GetAlarms(new AlarmFilter { MaxRecords = 3 }, 0).Cast<AlarmDisplay>().ToList();

            Assert.Equal(new[] { "alarm-2", "alarm-3", "alarm-1" }, alarms.Select(a => a.Id));
            Assert.Equal("America/New_York", ((Source)alarms[2].Source).IanaTimeZoneName);
            Assert.Contains("\"Project\": \"Project1\"", backend.Calls.Single());
        }
    }
}
