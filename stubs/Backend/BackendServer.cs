// Plain stand-in for the alarm backend server, not a rebuilt one: a Grpc.Core server with every
// method the library calls, answering from protobuf-JSON data. No backend logic (dates,
// priorities, states) is rebuilt. The data holds, under "Service/Method", entries of the form
// { "request": { fields }, "responses": [ ... ] }: the first entry whose set request fields
// equal the call's answers it (an entry without "request" answers any call). A streamed call
// streams all of its responses, a unary call returns the first; no match gives an empty answer.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Google.Protobuf;
using GenericGrpcStandard.Client;
using Grpc.Core;
using Newtonsoft.Json.Linq;
using Protobuf.Alarms;
using Protobuf.Common;
using Protobuf.HistoricalData;
using Protobuf.Logging;
using Protobuf.RealtimeData;
using Protobuf.Waveforms;

namespace Garnovex.Alarms.Backend
{
    public class BackendServer
    {
        private const string Alarms = "AlarmEventWebService";
        private const string Waveforms = "WaveformService";

        public BackendServer(JObject data)
        {
            Data = data;
        }

        /// <summary>The answers, by "Service/Method".</summary>
        public JObject Data { get; set; }

        /// <summary>Each call received, as "Service/Method {request JSON}".</summary>
        public List<string> Calls { get; } = new List<string>();

        public Server Start(string host, int port)
        {
            var builder = ServerServiceDefinition.CreateBuilder();
            Streamed<EventFilterProto, EventProto>(builder, Alarms, "GetEvents");
            Streamed<AlarmFilterProto, AlarmProto>(builder, Alarms, "GetAlarms");
            Streamed<IncidentFilterProto, IncidentProto>(builder, Alarms, "GetIncidents");
            Streamed<AlarmDefinitionFilterProto, AlarmDefinitionProto>(builder, Alarms, "GetAlarmDefinitions");
            Streamed<EmptyMessage, CategoryDefinitionProto>(builder, Alarms, "GetAlarmDefinitionCategories");
            Streamed<AcknowledgementFilterProto, AlarmAcknowledgmentProto>(builder, Alarms, "GetAlarmAcknowledgements");
            Unary<AlarmsForIncidentDataFilterProto, AlarmCollectionProto>(builder, Alarms, "GetAlarmsForIncidentData");
            Unary<AlarmByIdFilterProto, AlarmProto>(builder, Alarms, "GetAlarmById");
            Unary<AlarmByEventIdFilterProto, AlarmProto>(builder, Alarms, "GetAlarmByEventId");
            Unary<AlarmsForAlarmDefinitionDataFilterProto, AlarmCollectionProto>(builder, Alarms, "GetAlarmsForAlarmDefinitionData");
            Unary<ProjectDescriptor, PQClassificationCollectionProto>(builder, Alarms, "GetAlarmPowerQualityClassifications");
            Unary<AcknowledgeRequestProto, AlarmAcknowledgeProto>(builder, Alarms, "AcknowledgeAlarms");
            Unary<EmptyMessage, CategoryDefinitionsProto>(builder, Alarms, "GetIncidentCategories");
            Unary<IncidentId, IncidentProto>(builder, Alarms, "GetIncidentById");
            Unary<IncidentId, AlarmDefinitionIdsProto>(builder, Alarms, "GetIncidentUniqueAlarmDefinitionIds");
            Unary<WaveformIdCollection, WaveformBundleCollection>(builder, Waveforms, "GetWaveformBundlesByWaveformIDs");
            Unary<AlarmIdCollection, WaveformBundleCollection>(builder, Waveforms, "GetWaveformBundlesByAlarmIDs");
            Unary<IncidentId, WaveformBundleCollection>(builder, Waveforms, "GetWaveformBundlesByIncidentID");
            Unary<HistoricalDataRequest, DataPointRes>(builder, "HistoricalDataService", "GetHistoricalData");
            Unary<DataPointReq, DataPointRes>(builder, "RealtimeDataService", "ReadDataPoints");
            Unary<LogEntry, EmptyMessage>(builder, "LoggingService", "Log");

            var server = new Server
            {
                Services = { builder.Build() },
                Ports = { new ServerPort(host, port, ServerCredentials.Insecure) }
            };
            server.Start();
            return server;
        }

        private void Unary<TRequest, TResponse>(ServerServiceDefinition.Builder builder, string service, string method)
            where TRequest : class, IMessage<TRequest>, new()
            where TResponse : class, IMessage<TResponse>, new()
        {
            builder.AddMethod(GenericClient.CreateMethod<TRequest, TResponse>(MethodType.Unary, service, method),
                (request, context) => Task.FromResult(Answer<TResponse>(service, method, request).FirstOrDefault() ?? new TResponse()));
        }

        private void Streamed<TRequest, TResponse>(ServerServiceDefinition.Builder builder, string service, string method)
            where TRequest : class, IMessage<TRequest>, new()
            where TResponse : class, IMessage<TResponse>, new()
        {
            builder.AddMethod(GenericClient.CreateMethod<TRequest, TResponse>(MethodType.ServerStreaming, service, method),
                async (request, responseStream, context) =>
                {
                    foreach (var response in Answer<TResponse>(service, method, request))
                    {
                        await responseStream.WriteAsync(response);
                    }
                });
        }

        private List<TResponse> Answer<TResponse>(string service, string method, IMessage request)
            where TResponse : class, IMessage<TResponse>, new()
        {
            var call = service + "/" + method;
            lock (Calls)
            {
                Calls.Add(call + " " + JsonFormatter.Default.Format(request));
                Console.WriteLine(Calls[Calls.Count - 1]);
            }

            var entry = (Data[call] as JArray ?? new JArray()).OfType<JObject>()
                .FirstOrDefault(e => Matches(request, e["request"] as JObject));
            return (entry?["responses"] as JArray ?? new JArray())
                .Select(response => JsonParser.Default.Parse<TResponse>(response.ToString()))
                .ToList();
        }

        /// <summary>True when every field that the entry sets has the call's value.</summary>
        private static bool Matches(IMessage request, JObject fields)
        {
            if (fields == null)
            {
                return true;
            }

            var expected = JsonParser.Default.Parse(fields.ToString(), request.Descriptor);
            return fields.Properties().All(property =>
            {
                var field = request.Descriptor.FindFieldByName(property.Name)
                    ?? request.Descriptor.Fields.InDeclarationOrder().First(f => f.JsonName == property.Name);
                return Equals(field.Accessor.GetValue(expected), field.Accessor.GetValue(request));
            });
        }
    }
}
