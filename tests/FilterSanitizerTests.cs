/*
 * Checks the filter sanitizer resolved from the object factory against each kind of filter, with
 * every call made as the test backend's user. One test asserts that acceptable filters come back,
 * the same instance for alarm, waveform and PQ event filters, with a device filter filled in where
 * none was given. The other asserts that a device filter flagged as having no valid team devices,
 * or a filter that lacks its priority or type list, yields null.
 */
using System;
using Framework.Dependencies;
using Generic.Alarms.Types.AlarmDefinitions;
using Generic.Alarms.Types.Alarms;
using Generic.Alarms.Types.Bursts;
using Generic.Alarms.Types.Events;
using Generic.Alarms.Types.Filters;
using Generic.Alarms.Types.Incidents;
using Generic.Alarms.Types.PQEvents;
using Generic.Alarms.Types.Waveforms;
using Xunit;

namespace Garnovex.Alarms.Types.Tests
{
    public class FilterSanitizerTests
    {
        /// <summary>
        /// Looked up through the object factory on every access rather than held in a field.
        /// </summary>
        private static IWebFilterSanitizerProvider Sanitizer => ObjectFactory.Resolve<IWebFilterSanitizerProvider>();

        /// <summary>
        /// Each read builds a fresh device filter flagged as having no valid team devices, which
        /// the second test expects to turn any filter carrying it into a null result.
        /// </summary>
        private static DeviceFilter NoDevices => new DeviceFilter { NoValidTeamDevices = true };

        [Fact]
        public void ValidFiltersPassWithADeviceFilterMadeWhenMissing()
        {
            var alarms = new AlarmFilter { PriorityFilter = { "high" }, AlarmTypes = { "ALM_SAG_VOLTAGE" } };
            var waveforms = new WaveformFilter();
            var pqEvents = new PQEventFilter();

            // Assert.Same shows the alarm filter is sanitized in place and returned, which is why
            // the next assertion can read DeviceFilter from the original object.
            Assert.Same(alarms, Sanitizer.SanitizeAlarmFilter(alarms, TestBackend.User));
            Assert.NotNull(alarms.DeviceFilter);
            Assert.NotNull(Sanitizer.SanitizeAlarmDefinitionFilter(new AlarmDefinitionFilter { PriorityFilter = { "low" }, AlarmTypes = { "ALM_SAG_VOLTAGE" } }, TestBackend.User).DeviceFilter);
            Assert.NotNull(Sanitizer.SanitizeIncidentFilter(new IncidentFilter { PriorityFilter = { "low" }, IncidentTypes = { "IN_SAG" } }, TestBackend.User).DeviceFilter);
            Assert.NotNull(Sanitizer.SanitizeEventsFilter(new EventFilter(), TestBackend.User).DeviceFilter);
            Assert.NotNull(Sanitizer.SanitizeBurstFilter(new BurstFilter(), TestBackend.User).DeviceFilter);
            // A null device filter with an empty id array still produces a device filter, not
            // null.
            Assert.NotNull(Sanitizer.SanitizeDeviceFilter(null, new Guid[0], TestBackend.User));
            Assert.Same(waveforms, Sanitizer.SanitizeWaveformFilter(waveforms, TestBackend.User));
            Assert.Same(pqEvents, Sanitizer.SanitizePQEventFilter(pqEvents, TestBackend.User));
        }

        [Fact]
        public void NoValidTeamDevicesOrAnEmptyPriorityOrTypeListGiveNull()
        {
            // Priority and types are both present here, so the null can only come from the flagged
            // device filter.
            Assert.Null(Sanitizer.SanitizeAlarmFilter(new AlarmFilter { PriorityFilter = { "high" }, AlarmTypes = { "A" }, DeviceFilter = NoDevices }, TestBackend.User));
            // A non-empty type list alone is not enough; the missing priority list gives null.
            Assert.Null(Sanitizer.SanitizeAlarmFilter(new AlarmFilter { AlarmTypes = { "A" } }, TestBackend.User));
            Assert.Null(Sanitizer.SanitizeAlarmDefinitionFilter(new AlarmDefinitionFilter { PriorityFilter = { "high" } }, TestBackend.User));
            Assert.Null(Sanitizer.SanitizeIncidentFilter(new IncidentFilter { PriorityFilter = { "high" } }, TestBackend.User));
            // Event and burst filters get no priority or type lists here, and the first test shows
            // they pass that way, so only the flagged device filter makes these null.
            Assert.Null(Sanitizer.SanitizeEventsFilter(new EventFilter { DeviceFilter = NoDevices }, TestBackend.User));
            Assert.Null(Sanitizer.SanitizeBurstFilter(new BurstFilter { DeviceFilter = NoDevices }, TestBackend.User));
        }
    }
}
