/*
 * Fetches waveform bundles through a gRPC wrapper by waveform ids, alarm ids or incident ids, then
 * sorts and optionally pages them. The filter's LookupType picks the query, and every branch that
 * queries passes its results through the same sort and page step before returning.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Generic.Alarms.Types.Waveforms;
using Garnovex.Alarms.Types.Grpc.Waveforms;
using Framework.Dependencies;

namespace Garnovex.Alarms.Types.Waveforms
{
    [FactoryProductionTarget(typeof(Generic.Alarms.Types.Waveforms.IWebWaveformDataProvider))]
    public class WebWaveformDataProvider : IWebWaveformDataProvider
    {
        private readonly IGrpcWaveformWrapper _waveformWrapper;

        public WebWaveformDataProvider()
        {
            _waveformWrapper = new GrpcWaveformWrapper();
        }

        public IReadOnlyCollection<WaveformBundle> GetWaveformBundles(WaveformFilter filter)
        {
            IReadOnlyCollection<WaveformBundle> bundles = new List<WaveformBundle>();

            // Lookup types are matched exactly and case-sensitively; "pqeventid" and any
            // unrecognized value leave the empty list in place.
            switch (filter.LookupType)
            {
                case "waveformid":
                    {
                        List<WaveformBundle> waveformBundles = _waveformWrapper.GetWaveformBundlesByWaveformIds(filter.Ids);
                        bundles = GetPaginatedResults(filter.PageNumber, filter.PageSize, waveformBundles);
                    }
                    break;
                case "alarmid":
                    {
                        List<WaveformBundle> waveformBundles = _waveformWrapper.GetWaveformBundlesByAlarmIds(filter.Ids);
                        bundles = GetPaginatedResults(filter.PageNumber, filter.PageSize, waveformBundles);
                    }
                    break;
                case "incidentid":
                    {
                        List<WaveformBundle> waveformBundles = new List<WaveformBundle>();

                        // Incident lookups are made one id at a time and concatenated, whereas the
                        // other two lookups pass all ids in a single call.
                        foreach (string id in filter.Ids)
                        {
                            waveformBundles.AddRange(_waveformWrapper.GetWaveformBundlesByIncidentId(id));
                        }

                        bundles = GetPaginatedResults(filter.PageNumber, filter.PageSize, waveformBundles);
                    }
                    break;
                case "pqeventid":
                    break;
            }

            return bundles;
        }

        private IReadOnlyCollection<WaveformBundle> GetPaginatedResults(int pageNumber, int pageSize, List<WaveformBundle> bundles)
        {
            // A null result from the wrapper is treated as no bundles.
            if (bundles == null)
            {
                bundles = new List<WaveformBundle>();
            }

            // Sorting happens before paging so pages are cut from a consistent time order; the
            // list is sorted in place.
            Sort(bundles);

            // Pages are 1-based: page 2 with size 10 skips 10 bundles and takes the next 10. If
            // either value is zero or negative, the whole sorted list is returned.
            if (pageNumber > 0 && pageSize > 0)
            {
                return bundles
                    .Skip((pageNumber - 1) * pageSize)
                    .Take(pageSize)
                    .ToList();
            }

            return bundles;
        }

        private static void Sort(List<WaveformBundle> bundles)
        {
            // Orders ascending by first trigger time, with ties broken by first point time and
            // then by last point time.
            bundles.Sort((a, b) =>
            {
                if (!a.TimeOfFirstTriggerUtc.Equals(b.TimeOfFirstTriggerUtc))
                {
                    return a.TimeOfFirstTriggerUtc.CompareTo(b.TimeOfFirstTriggerUtc);
                }

                if (!a.TimeOfFirstPointUtc.Equals(b.TimeOfFirstPointUtc))
                {
                    return a.TimeOfFirstPointUtc.CompareTo(b.TimeOfFirstPointUtc);
                }

                return a.TimeOfLastPointUtc.CompareTo(b.TimeOfLastPointUtc);
            });
        }
    }
}
