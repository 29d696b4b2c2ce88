/*
 * Forwards alarm, event, incident, acknowledgement and definition requests to the remote
 * alarm-event web service, with one method per remote method, passing the caller's proto message
 * on unchanged. Methods that return IEnumerable use the generic client's InvokeStreamed and hand
 * back its sequence as is; the others use Invoke and return the single response message. No method
 * validates, retries or catches anything itself, so failures from the client reach the caller.
 */
using System.Collections.Generic;

using Google.Protobuf.Collections;
using GenericGrpcStandard.Client;
using GenericGrpcStandard.Interfaces;
using Grpc.Core;

using Garnovex.Alarms.Types.Communications;

using Protobuf.Alarms;
using Protobuf.Common;

namespace Garnovex.Alarms.Types.Proto.AlarmEvents
{
    /// <summary>
    /// Client-side proxy for the "AlarmEventWebService" remote service. Every call goes through the
    /// shared channel from GarnovexAlarmsClientChannel, so all instances share one connection and its
    /// credentials.
    /// </summary>
    public class ProtoAlarmEventWrapper : IProtoAlarmEventWrapper
    {
        /// <summary>
        /// Taken from the shared singleton once, at construction, so creating a wrapper forces that
        /// channel to be built if it does not exist yet.
        /// </summary>
        private readonly Channel _channel;
        private readonly IGenericClient _genericClient;

        public ProtoAlarmEventWrapper()
            : this(new GenericClient())
        {
        }

        /// <summary>
        /// The parameterless constructor delegates here with a new GenericClient; passing a client
        /// lets another implementation be substituted.
        /// </summary>
        public ProtoAlarmEventWrapper(IGenericClient genericClient)
        {
            _channel = GarnovexAlarmsClientChannel.Instance.ClientChannel;
            _genericClient = genericClient;
        }

        /// <summary>
        /// Returns the sequence from InvokeStreamed without copying or materializing it.
        /// </summary>
        public IEnumerable<EventProto> GetEvents(EventFilterProto filter)
        {
            return _genericClient.InvokeStreamed<EventFilterProto, EventProto>(_channel, "AlarmEventWebService", "GetEvents", filter);
        }

        public IEnumerable<AlarmProto> GetAlarms(AlarmFilterProto filter)
        {
            return _genericClient.InvokeStreamed<AlarmFilterProto, AlarmProto>(_channel, "AlarmEventWebService", "GetAlarms", filter);
        }

        public IEnumerable<IncidentProto> GetIncidents(IncidentFilterProto filter)
        {
            return _genericClient.InvokeStreamed<IncidentFilterProto, IncidentProto>(_channel, "AlarmEventWebService", "GetIncidents", filter);
        }

        public IEnumerable<AlarmDefinitionProto> GetAlarmDefinitions(AlarmDefinitionFilterProto filter)
        {
            return _genericClient.InvokeStreamed<AlarmDefinitionFilterProto, AlarmDefinitionProto>(_channel, "AlarmEventWebService", "GetAlarmDefinitions", filter);
        }

        /// <summary>
        /// Takes the EmptyMessage from the caller, whereas GetIncidentCategories creates its own.
        /// </summary>
        public IEnumerable<CategoryDefinitionProto> GetAlarmDefinitionCategories(EmptyMessage filter)
        {
            return _genericClient.InvokeStreamed<EmptyMessage, CategoryDefinitionProto>(_channel, "AlarmEventWebService", "GetAlarmDefinitionCategories", filter);
        }

        public IEnumerable<AlarmAcknowledgmentProto> GetAlarmAcknowledgements(AcknowledgementFilterProto filter)
        {
            return _genericClient.InvokeStreamed<AcknowledgementFilterProto, AlarmAcknowledgmentProto>(_channel, "AlarmEventWebService", "GetAlarmAcknowledgements", filter);

        }
        /// <summary>
        /// From here on, each call goes through Invoke and returns one response message; the string
        /// names must match the remote method names exactly.
        /// </summary>
        public AlarmCollectionProto GetAlarmsForIncidentData(AlarmsForIncidentDataFilterProto filter)
        {
            return _genericClient.Invoke<AlarmsForIncidentDataFilterProto, AlarmCollectionProto>(_channel, "AlarmEventWebService", "GetAlarmsForIncidentData", filter);
        }

        public AlarmProto GetAlarmById(AlarmByIdFilterProto filter)
        {
            return _genericClient.Invoke<AlarmByIdFilterProto, AlarmProto>(_channel, "AlarmEventWebService", "GetAlarmById", filter);
        }

        public AlarmProto GetAlarmByEventId(AlarmByEventIdFilterProto filter)
        {
            return _genericClient.Invoke<AlarmByEventIdFilterProto, AlarmProto>(_channel, "AlarmEventWebService", "GetAlarmByEventId", filter);
        }

        public AlarmCollectionProto GetAlarmsForAlarmDefinitionData(AlarmsForAlarmDefinitionDataFilterProto filter)
        {
            return _genericClient.Invoke<AlarmsForAlarmDefinitionDataFilterProto, AlarmCollectionProto>(_channel, "AlarmEventWebService", "GetAlarmsForAlarmDefinitionData", filter);
        }

        public PQClassificationCollectionProto GetAlarmPowerQualityClassifications(ProjectDescriptor filter)
        {
            return _genericClient.Invoke<ProjectDescriptor, PQClassificationCollectionProto>(_channel, "AlarmEventWebService", "GetAlarmPowerQualityClassifications", filter);
        }

        /// <summary>
        /// Sends the request as given and returns the service's acknowledgement reply; nothing is
        /// checked or cached locally.
        /// </summary>
        public AlarmAcknowledgeProto AcknowledgeAlarms(AcknowledgeRequestProto request)
        {
            return _genericClient.Invoke<AcknowledgeRequestProto, AlarmAcknowledgeProto>(_channel, "AlarmEventWebService", "AcknowledgeAlarms", request);
        }

        /// <summary>
        /// Takes no argument and sends a fresh EmptyMessage as the request.
        /// </summary>
        public CategoryDefinitionsProto GetIncidentCategories()
        {
            return _genericClient.Invoke<EmptyMessage, CategoryDefinitionsProto>(_channel, "AlarmEventWebService", "GetIncidentCategories", new EmptyMessage());
        }

        /// <summary>
        /// Both incident lookups take the same IncidentId message, so one id value can be reused
        /// for the incident and for its unique alarm definition ids.
        /// </summary>
        public IncidentProto GetIncidentById(IncidentId id)
        {
            return _genericClient.Invoke<IncidentId, IncidentProto>(_channel, "AlarmEventWebService", "GetIncidentById", id);
        }

        public AlarmDefinitionIdsProto GetIncidentUniqueAlarmDefinitionIds(IncidentId id)
        {
            return _genericClient.Invoke<IncidentId, AlarmDefinitionIdsProto>(_channel, "AlarmEventWebService", "GetIncidentUniqueAlarmDefinitionIds", id);
        }
    }
}
