/*
 * Fetches waveform bundles from the remote WaveformService by alarm ids, by incident id or by
 * waveform ids. Each method builds its request with WebWaveformGrpcMapper, makes one call through
 * the generic client on the shared client channel, and maps the response back into domain bundles.
 * Through the mapper, null id inputs become empty requests and a null response becomes an empty
 * list.
 */
using System.Collections.Generic;
using Generic.Alarms.Types.Waveforms;
using GenericGrpcStandard.Client;
using GenericGrpcStandard.Interfaces;

using Protobuf;
using Protobuf.Common;
using Protobuf.Waveforms;
using Garnovex.Alarms.Types.Communications;

using WaveformBundle = Generic.Alarms.Types.Waveforms.WaveformBundle;

namespace Garnovex.Alarms.Types.Grpc.Waveforms
{
    public class GrpcWaveformWrapper : IGrpcWaveformWrapper
    {
        private readonly IGenericClient _genericClient;


        /// <summary>
        /// Uses a new GenericClient; the other constructor lets a caller supply its own client.
        /// </summary>
        public GrpcWaveformWrapper()
            : this(new GenericClient())
        {

        }

        public GrpcWaveformWrapper(IGenericClient genericClient)
        {
            _genericClient = genericClient;
        }

        public List<WaveformBundle> GetWaveformBundlesByAlarmIds(List<string> alarmIds)
        {
            // The service and method names are matched by the remote side exactly as written, so
            // changing either string breaks the call.
            WaveformBundleCollection resultCollection =  _genericClient.Invoke<AlarmIdCollection, WaveformBundleCollection>(GarnovexAlarmsClientChannel.Instance.ClientChannel, "WaveformService", "GetWaveformBundlesByAlarmIDs", WebWaveformGrpcMapper.AlarmIdListToProtobuf(alarmIds));

            return WebWaveformGrpcMapper.ProtobufToWaveformCollection(resultCollection);
        }

        public List<WaveformBundle> GetWaveformBundlesByIncidentId(string incidentId)
        {
            WaveformBundleCollection resultCollection = _genericClient.Invoke<IncidentId, WaveformBundleCollection>(GarnovexAlarmsClientChannel.Instance.ClientChannel, "WaveformService", "GetWaveformBundlesByIncidentID", WebWaveformGrpcMapper.IncidentIdToProtobuf(incidentId));

            return WebWaveformGrpcMapper.ProtobufToWaveformCollection(resultCollection);
        }

        public List<WaveformBundle> GetWaveformBundlesByWaveformIds(List<string> waveformIds)
        {
            WaveformBundleCollection resultCollection = _genericClient.Invoke<WaveformIdCollection, WaveformBundleCollection>(GarnovexAlarmsClientChannel.Instance.ClientChannel, "WaveformService", "GetWaveformBundlesByWaveformIDs", WebWaveformGrpcMapper.WaveformIdCollectionToProtobuf(waveformIds));

            return WebWaveformGrpcMapper.ProtobufToWaveformCollection(resultCollection);
        }
    }
}
