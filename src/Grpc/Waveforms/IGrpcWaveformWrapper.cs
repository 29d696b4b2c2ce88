/*
 * Declares lookups that return waveform bundles selected by a list of alarm ids, a single incident
 * id, or a list of waveform ids.
 */
using Generic.Alarms.Types.Waveforms;
using System.Collections.Generic;

namespace Garnovex.Alarms.Types.Grpc.Waveforms
{
    public interface IGrpcWaveformWrapper
    {
        List<WaveformBundle> GetWaveformBundlesByAlarmIds(List<string> alarmIds);
        List<WaveformBundle> GetWaveformBundlesByIncidentId(string incidentId);
        List<WaveformBundle> GetWaveformBundlesByWaveformIds(List<string> waveformIds);
    }
}
