/*
 * Converts plain id lists into waveform protobuf requests, and waveform protobuf responses into
 * the generic domain bundles. Each converter treats a null input as empty and returns a new empty
 * message or object instead of throwing, so none of them returns null. Bundle conversion walks
 * down the tree: each bundle maps its source, its times and each series, and each series copies
 * its data rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Protobuf.Common;
using Protobuf.Waveforms;
using Garnovex.Alarms.Types.Sources;

namespace Garnovex.Alarms.Types.Grpc.Waveforms
{
    public static class WebWaveformGrpcMapper
    {
        public static AlarmIdCollection AlarmIdListToProtobuf(List<string> alarmIds)
        {
            // A null list yields an empty collection, the same as an empty list; the entries are
            // added in order, without de-duplicating.
            if (alarmIds == null)
            {
                return new AlarmIdCollection();
            }

            AlarmIdCollection result = new AlarmIdCollection();

            foreach (string alarmId in alarmIds)
            {
                result.AlarmIds.Add(alarmId);
            }

            return result;
        }

        public static IncidentId IncidentIdToProtobuf(string incidentId)
        {
            // A null id is sent as an empty string, because protobuf string fields do not accept
            // null.
            return new IncidentId { Value = incidentId ?? String.Empty };
        }

        public static WaveformIdCollection WaveformIdCollectionToProtobuf(List<string> waveformIds)
        {
            if (waveformIds == null)
            {
                return new WaveformIdCollection();
            }

            WaveformIdCollection result = new WaveformIdCollection();

            foreach (string waveformId in waveformIds)
            {
                result.WaveformIds.Add(waveformId);
            }

            return result;
        }

        public static List<Generic.Alarms.Types.Waveforms.WaveformBundle> ProtobufToWaveformCollection(WaveformBundleCollection source)
        {
            if (source == null)
            {
                return new List<Generic.Alarms.Types.Waveforms.WaveformBundle>();
            }

            List<Generic.Alarms.Types.Waveforms.WaveformBundle> result = new List<Generic.Alarms.Types.Waveforms.WaveformBundle>();

            foreach (Protobuf.Waveforms.WaveformBundle waveform in source.WaveformBundles)
            {
                result.Add(ProtobufToWaveform(waveform));
            }

            return result;
        }

        public static Source ProtobufToSource(EventSource source)
        {
            if (source == null)
            {
                return new Source();
            }

            return new Source
            {
                SourceId = source.SourceId,
                DisplayName = source.DisplayName,
                SystemName = source.SystemName,
                IanaTimeZoneName = IanaTimeZoneConverter.ToIanaTimeZoneName(source.IanaTimeZoneName)
            };
        }

        public static Generic.Alarms.Types.Waveforms.WaveformBundleSeries ProtobufToWaveformBundleSeries(Protobuf.Waveforms.WaveformBundleSeries source)
        {
            if (source == null)
            {
                return new Generic.Alarms.Types.Waveforms.WaveformBundleSeries();
            }

            Generic.Alarms.Types.Waveforms.WaveformBundleSeries result = new Generic.Alarms.Types.Waveforms.WaveformBundleSeries
            {
                ChannelLabel = source.ChannelLabel,
                ChannelLabelInvariant = source.ChannelLabelInvariant,
                WaveformId = source.WaveformId,
                Phase = source.Phase
            };

            if (source.DataArray != null)
            {
                // The result has one row per DataArray message, and each row is sized by its own
                // Data; for example, entries of 3 and 5 values give a double[2][] with rows of
                // length 3 and 5.
                result.DataArray = new double[source.DataArray.Count][];
                // index tracks the row to fill, because the repeated field is walked with foreach.
                int index = 0;
                foreach (DataArray dataArray in source.DataArray)
                {
                    result.DataArray[index] = dataArray.Data.ToArray();
                    index++;
                }
            }

            return result;
        }

        public static Generic.Alarms.Types.Waveforms.WaveformBundle ProtobufToWaveform(Protobuf.Waveforms.WaveformBundle source)
        {
            if (source == null)
            {
                return new Generic.Alarms.Types.Waveforms.WaveformBundle();
            }

            Generic.Alarms.Types.Waveforms.WaveformBundle result = new Generic.Alarms.Types.Waveforms.WaveformBundle
            {
                Source = ProtobufToSource(source.Source),
                Series = new List<Generic.Alarms.Types.Waveforms.WaveformBundleSeries>(),
                TimeOfFirstTriggerUtc = new DateTime(source.TimeOfFirstTriggerUtc),
                TimeOfFirstPointUtc = new DateTime(source.TimeOfFirstPointUtc),
                TimeOfLastPointUtc = new DateTime(source.TimeOfLastPointUtc),
                TimestampsOffsetFromFirstPoint = source.TimestampsOffsetFromFirstPoint,
                SamplingFrequency = source.SamplingFrequency
            };

            if (source.Series != null)
            {
                foreach (Protobuf.Waveforms.WaveformBundleSeries waveformSeries in source.Series)
                {
                    result.Series.Add(ProtobufToWaveformBundleSeries(waveformSeries));
                }
            }

            return result;
        }
    }
}
