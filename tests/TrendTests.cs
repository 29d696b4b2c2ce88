/*
 * Tests the data, trend item and trend layout providers resolved from the object factory.
 * Real-time and historical queries go to the backend, which answers from the sample data after
 * TestBackend.Answer, and each response is matched to its request pair by UniqueId. Layouts are
 * written as files under the Trends folder of the per-test HostDataFolder that Answer sets. Tests
 * run one at a time because they share the backend, the console error stream and global settings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Framework.Dependencies;
using Framework.Web.Types.Authorization;
using Framework.Web.Types.Data;
using Generic.Trends.Types.Configuration;
using Generic.Trends.Types.Layout;
using Xunit;

namespace Garnovex.Alarms.Types.Tests
{
    public class TrendTests
    {
        private static IWebDataProvider Data => ObjectFactory.Resolve<IWebDataProvider>();

        /// <summary>
        /// LastDataTimestamp defaults to null; when set, historical queries leave out points at or
        /// before it.
        /// </summary>
        private static DataRequestPair Pair(string source, string topic, string id, DateTime? last = null) =>
            new DataRequestPair { Source = source, Topic = topic, UniqueId = id, LastDataTimestamp = last };

        [Fact]
        public void RealTimeDataHasOneResponsePerPairInRequestOrder()
        {
            TestBackend.Answer();

            // One pair has no backend match and one is written in lower case, and the pairs are
            // not in id order.
            var responses = Data.GetRealTimeData(new RealTimeDataRequest
            {
                SourceMeasurementPairs = new List<DataRequestPair> { Pair("X", "Y", "u3"), Pair("site.mainfeeder", "voltage a", "u1"), Pair("Site.Chiller2", "Temperature", "u2") }
            }).ToList();

            // Responses keep request order, including the pair the backend knows nothing about,
            // which gets an empty data list.
            Assert.Equal(new[] { "u3", "u1", "u2" }, responses.Select(r => r.UniqueId));
            Assert.Empty(responses[0].Data);
            // The lower-case pair still gets a value, so source and topic are matched without
            // regard to case.
            Assert.Equal(119.8, responses[1].Data.Single().Value);
            Assert.Equal(DataResponseStatus.Good, responses[1].Data.Single().ResponseStatus);
            // A failed reading comes back as the text n/a with Bad quality and BadOther status,
            // not as a missing entry.
            Assert.Equal("n/a", responses[2].Data.Single().Value);
            Assert.Equal(DataResponseQuality.Bad, responses[2].Data.Single().Quality);
            Assert.Equal(DataResponseStatus.BadOther, responses[2].Data.Single().ResponseStatus);
        }

        [Fact]
        public void HistoricalDataLeavesOutPointsAtOrBeforeThePairsLastTimestamp()
        {
            var backend = TestBackend.Answer();
            // Points at or before 08:00:00 UTC on this pair are to be left out.
            var last = new DateTime(2026, 12, 1, 8, 0, 0, DateTimeKind.Utc);

            var responses = Data.GetHistoricalData(new HistoricalDataRequest
            {
                StartDate = new DateTime(2026, 12, 1),
                EndDate = new DateTime(2026, 12, 2),
                SourceMeasurementPairs = new List<DataRequestPair> { Pair("Site.MainFeeder", "Voltage A", "u1", last), Pair("Site.Chiller2", "Temperature", "u2") }
            }).ToList();

            // Only the point at 08:00:01 remains for the first pair.
            Assert.Equal(new[] { last.AddSeconds(1) }, responses[0].Data.Select(d => d.Time));
            // The second pair has no last timestamp, so its whole result comes back: one point,
            // value 81.0, with Uncertain quality.
            Assert.Equal(new object[] { 81.0 }, responses[1].Data.Select(d => d.Value));
            Assert.Equal(DataResponseQuality.Uncertain, responses[1].Data.Single().Quality);
            // The last timestamp travels to the backend as a tick count inside a JSON string, as
            // the recorded call text shows.
            Assert.Contains(@"""LastDataTimestamp"": """ + last.Ticks + @"""", backend.Calls.Single());
        }

        [Fact]
        public void ABackendFailureIsLoggedAndTheListSoFarReturned()
        {
            // Replaces the historical answer with a record lacking the expected fields, so reading
            // it fails.
            TestBackend.Answer(@"{""HistoricalDataService/GetHistoricalData"": [{""responses"": [{""NoSuchField"": 1}]}]}");
            var log = new StringWriter();
            var error = Console.Error;
            // Console.Error is captured to read the error log and restored in finally even if the
            // assertion throws, since the stream is shared process-wide.
            Console.SetError(log);
            try
            {
                // The failure does not reach the caller; an empty list is returned instead.
                Assert.Empty(Data.GetHistoricalData(new HistoricalDataRequest { SourceMeasurementPairs = new List<DataRequestPair> { Pair("A", "B", "u1") } }));
            }
            finally
            {
                Console.SetError(error);
            }

            Assert.Contains("ERROR [WebDataProvider/WebDataProvider]", log.ToString());
        }

        [Fact]
        public void ATrendIsSavedReadAndDeleted()
        {
            TestBackend.Answer();
            var provider = ObjectFactory.Resolve<IWebTrendItemProvider>();
            // Built from JSON with a title property, which later comes back through the Settings
            // dictionary rather than a typed field.
            var trend = Newtonsoft.Json.JsonConvert.DeserializeObject<TrendItem>(@"{""id"": ""feeder"", ""title"": ""Feeder volts""}");

            provider.SaveTrend(trend);
            Assert.Equal("Feeder volts", (string)provider.GetTrend("feeder").Settings["title"]);

            // A batch holding an invalid id does not throw and still removes the valid one.
            provider.DeleteTrends(new[] { "feeder", "bad/id" });
            Assert.Null(provider.GetTrend("feeder"));
        }

        [Fact]
        public void TrendIdsAreChecked()
        {
            TestBackend.Answer();
            var provider = ObjectFactory.Resolve<IWebTrendItemProvider>();

            // An id containing a slash throws ArgumentException, while a blank id throws
            // ArgumentNullException on both save and read.
            Assert.Throws<ArgumentException>(() => provider.SaveTrend(new TrendItem { id = "bad/id" }));
            Assert.Throws<ArgumentNullException>(() => provider.SaveTrend(new TrendItem { id = " " }));
            Assert.Throws<ArgumentNullException>(() => provider.GetTrend(" "));
            // Reading with an invalid or unknown id gives null rather than an exception.
            Assert.Null(provider.GetTrend("bad/id"));
            Assert.Null(provider.GetTrend("missing"));
        }

        [Fact]
        public void AUserWithoutALayoutGetsAnEmptyPrivateOneUntilOneIsSaved()
        {
            TestBackend.Answer();
            var provider = ObjectFactory.Resolve<IWebTrendLayoutProvider>();
            // The slash in this name becomes an underscore in the layout file name,
            // DOMAIN_jo.layout.
            var user = new WebUser { FullyQualifiedName = "DOMAIN/jo" };

            var layout = provider.GetDefaultLayout(user);
            // With no saved layout, the default id starts with the user name and an underscore and
            // the layout is private and empty.
            Assert.StartsWith("DOMAIN/jo_", layout.id);
            Assert.Equal(TrendShareLevel.Private, layout.shareLevel);
            Assert.Empty(layout.items);

            // The layout's own id is mine, yet the file is named after the user.
            provider.SaveLayout(user, new TrendLayout { id = "mine", items = new List<string> { "feeder" } });
            Assert.True(File.Exists(Path.Combine(TestBackend.Settings["HostDataFolder"], "Trends", "DOMAIN_jo.layout")));
            Assert.Equal(new[] { "feeder" }, provider.GetDefaultLayout(user).items);
            // A default-constructed layout is rejected with ArgumentNullException.
            Assert.Throws<ArgumentNullException>(() => provider.SaveLayout(user, new TrendLayout()));

            // A directory sits where ann's layout file would go, so writing it fails with
            // UnauthorizedAccessException, which the provider passes on.
            Directory.CreateDirectory(Path.Combine(TestBackend.Settings["HostDataFolder"], "Trends", "DOMAIN_ann.layout"));
            Assert.Throws<UnauthorizedAccessException>(() => provider.SaveLayout(new WebUser { FullyQualifiedName = "DOMAIN_ann" }, new TrendLayout { items = new List<string>() }));
        }
    }
}
