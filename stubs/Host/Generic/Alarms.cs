// Stand-in for the host's alarm, alarm definition, annunciator, acknowledgement, alarm view and
// configuration contracts.
using System;
using System.Collections.Generic;
using Framework.Dependencies;
using Framework.Web.Types.Authorization;
using Framework.Web.Types.General;
using Generic.Alarms.Types.Filters;
using Generic.Alarms.Types.LoadLoss;
using Generic.Alarms.Types.PQEvents;
using Newtonsoft.Json.Linq;

namespace Generic.Alarms.Types.Alarms
{
    public interface IAlarmDisplay
    {
    }

    public class AlarmFilter
    {
        public DateTime StartDateUtc { get; set; }
        public DateTime EndDateUtc { get; set; }
        public DateTime ModifiedSinceUtc { get; set; }
        public int MaxRecords { get; set; }
        public int PriorityMinimum { get; set; } = 0;
        public int PriorityMaximum { get; set; } = 255;
        public List<string> PriorityFilter { get; set; } = new List<string>();
        public List<string> AlarmTypes { get; set; } = new List<string>();
        public List<Guid> TeamIds { get; set; }
        public DeviceFilter DeviceFilter { get; set; }
        public ActiveStatusFilter ActiveStatus { get; set; }
        public AcknowledgementStatusFilter AcknowledgementStatus { get; set; }
        public bool StatusCompareAnd { get; set; }
        public bool IncludeEvents { get; set; }
        public bool IncludePQEvents { get; set; }
        public bool IncludeAllAlarmActivityWithinTimeRange { get; set; }
        public LoadLossFilter LoadChangeFilter { get; set; }
        public PQEventFilter PQFilter { get; set; }
    }

    public interface IWebAlarmDataProvider
    {
        IReadOnlyCollection<ItemGroup> GetAlarmClassificationData();
        IReadOnlyCollection<IAlarmDisplay> GetAlarms(AlarmFilter filter, int retries);
        IReadOnlyCollection<IAlarmDisplay> GetAlarmsForIncidentData(string[] incidentIds, int pageSize, int pageNumber, bool includeEvents, bool includePQEvents);
        IAlarmDisplay GetAlarmById(string alarmId, bool includeEvents, bool includePQEvents);
        IAlarmDisplay GetAlarmByEventId(string eventId, bool includeEvents, bool includePQEvents);
        IReadOnlyCollection<IAlarmDisplay> GetAlarmsForAlarmDefinitionData(string alarmDefinitionId, int pageSize, int pageNumber, bool includeEvents, bool includePQEvents);
        IReadOnlyCollection<string> GetAlarmPowerQualityClassifications();
    }
}

namespace Generic.Alarms.Types.AlarmDefinitions
{
    public interface IAlarmDefinitionDisplay
    {
        int Priority { get; }
    }

    public class AlarmDefinitionFilter
    {
        public DateTime ModifiedSinceUtc { get; set; }
        public int MaxRecords { get; set; }
        public int PriorityMinimum { get; set; } = 0;
        public int PriorityMaximum { get; set; } = 255;
        public List<string> PriorityFilter { get; set; } = new List<string>();
        public List<string> AlarmTypes { get; set; } = new List<string>();
        public List<Guid> TeamIds { get; set; }
        public DeviceFilter DeviceFilter { get; set; }
        public ActiveStatusFilter ActiveStatus { get; set; }
        public AcknowledgementStatusFilter AcknowledgementStatus { get; set; }
        public bool StatusCompareAnd { get; set; }
    }

    public interface IWebAlarmDefinitionDataProvider
    {
        IReadOnlyCollection<IAlarmDefinitionDisplay> GetAlarmDefinitions(AlarmDefinitionFilter filter);
        IAlarmDefinitionDisplay GetAlarmDefinition(string alarmDefinitionId);
    }

    /// <summary>The host's access to the alarm definition provider that the factory produces.</summary>
    public static class AlarmDefinitionSupport
    {
        public static IWebAlarmDefinitionDataProvider AlarmDefinitionProvider => ObjectFactory.Resolve<IWebAlarmDefinitionDataProvider>();
    }
}

namespace Generic.Alarms.Types.AlarmStatus
{
    public interface IAlarmStatusDisplay
    {
    }

    public interface IAlarmStatusEntryDisplay
    {
        string Key { get; }
        int Count { get; }
    }

    public interface IWebAlarmStatusDataProvider
    {
        IAlarmStatusDisplay GetAlarmCounts(IWebUser forIdentity);
    }
}

namespace Generic.Alarms.Types.Acknowledgements
{
    public interface IAcknowledgementDisplay
    {
    }

    public class AcknowledgementFilter
    {
        public string AlarmDefinitionId { get; set; }
        public DateTime StartDateUtc { get; set; }
        public DateTime EndDateUtc { get; set; }
    }

    public interface IWebAcknowledgementDataProvider
    {
        bool AcknowledgeAlarmsByAlarmId(IList<string> alarmIds, IWebUser user, string comment);
        bool AcknowledgeAlarmsByIncidentId(IList<string> incidentIds, IWebUser user, string comment);
        bool AcknowledgeAlarmsByAlarmDefinitionId(IList<string> alarmDefinitionIds, IWebUser user, string comment);
        IReadOnlyCollection<IAcknowledgementDisplay> GetAcknowledgements(AcknowledgementFilter filter);
    }
}

namespace Generic.Alarms.Types.AlarmViews
{
    /// <summary>A saved alarm view: the fields that the system views' literals set.</summary>
    public class AlarmViewState
    {
        public string Id { get; set; }
        public int Version { get; set; }
        public string DisplayName { get; set; }
        public string LocResourceSet { get; set; }
        public string LocKey { get; set; }
        public bool IsSystem { get; set; }
        public string OwnerId { get; set; }
        public bool AutoUpdateMode { get; set; }
        public string ViewMode { get; set; }
        public JObject ContainerViewState { get; set; }
        public JObject FilterState { get; set; }
    }

    public interface IWebAlarmViewProvider
    {
        IEnumerable<AlarmViewState> GetAllAlarmViews();
        IEnumerable<AlarmViewState> GetSystemAlarmViews();
        AlarmViewState GetAlarmView(string id);
        bool SaveAlarmView(AlarmViewState alarmView);
        bool DeleteAlarmView(string id);
    }
}

namespace Generic.Alarms.Types.Configuration
{
    public class AlarmProcessingStatus
    {
    }

    public interface IWebAlarmConfigurationProvider
    {
        bool IsAlarmProcessingComplete();
        AlarmProcessingStatus GetAlarmProcessingStatus();
    }
}
