/*
 * Exercises the incident data provider against backend answers arranged per test, checking how raw
 * incident records become display objects. The tests cover newest-first ordering with truncation
 * to MaxRecords, the what and where summary texts, alarm counts, duration, PQ event mapping,
 * translation through a written resource file, and lookups of alarm definition ids and power
 * quality classifications. TestBackend.Answer runs first in each test because it loads the sample
 * data, clears recorded calls, resets settings and sets the current user.
 */
using System.Linq;
using Framework.Dependencies;
using Garnovex.Alarms.Types.Incidents;
using Generic.Alarms.Types.Incidents;
using Generic.Alarms.Types.PQEvents;
using Xunit;

namespace Garnovex.Alarms.Types.Tests
{
    public class IncidentTests
    {
        private static IWebIncidentDataProvider Provider => ObjectFactory.Resolve<IWebIncidentDataProvider>();

        [Fact]
        public void IncidentsAreNewestFirstWithSummaryTextsAndCounts()
        {
            // The GetIncidents entry pairs a request, a project with priorities 192 to 255, with
            // three unsorted records whose StartTimeUtc values are tick counts.
            var backend = TestBackend.Answer(@"{""AlarmEventWebService/GetIncidents"": [{""request"": {""Project"": ""Project1"", ""PriorityMin1"": 192, ""PriorityMax1"": 255}, ""responses"": [
                {""Id"": ""old"", ""StartTimeUtc"": ""1"", ""PQEvent"": {}},
                {""Id"": ""new"", ""StartTimeUtc"": ""100000000"", ""EndTimeUtc"": ""115000000"", ""PQEvent"": {""Id"": ""pq-1""},
                 ""Alarms"": [{""Type"": ""Breaker"", ""IsActive"": true}, {""Type"": ""Fuse"", ""IsUnacknowledged"": true}, {""Type"": ""Breaker"", ""IsUnacknowledged"": true}],
                 ""Sources"": [{""SystemName"": ""A""}, {""SystemName"": ""B""}, {""SystemName"": ""A""}]},
                {""Id"": ""middle"", ""StartTimeUtc"": ""2"", ""PQEvent"": {}, ""Sources"": [{""SystemName"": ""A""}]}]}]}");

            // Sorted by start time descending the records are new (100000000), middle (2), old
            // (1); MaxRecords 2 drops old.
            var incidents = Provider.GetIncidentDisplays(new IncidentFilter { MaxRecords = 2, PriorityFilter = { "high" } }, 0).Cast<IncidentDisplay>().ToList();

            Assert.Equal(new[] { "new", "middle" }, incidents.Select(i => i.Id));
            // Three alarms grouped by type give two Breaker and one Fuse, with the plural only
            // where the count exceeds one.
            Assert.Equal("2 Breaker Alarms, 1 Fuse Alarm", incidents[0].WhatSummaryText);
            // Sources A, B, A count as two distinct devices, so a device count is shown; a single
            // source, as in middle, shows its system name.
            Assert.Equal("2 Devices", incidents[0].WhereSummaryText);
            Assert.Equal("A", incidents[1].WhereSummaryText);
            Assert.Equal(1, incidents[0].NumberOfActiveAlarms);
            Assert.Equal(2, incidents[0].NumberOfUnacknowledgedAlarms);
            // End minus start is 15000000 ticks; at 10000 ticks per millisecond that is 1500 ms.
            Assert.Equal(1500, incidents[0].DurationMs);
            Assert.Equal("pq-1", ((PQEvents.PQEventDisplay)incidents[0].PQEvent).Id);
            // An empty PQEvent object with no Id maps to no PQ event at all.
            Assert.Null(incidents[1].PQEvent);
            // The whole list costs a single backend call.
            Assert.Single(backend.Calls);
        }

        [Fact]
        public void AnIncidentWithoutPQEventMapsWithNoPQEvent()
        {
            TestBackend.Answer(@"{""AlarmEventWebService/GetIncidents"": [{""responses"": [
                {""Id"": ""sag"", ""StartTimeUtc"": ""2"", ""PQEvent"": {""Id"": ""pq-1""}},
                {""Id"": ""load-shed"", ""StartTimeUtc"": ""1"", ""Alarms"": [{""Type"": ""Breaker""}], ""Sources"": [{""SystemName"": ""A""}]}]}]}");

            var incidents = Provider.GetIncidentDisplays(new IncidentFilter { MaxRecords = 5 }, 0).Cast<IncidentDisplay>().ToList();

            Assert.Equal(new[] { "sag", "load-shed" }, incidents.Select(i => i.Id));
            Assert.Equal("pq-1", incidents[0].PQEventId);
            Assert.Null(incidents[1].PQEventId);
            Assert.Null(incidents[1].PQEvent);
            // A single alarm takes the singular form.
            Assert.Equal("1 Breaker Alarm", incidents[1].WhatSummaryText);
        }

        [Fact]
        public void SummaryTextsAndClassificationGroupsAreTranslated()
        {
            TestBackend.Answer();
            // Writes French texts into the AlarmClassifications resource set under the per-test
            // data folder; the _Multiple_2 key takes a count and a type name, the _Multiple_1 key
            // only a count.
            TestBackend.Strings("AlarmClassifications", @"{""ACLS_AlarmType_ALM_SAG_VOLTAGE"": ""Creux"", ""ACLS_General_Alarms_Multiple_2"": ""{0} alarmes {1}"",
                ""ACLS_General_DeviceCount_Multiple_1"": ""{0} appareils"", ""ACLS_IncidentType_IN_SAG"": ""Creux de tension""}");

            var incident = (IncidentDisplay)Provider.GetIncidentDisplay("incident-1");
            var groups = Provider.GetIncidentClassificationData().ToList();

            // The translated type name fills {1} and the count 2 fills {0}, so incident-1 in the
            // sample data carries two ALM_SAG_VOLTAGE alarms.
            Assert.Equal("2 alarmes Creux", incident.WhatSummaryText);
            Assert.Equal("2 appareils", incident.WhereSummaryText);
            Assert.Equal(DDDDirection.Upstream, incident.DDDDirection);
            // Groups come back in this order, and the first group's only type shows its translated
            // incident type name.
            Assert.Equal(new[] { "CAT_POWER_QUALITY", "CAT_EQUIPMENT" }, groups.Select(g => g.Key));
            Assert.Equal("Creux de tension", groups[0].Types.Single().DisplayName);
        }

        [Fact]
        public void UniqueDefinitionIdsAndPowerQualityClassificationsOfIncidents()
        {
            TestBackend.Answer();

            Assert.Equal(new[] { "def-1" }, Provider.GetIncidentUniqueAlarmDefinitionIds("incident-1"));
            // An unknown incident id gives an empty list rather than null or an exception.
            Assert.Empty(Provider.GetIncidentUniqueAlarmDefinitionIds("incident-9"));
            Assert.Empty(Provider.GetIncidentPowerQualityClassifications());
        }
    }
}
