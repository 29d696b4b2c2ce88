// Stand-in for the host's event, incident, PQ event, burst, quantity set, waveform and filter
// sanitizer contracts.
using System;
using System.Collections.Generic;
using Framework.Web.Types.Authorization;
using Framework.Web.Types.General;
using Generic.Alarms.Types.AlarmDefinitions;
using Generic.Alarms.Types.Alarms;
using Generic.Alarms.Types.Bursts;
using Generic.Alarms.Types.Events;
using Generic.Alarms.Types.Filters;
using Generic.Alarms.Types.Incidents;
using Generic.Alarms.Types.LoadLoss;
using Generic.Alarms.Types.PQEvents;
using Generic.Alarms.Types.QuantitySets;
using Generic.Alarms.Types.Waveforms;

namespace Generic.Alarms.Types.Events
{
    public enum EventType
    {
        Unknown = 0,
        Pickup = 1,
        Dropout = 2
    }

    public interface IEventDisplay
    {
    }

    public class EventFilter
    {
        public enum FilterSortByType
        {
            Ascending,
            Descending
        }

        public DateTime StartDateUtc { get; set; }
        public DateTime EndDateUtc { get; set; }
        public DateTime ModifiedSinceUtc { get; set; }
        public int MaxRecords { get; set; }
        public int PriorityMinimum { get; set; } = 0;
        public int PriorityMaximum { get; set; } = 255;
        public List<Guid> TeamIds { get; set; }
        public DeviceFilter DeviceFilter { get; set; }
        public FilterSortByType SortDirection { get; set; }
    }

    public interface IWebEventDataProvider
    {
        IReadOnlyCollection<IEventDisplay> GetEventDisplays(EventFilter filter);
    }
}

namespace Generic.Alarms.Types.Incidents
{
    public interface IIncidentDisplay
    {
    }

    public class IncidentFilter
    {
        public DateTime StartDateUtc { get; set; }
        public DateTime EndDateUtc { get; set; }
        public DateTime ModifiedSinceUtc { get; set; }
        public int MaxRecords { get; set; }
        public int PriorityMinimum { get; set; } = 0;
        public int PriorityMaximum { get; set; } = 255;
        public List<string> PriorityFilter { get; set; } = new List<string>();
        public List<string> IncidentTypes { get; set; } = new List<string>();
        public List<Guid> TeamIds { get; set; }
        public DeviceFilter DeviceFilter { get; set; }
        public ActiveStatusFilter ActiveStatus { get; set; }
        public AcknowledgementStatusFilter AcknowledgementStatus { get; set; }
        public bool StatusCompareAnd { get; set; }
        public LoadLossFilter LoadChangeFilter { get; set; }
        public PQEventFilter PQFilter { get; set; }
    }

    public interface IWebIncidentDataProvider
    {
        IReadOnlyCollection<ItemGroup> GetIncidentClassificationData();
        IReadOnlyCollection<IIncidentDisplay> GetIncidentDisplays(IncidentFilter filter, int retries);
        IIncidentDisplay GetIncidentDisplay(string incidentId);
        IReadOnlyCollection<string> GetIncidentUniqueAlarmDefinitionIds(string incidentId);
        IReadOnlyCollection<string> GetIncidentPowerQualityClassifications();
    }
}

namespace Generic.Alarms.Types.PQEvents
{
    public enum PQEventType
    {
        Unknown = 0,
        Sag = 1,
        Swell = 2,
        Transient = 3,
        Interruption = 4
    }

    public enum DDDDirection
    {
        Unknown = 0,
        Upstream = 1,
        Downstream = 2
    }

    public enum DDDConfidence
    {
        Unknown = 0,
        Low = 1,
        Medium = 2,
        High = 3
    }

    public interface IPQEventDisplay
    {
    }

    public interface IHighSpeedTransientInformation
    {
    }

    public class PQEventFilter
    {
        public bool Enabled { get; set; }
        public double DurationSecondsMinimum { get; set; }
        public double DurationSecondsMaximum { get; set; }
        public double MagnitudeGreaterThanOrEqual { get; set; }
        public double MagnitudeLessThanOrEqual { get; set; }
        public bool MagnitudeConditionAnd { get; set; }
        public DDDDirection FilterDDDDirection { get; set; }
        public DDDConfidence FilterDDDConfidence { get; set; }
        public bool DDDConfidenceExactMatch { get; set; }
    }

    public interface IWebPQEventDataProvider
    {
        IPQEventDisplay GetPQEventDisplays(string pqEventId);
        IPQEventDisplay GetRepresentativePQEvent(string incidentId);
        IReadOnlyCollection<IPQEventDisplay> GetPQEventsByIncidentId(string incidentId);
        IReadOnlyCollection<IPQEventDisplay> GetPQEvents(IReadOnlyCollection<string> pqEventIds);
        IHighSpeedTransientInformation GetHighSpeedTransientInfo(DateTime triggerTimestampUtc, string sourceSystemName);
    }
}

namespace Generic.Alarms.Types.Bursts
{
    public interface IBurstDisplay
    {
    }

    public interface IBurstSeriesDisplay
    {
    }

    public class BurstFilter
    {
        public DeviceFilter DeviceFilter { get; set; }
    }

    public interface IWebBurstDataProvider
    {
        IReadOnlyCollection<IBurstDisplay> GetBursts(BurstFilter filter);
    }
}

namespace Generic.Alarms.Types.QuantitySets
{
    public enum QuantitySetType
    {
        Global,
        CustomerDefined,
        SiteDefined
    }

    public interface IQuantity
    {
    }

    public interface IQuantitySetDisplay
    {
    }

    public interface IWebQuantitySetProvider
    {
        IReadOnlyCollection<IQuantitySetDisplay> GetQuantitySets();
    }
}

namespace Generic.Alarms.Types.Waveforms
{
    public class WaveformBundle
    {
        public Generic.Alarms.Types.Sources.ISource Source { get; set; }
        public List<WaveformBundleSeries> Series { get; set; }
        public DateTime TimeOfFirstTriggerUtc { get; set; }
        public DateTime TimeOfFirstPointUtc { get; set; }
        public DateTime TimeOfLastPointUtc { get; set; }
        public bool TimestampsOffsetFromFirstPoint { get; set; }
        public double SamplingFrequency { get; set; }
    }

    public class WaveformBundleSeries
    {
        public string ChannelLabel { get; set; }
        public string ChannelLabelInvariant { get; set; }
        public string WaveformId { get; set; }
        public string Phase { get; set; }
        public double[][] DataArray { get; set; }
    }

    public class WaveformFilter
    {
        public string LookupType { get; set; }
        public List<string> Ids { get; set; }
        public int PageNumber { get; set; }
        public int PageSize { get; set; }
    }

    public interface IWebWaveformDataProvider
    {
        IReadOnlyCollection<WaveformBundle> GetWaveformBundles(WaveformFilter filter);
    }
}

namespace Generic.Alarms.Types.Filters
{
    public interface IWebFilterSanitizerProvider
    {
        DeviceFilter SanitizeDeviceFilter(DeviceFilter deviceFilter, IEnumerable<Guid> filterTeamIds, IWebUser forUser);
        AlarmFilter SanitizeAlarmFilter(AlarmFilter filter, IWebUser forUser);
        AlarmDefinitionFilter SanitizeAlarmDefinitionFilter(AlarmDefinitionFilter filter, IWebUser forUser);
        IncidentFilter SanitizeIncidentFilter(IncidentFilter filter, IWebUser forUser);
        EventFilter SanitizeEventsFilter(EventFilter filter, IWebUser forUser);
        WaveformFilter SanitizeWaveformFilter(WaveformFilter filter, IWebUser forUser);
        PQEventFilter SanitizePQEventFilter(PQEventFilter filter, IWebUser forUser);
        BurstFilter SanitizeBurstFilter(BurstFilter filter, IWebUser forUser);
    }
}
