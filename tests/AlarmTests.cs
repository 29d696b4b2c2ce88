/*
 * Tests the alarm provider against the canned TestBackend. Alarms must be listed newest first and
 * cut to MaxRecords, with their sources and raw events attached. Named priority bands must become
 * the two priority ranges of the request. Classification groups must be built from categories and
 * translated. Paging of an incident's or a definition's alarms must start at page one. Lookups by
 * alarm id and by event id, and the list of power quality classifications, are checked as well.
 */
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
        private static IWebAlarmDataProvider Provider => ObjectFactory.Resolve<IWebAlarmDataProvider>();

        [Fact]
        public void AlarmsComeFromTheBackendNewestFirstCutToMaxRecords()
        {
            var backend = TestBackend.Answer();

            // Asking for 3 records gives all three default alarms, reordered newest first rather
            // than by id.
            var alarms = Provider.GetAlarms(new AlarmFilter { MaxRecords = 3 }, 0).Cast<AlarmDisplay>().ToList();

            Assert.Equal(new[] { "alarm-2", "alarm-3", "alarm-1" }, alarms.Select(a => a.Id));
            // Source is cast to the concrete Source type to reach the IANA time zone name.
            Assert.Equal("America/New_York", ((Source)alarms[2].Source).IanaTimeZoneName);
            Assert.Equal(new[] { "event-1", "event-2" }, alarms[2].RawEvents.Cast<Events.EventDisplay>().Select(e => e.Id));
            // Exactly one backend call is expected, and it must carry the project name.
            Assert.Contains("\"Project\": \"Project1\"", backend.Calls.Single());
        }

        [Fact]
        public void AlarmFilterSendsTheNamedPriorityBandsAsTwoRanges()
        {
            // The clutter band (0–63) and the high band (192–255) are not adjacent, so they must
            // be sent as two separate ranges. The canned answer is tied to those four bounds
            // together with MaxRecords 9.
            TestBackend.Answer(@"{""AlarmEventWebService/GetAlarms"": [{""request"": {""PriorityMin1"": 0, ""PriorityMax1"": 63, ""PriorityMin2"": 192, ""PriorityMax2"": 255, ""MaxRecords"": 9},
                ""responses"": [{""Id"": ""alarm-9""}]}]}");

            // The collection initializer adds both band names to the filter's existing
            // PriorityFilter list.
            var alarms = Provider.GetAlarms(new AlarmFilter { MaxRecords = 9, PriorityFilter = { "clutter", "high" } }, 0);

            Assert.Equal("alarm-9", ((AlarmDisplay)alarms.Single()).Id);
        }

        [Fact]
        public void ClassificationGroupsAreTranslatedWithPowerQualityAlwaysAndGeneralLast()
        {
            // ALM_B has no category. ALM_A appears twice, the second time with another category.
            TestBackend.Answer(@"{""AlarmEventWebService/GetAlarmDefinitionCategories"": [{""responses"": [
                {""Id"": ""ALM_A"", ""DisplayName"": ""A"", ""CategoryId"": ""CAT_VOLTAGE"", ""CategoryDisplayName"": ""Voltage""},
                {""Id"": ""ALM_B"", ""DisplayName"": ""B""},
                {""Id"": ""ALM_C"", ""DisplayName"": ""C"", ""CategoryId"": ""CAT_VOLTAGE"", ""CategoryDisplayName"": ""Voltage""},
                {""Id"": ""ALM_A"", ""DisplayName"": ""again"", ""CategoryId"": ""CAT_OTHER""}]}]}");
            // Category keys drop the "CAT_" prefix ("CAT_VOLTAGE" becomes
            // "ACLS_Category_VOLTAGE"), while type keys keep the whole id ("ALM_C" becomes
            // "ACLS_AlarmType_ALM_C").
            TestBackend.Strings("AlarmClassifications", @"{""ACLS_Category_VOLTAGE"": ""Tension"", ""ACLS_AlarmType_ALM_C"": ""Sea""}");

            var groups = Provider.GetAlarmClassificationData().ToList();

            // No CAT_OTHER group appears, so the second ALM_A is ignored after the first. The
            // power quality group is present though no type names it, and the general group comes
            // last.
            Assert.Equal(new[] { "CAT_VOLTAGE", "CAT_POWER_QUALITY", "CAT_GENERAL" }, groups.Select(g => g.Key));
            Assert.Equal("Tension", groups[0].DisplayName);
            // ALM_A keeps its backend name "A", since it has no translation and the duplicate
            // "again" does not replace it. ALM_C is translated to "Sea".
            Assert.Equal(new[] { "A", "Sea" }, groups[0].Types.Select(t => t.DisplayName));
            Assert.Empty(groups[1].Types);
            // The only type without a category, ALM_B, is the one placed in the general group.
            Assert.Equal("ALM_B", groups[2].Types.Single().Key);
        }

        [Fact]
        public void AlarmsOfIncidentsArePagedFromOneAndKeepOnlyTheAskedIncidents()
        {
            TestBackend.Answer();

            // The arguments are the page size and then the page number, counted from one. Page 2
            // of size 2 over the alarms of both incidents holds only the third, alarm-3.
            Assert.Equal(new[] { "alarm-3" }, Provider.GetAlarmsForIncidentData(new[] { "incident-1", "incident-2" }, 2, 2, false, false).Cast<AlarmDisplay>().Select(a => a.Id));
            // Limiting the request to incident-2 leaves alarm-2 on its first page.
            Assert.Equal(new[] { "alarm-2" }, Provider.GetAlarmsForIncidentData(new[] { "incident-2" }, 2, 1, false, false).Cast<AlarmDisplay>().Select(a => a.Id));
            // A null incident list applies no incident filter, so one page of size 5 holds all
            // three alarms.
            Assert.Equal(new[] { "alarm-1", "alarm-2", "alarm-3" }, Provider.GetAlarmsForIncidentData(null, 5, 1, false, false).Cast<AlarmDisplay>().Select(a => a.Id));
        }

        [Fact]
        public void AlarmsOfADefinitionArePagedFromOne()
        {
            TestBackend.Answer();

            // With page size 1, page 2 is the second alarm of def-1, which is alarm-3.
            Assert.Equal(new[] { "alarm-3" }, Provider.GetAlarmsForAlarmDefinitionData("def-1", 1, 2, false, false).Cast<AlarmDisplay>().Select(a => a.Id));
        }

        [Fact]
        public void AlarmByIdAndByEventIdAreTheBackendsAnswerToThatId()
        {
            TestBackend.Answer();

            var byId = (AlarmDisplay)Provider.GetAlarmById("alarm-1", true, true);
            var byEvent = (AlarmDisplay)Provider.GetAlarmByEventId("event-3", true, true);

            Assert.Equal("pq-1", byId.PQEventId);
            Assert.Equal(Generic.Alarms.Types.PQEvents.DDDDirection.Upstream, byId.DDDDirection);
            // The answer for event-3 is the alarm that contains it, alarm-2.
            Assert.Equal("alarm-2", byEvent.Id);
        }

        [Fact]
        public void PowerQualityClassificationsAreListed()
        {
            TestBackend.Answer();

            // The classification names are expected in this exact order.
            Assert.Equal(new[] { "Sag", "Swell", "Transient" }, Provider.GetAlarmPowerQualityClassifications());
        }
    }
}
