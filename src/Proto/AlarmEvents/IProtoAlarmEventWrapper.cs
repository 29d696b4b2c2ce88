/*
 * Declares the calls that read alarm, event, incident, definition and acknowledgement data and
 * acknowledge alarms. Each call takes a proto filter, request or id message and returns proto
 * results. Collection queries return sequences or collection protos, while lookups by alarm, event
 * or incident id return a single proto.
 */
using Protobuf.Alarms;
using Protobuf.Common;
using System.Collections.Generic;

namespace Garnovex.Alarms.Types.Proto.AlarmEvents
{
    public interface IProtoAlarmEventWrapper
    {
        IEnumerable<EventProto> GetEvents(EventFilterProto filter);

        IEnumerable<AlarmProto> GetAlarms(AlarmFilterProto filter);

        IEnumerable<IncidentProto> GetIncidents(IncidentFilterProto filter);

        IEnumerable<CategoryDefinitionProto> GetAlarmDefinitionCategories(EmptyMessage filter);

        IEnumerable<AlarmDefinitionProto> GetAlarmDefinitions(AlarmDefinitionFilterProto filter);

        IEnumerable<AlarmAcknowledgmentProto> GetAlarmAcknowledgements(AcknowledgementFilterProto filter);

        AlarmCollectionProto GetAlarmsForIncidentData(AlarmsForIncidentDataFilterProto filter);

        AlarmProto GetAlarmById(AlarmByIdFilterProto filter);

        AlarmProto GetAlarmByEventId(AlarmByEventIdFilterProto filter);

        AlarmCollectionProto GetAlarmsForAlarmDefinitionData(AlarmsForAlarmDefinitionDataFilterProto filter);

        PQClassificationCollectionProto GetAlarmPowerQualityClassifications(ProjectDescriptor filter);

        /// <summary>
        /// The web acknowledgement provider treats a reply with any AcknowledgedIds as success.
        /// </summary>
        AlarmAcknowledgeProto AcknowledgeAlarms(AcknowledgeRequestProto request);

        CategoryDefinitionsProto GetIncidentCategories();

        IncidentProto GetIncidentById(IncidentId id);

        AlarmDefinitionIdsProto GetIncidentUniqueAlarmDefinitionIds(IncidentId id);
    }
}
