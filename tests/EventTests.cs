/*
 * Tests the event provider. Events must be sorted by time in either direction, with sources
 * attached and effects translated through the tag string tables. The filter must send its priority
 * bounds and device names, and a missing device list must be handled. A null filter or an empty
 * date range must be logged to the backend's logging service and then thrown.
 */
using System;
using System.Linq;
using Framework.Dependencies;
using Garnovex.Alarms.Types.Events;
using Garnovex.Alarms.Types.Sources;
using Generic.Alarms.Types.Events;
using Generic.Alarms.Types.Filters;
using Generic.Alarms.Types.Sources;
using Xunit;

namespace Garnovex.Alarms.Types.Tests
{
    public class EventTests
    {
        private static IWebEventDataProvider Provider => ObjectFactory.Resolve<IWebEventDataProvider>();

        /// <summary>
        /// Builds a two-day window with the given sort direction, so each test can change one field
        /// from a valid filter.
        /// </summary>
        private static EventFilter Filter(EventFilter.FilterSortByType sort) =>
            new EventFilter { StartDateUtc = new DateTime(2026, 11, 30), EndDateUtc = new DateTime(2026, 12, 2), SortDirection = sort };

        [Fact]
        public void EventsAreSortedByTimeWithSourcesAndTranslatedEffects()
        {
            TestBackend.Answer();
            TestBackend.Strings("tags", @"{""SAG_VOLTAGE"": ""Sag"", ""OVER_TEMPERATURE"": ""Hot""}");
            // The custom table's lower-case key "sag_voltage" overrides the "tags" entry "Sag" for
            // SAG_VOLTAGE. So custom keys are matched without regard to case, and they win.
            TestBackend.Strings("tags.custom", @"{""sag_voltage"": ""Voltage Sag""}");

            var ascending = Provider.GetEventDisplays(Filter(EventFilter.FilterSortByType.Ascending)).Cast<EventDisplay>().ToList();
            var descending = Provider.GetEventDisplays(Filter(EventFilter.FilterSortByType.Descending)).Cast<EventDisplay>();

            Assert.Equal(new[] { "event-1", "event-2", "event-3" }, ascending.Select(e => e.Id));
            Assert.Equal(new[] { "event-3", "event-2", "event-1" }, descending.Select(e => e.Id));
            // Two events have the SAG_VOLTAGE effect and both get the custom text.
            // OVER_TEMPERATURE has no custom entry and falls back to "Hot".
            Assert.Equal(new[] { "Voltage Sag", "Voltage Sag", "Hot" }, ascending.Select(e => e.Effect));
            Assert.Equal("America/New_York", ((Source)ascending[0].Source).IanaTimeZoneName);
            Assert.Equal(EventType.Pickup, ascending[0].EventType);
        }

        [Fact]
        public void TheFilterSendsDeviceNamesAndItsPriorityBounds()
        {
            var backend = TestBackend.Answer();
            var filter = Filter(EventFilter.FilterSortByType.Ascending);
            // Only a minimum is given, so the request is expected to use 50–255 as its first range
            // and leave the second unused.
            filter.PriorityMinimum = 50;
            // The device is sent by its DisplayName, "Main Feeder", not by its Id.
            filter.DeviceFilter = new DeviceFilter { SelectedDevices = { new SelectedDevice { Id = "d1", DisplayName = "Main Feeder" } } };

            Provider.GetEventDisplays(filter);

            Assert.Contains(@"""PriorityMin1"": 50, ""PriorityMax1"": 255, ""PriorityMin2"": -1, ""PriorityMax2"": -1, ""Project"": ""Project1"", ""DeviceIds"": [ ""Main Feeder"" ]", backend.Calls.Single());

            // With a null device list the request still succeeds and returns all three events.
            filter.DeviceFilter.SelectedDevices = null;
            Assert.Equal(3, Provider.GetEventDisplays(filter).Count);
        }

        [Fact]
        public void ANullFilterOrAnEmptyRangeIsLoggedToTheBackendAndThrown()
        {
            var backend = TestBackend.Answer();
            var empty = Filter(EventFilter.FilterSortByType.Ascending);
            // An equal start and end are rejected just as a start after the end would be.
            empty.EndDateUtc = empty.StartDateUtc;

            // The null filter is checked first, with its own exception type and log message.
            Assert.Throws<ArgumentNullException>(() => Provider.GetEventDisplays(null));
            Assert.Throws<InvalidOperationException>(() => Provider.GetEventDisplays(empty));

            // Calls holds exactly the two log entries, so neither bad filter led to an event
            // query.
            Assert.Equal(new[]
            {
                @"LoggingService/Log { ""Level"": ""LOGGING_LEVEL_ERROR"", ""Location"": ""WebEventDataProvider"", ""Message"": ""filter cannot be null."" }",
                @"LoggingService/Log { ""Level"": ""LOGGING_LEVEL_ERROR"", ""Location"": ""WebEventDataProvider"", ""Message"": ""Filter StartDateUtc cannot be ahead of Filter EndDateUtc."" }"
            }, backend.Calls);
        }
    }
}
