/*
 * Tests paging, sorting and lookup modes of the waveform data provider. Bundles resolves the
 * provider, builds a filter from a lookup type, page, page size and id list, and reduces each
 * returned bundle to the id of its only series. Each assertion therefore compares waveform ids in
 * the order the provider returns them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Framework.Dependencies;
using Generic.Alarms.Types.Waveforms;
using Xunit;

namespace Garnovex.Alarms.Types.Tests
{
    public class WaveformTests
    {
        private static IEnumerable<string> Bundles(string lookup, int page, int size, params string[] ids) =>
            ObjectFactory.Resolve<IWebWaveformDataProvider>()
                .GetWaveformBundles(new WaveformFilter { LookupType = lookup, Ids = ids.ToList(), PageNumber = page, PageSize = size })
                .Select(b => b.Series.Single().WaveformId);

        [Fact]
        public void BundlesByWaveformIdsAreSortedByTriggerAndPagedFromOne()
        {
            TestBackend.Answer();

            // Page 0 with size 0 returns every bundle, sorted by trigger time, which puts wf-2
            // first.
            Assert.Equal(new[] { "wf-2", "wf-1" }, Bundles("waveformid", 0, 0, "wf-1", "wf-2"));
            // Pages count from one: page 2 of size 1 is the second bundle, wf-1.
            Assert.Equal(new[] { "wf-1" }, Bundles("waveformid", 2, 1, "wf-1", "wf-2"));
        }

        [Fact]
        public void BundlesByAlarmAndIncidentIdsAskEachIncidentInTurn()
        {
            var backend = TestBackend.Answer();

            Assert.Equal(new[] { "wf-1" }, Bundles("alarmid", 1, 10, "alarm-1"));
            // Two incident ids, each sent to the backend as its own call.
            Assert.Equal(new[] { "wf-2", "wf-1" }, Bundles("incidentid", 1, 10, "incident-1", "incident-2"));
            Assert.Empty(Bundles("pqeventid", 1, 10, "pq-1"));
            Assert.Empty(Bundles("other", 1, 10, "wf-1"));
            // Three calls: one for the alarm id and one for each incident id, so the pqeventid and
            // unknown lookup types reach the backend not at all.
            Assert.Equal(3, backend.Calls.Count);
        }

        [Fact]
        public void EqualTriggersAreOrderedByFirstThenLastPoint()
        {
            TestBackend.Answer(@"{""WaveformService/GetWaveformBundlesByWaveformIDs"": [{""responses"": [{""WaveformBundles"": [
                {""TimeOfFirstTriggerUtc"": ""5"", ""TimeOfFirstPointUtc"": ""2"", ""TimeOfLastPointUtc"": ""9"", ""Series"": [{""WaveformId"": ""c""}]},
                {""TimeOfFirstTriggerUtc"": ""5"", ""TimeOfFirstPointUtc"": ""2"", ""TimeOfLastPointUtc"": ""8"", ""Series"": [{""WaveformId"": ""b""}]},
                {""TimeOfFirstTriggerUtc"": ""5"", ""TimeOfFirstPointUtc"": ""1"", ""TimeOfLastPointUtc"": ""9"", ""Series"": [{""WaveformId"": ""a""}]}]}]}]}");

            // All triggers are 5, so a leads with first point 1, then b and c share first point 2
            // and are split by last point, 8 before 9.
            Assert.Equal(new[] { "a", "b", "c" }, Bundles("waveformid", 0, 0));
        }
    }
}
