/*
 * Serves alarm queries for the web layer. Each method builds a proto filter or descriptor stamped
 * with the fixed project name, calls one method on the injected IProtoAlarmEventWrapper, and maps
 * the reply through WebAlarmProtoMapper, localizing with the injected internationalization
 * provider. The list methods then work on the mapped results in memory: GetAlarms orders and caps
 * them, and the incident and definition queries re-filter them and slice out a page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Framework.Dependencies;
using Framework.Web.Types.General;
using Framework.Web.Types.Internationalization;
using Generic.Alarms.Types.Alarms;
using Generic.Alarms.Types.Filters;
using Garnovex.Alarms.Types.Proto.AlarmEvents;
using Protobuf.Alarms;
using Protobuf.Common;

namespace Garnovex.Alarms.Types.Alarms
{
    [FactoryProductionTarget(typeof(IWebAlarmDataProvider))]
    public class WebAlarmDataProvider : IWebAlarmDataProvider
    {
        /// <summary>
        /// Set as Project on every filter and descriptor this class sends.
        /// </summary>
        private const string ProjectName = "Project1";
        private const string AlarmDefintionCategoryTitlePrefix = "ACLS_AlarmType_";

        private readonly IProtoAlarmEventWrapper _alarmEventWrapper;
        private readonly IWebInternationalizationProvider _webInternationalizationProvider;

        /// <summary>
        /// The parameterless path creates its own ProtoAlarmEventWrapper and resolves the
        /// internationalization provider from ObjectFactory; the other constructor accepts both for
        /// substitution.
        /// </summary>
        public WebAlarmDataProvider()
            : this(new ProtoAlarmEventWrapper(), ObjectFactory.Resolve<IWebInternationalizationProvider>())
        {
        }

        public WebAlarmDataProvider(IProtoAlarmEventWrapper alarmEventWrapper, IWebInternationalizationProvider webInternationalizationProvider)
        {
            this._alarmEventWrapper = alarmEventWrapper;
            this._webInternationalizationProvider = webInternationalizationProvider;
        }

        public IReadOnlyCollection<ItemGroup> GetAlarmClassificationData()
        {
            // The category request takes no parameters, so an EmptyMessage is sent; the title
            // prefix is handed to the mapper together with the categories.
            var categories = this._alarmEventWrapper.GetAlarmDefinitionCategories(new EmptyMessage());
            return WebAlarmProtoMapper.CategoryDefinitionsProtoToCategoryDefinitions(this._webInternationalizationProvider, categories, AlarmDefintionCategoryTitlePrefix); 
        }

        public IReadOnlyCollection<IAlarmDisplay> GetAlarms(AlarmFilter filter, int retries)
        {
            // Priorities reach the mapper as a callback built from the filter's minimum, maximum
            // and PriorityFilter, evaluated only when the mapper calls it.
            var protoFilter = WebAlarmProtoMapper.AlarmFilterToAlarmFilterProto(filter, () =>
                FilterSupport.GetPriorities(filter.PriorityMinimum, filter.PriorityMaximum, filter.PriorityFilter, true));
            protoFilter.Project = ProjectName;
            var results = this._alarmEventWrapper.GetAlarms(protoFilter);
            // Results are sorted newest StartTimeUtc first and capped at filter.MaxRecords after
            // mapping, so the cap applies in memory; a MaxRecords of 0 or below gives an empty
            // list, because Take returns nothing for such counts.
            return WebAlarmProtoMapper.AlarmProtosToListAlarmDisplay(this._webInternationalizationProvider, results).OrderByDescending(a => a.StartTimeUtc).Take(filter.MaxRecords).ToList();
        }

        public IReadOnlyCollection<IAlarmDisplay> GetAlarmsForIncidentData(string[] incidentIds, int pageSize, int pageNumber, bool includeEvents, bool includePQEvents)
        {
            var protoFilter = new AlarmsForIncidentDataFilterProto { Project = ProjectName, IncludeEvents =  includeEvents, IncludePQEvents = includePQEvents };
            // A null incidentIds leaves IncidentIds empty in the request.
            if (incidentIds != null)
                foreach (var incidentId in incidentIds)
                    protoFilter.IncidentIds.Add(incidentId);
            var results = this._alarmEventWrapper.GetAlarmsForIncidentData(protoFilter);
            // Paging is in memory and 1-based: pageSize 20, pageNumber 3 skips 40 and takes 20.
            // A null incidentIds keeps every result. A pageNumber of 0 gives a negative skip, which
            // Skip treats as 0.
            return WebAlarmProtoMapper.AlarmCollectionProtoToListAlarmDisplay(this._webInternationalizationProvider, results).Where(a => incidentIds == null || incidentIds.Contains(a.IncidentId)).Skip((pageNumber - 1) * pageSize).Take(pageSize).ToList();
        }

        public IAlarmDisplay GetAlarmById(string alarmId, bool includeEvents, bool includePQEvents)
        {
	        var protoFilter = new AlarmByIdFilterProto { Project = ProjectName, AlarmId =  alarmId, IncludeEvents = includeEvents, IncludePQEvents = includePQEvents };
            // The wrapper's reply is mapped as is, with no further filtering here.
            return WebAlarmProtoMapper.AlarmProtoToAlarmDisplay(this._webInternationalizationProvider, this._alarmEventWrapper.GetAlarmById(protoFilter));
        }

        public IAlarmDisplay GetAlarmByEventId(string eventId, bool includeEvents, bool includePQEvents)
        {
            var protoFilter = new AlarmByEventIdFilterProto { Project = ProjectName, EventId = eventId, IncludeEvents = includeEvents, IncludePQEvents = includePQEvents };
            return WebAlarmProtoMapper.AlarmProtoToAlarmDisplay(this._webInternationalizationProvider, this._alarmEventWrapper.GetAlarmByEventId(protoFilter));
        }

        public IReadOnlyCollection<IAlarmDisplay> GetAlarmsForAlarmDefinitionData(string alarmDefinitionId, int pageSize, int pageNumber, bool includeEvents, bool includePQEvents)
        {
            var protoFilter = new AlarmsForAlarmDefinitionDataFilterProto { Project = ProjectName, AlarmDefinitionId = alarmDefinitionId, IncludeEvents = includeEvents, IncludePQEvents = includePQEvents };
            var results = this._alarmEventWrapper.GetAlarmsForAlarmDefinitionData(protoFilter);
            // Results are narrowed to an exact AlarmDefinitionId match, then paged with the same
            // 1-based in-memory scheme as the incident query.
            return WebAlarmProtoMapper.AlarmCollectionProtoToListAlarmDisplay(this._webInternationalizationProvider, results).Where(a => a.AlarmDefinitionId == alarmDefinitionId).Skip((pageNumber - 1) * pageSize).Take(pageSize).ToList();
        }
        public IReadOnlyCollection<string> GetAlarmPowerQualityClassifications()
        {
            // Classifications are requested per project, using only the fixed project name.
            var projectDescriptor = new ProjectDescriptor {Project = ProjectName};
            return WebAlarmProtoMapper.PQClassificationCollectionProtoToStringList(this._alarmEventWrapper.GetAlarmPowerQualityClassifications(projectDescriptor));
        }
    }
}
