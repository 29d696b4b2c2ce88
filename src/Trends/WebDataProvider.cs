/*
 * Reads trend data points from gRPC services and reshapes them into one DataResponse per requested
 * source-topic pair. Both read methods follow the same path: build a request proto from the pairs,
 * call a service over the shared client channel, group the returned points by data point id, then
 * walk the requested pairs in order to attach the matching points. The historical read also drops
 * points that are not newer than each pair's last known timestamp. Failures are logged and
 * swallowed, so callers receive whatever responses were built before the error, possibly none.
 */
using Framework.Dependencies;
using Framework.Web.Types.Data;
using GenericGrpcStandard.Client;
using GenericGrpcStandard.Interfaces;
using Garnovex.Alarms.Types.Communications;
using Protobuf.Common;
using System;
using System.Collections.Generic;
using System.Globalization;
using Framework.Web.Types.Logging;

namespace Garnovex.Alarms.Types.Trends
{
    [FactoryProductionTarget(typeof(IWebDataProvider))]
    public class WebDataProvider : IWebDataProvider
    {
        private readonly IGenericClient _genericClient;
        private readonly IWebLogger _logger;
        private const string LoggingSource = "WebDataProvider";

        /// <summary>
        /// Parameterless constructor used by the factory; it builds a fresh client and a logger
        /// tagged with LoggingSource, while the second constructor takes both from the caller.
        /// </summary>
        public WebDataProvider() : this(new GenericClient(), new Logger(LoggingSource).Instance)
        {
        }

        public WebDataProvider(IGenericClient genericClient, IWebLogger logger)
        {
            _genericClient = genericClient;            
            _logger = logger;
        }

        /// <summary>
        /// Serves a subscription request as a single immediate read; nothing is recorded, so each
        /// call runs the read again.
        /// </summary>
        public IEnumerable<DataResponse> CreateRealTimeDataSubscription(RealTimeDataRequest dataRequest)
        {
            return GetRealTimeData(dataRequest);
        }

        public IEnumerable<DataResponse> GetHistoricalData(HistoricalDataRequest dataRequest)
        {
            List<DataResponse> response = new List<DataResponse>();
            // Start and end dates are sent as DateTime ticks, so the service receives raw
            // 100-nanosecond counts with no time zone information.
            Protobuf.HistoricalData.HistoricalDataRequest histRequest = new Protobuf.HistoricalData.HistoricalDataRequest()
            {
                EndDate = dataRequest.EndDate.Ticks,
                StartDate = dataRequest.StartDate.Ticks
            };

            foreach (DataRequestPair pair in dataRequest.SourceMeasurementPairs)
            {
                // A pair with no last timestamp is sent with DateTime.MinValue ticks, which is 0,
                // so there is no lower bound on the data asked for.
                histRequest.SourceMeasurementPairs.Add(new Protobuf.HistoricalData.DataRequestPair()
                {
                    Source = pair.Source,
                    Topic = pair.Topic,
                    LastDataTimestamp = pair.LastDataTimestamp?.Ticks ?? DateTime.MinValue.Ticks,
                    IsHierarchyPair = pair.IsHierarchyPair,
                    UniqueId = pair.UniqueId
                });
            }

            try
            {
                DataPointRes res = _genericClient.Invoke<Protobuf.HistoricalData.HistoricalDataRequest, DataPointRes>(GarnovexAlarmsClientChannel.Instance.ClientChannel, "HistoricalDataService", "GetHistoricalData", histRequest);
                // Ids are grouped case-insensitively, so a point returned as "METER1.VOLTAGE"
                // still matches a request for source "Meter1" and topic "Voltage"; points for one
                // id keep their arrival order.
                Dictionary<string, List<DataPointItem>> dataPointsById = new Dictionary<string, List<DataPointItem>>(StringComparer.InvariantCultureIgnoreCase);

                foreach (DataPointItem datapoint in res.Data)
                {
                    if (!dataPointsById.ContainsKey(datapoint.DataPointId))
                    {
                        dataPointsById[datapoint.DataPointId] = new List<DataPointItem>();
                    }

                    dataPointsById[datapoint.DataPointId].Add(datapoint);
                }

                // Responses follow the request order, one per pair, including pairs with no
                // matching points, which get an empty Data list; duplicate pairs each get their
                // own copy of the points.
                foreach (DataRequestPair pair in dataRequest.SourceMeasurementPairs)
                {
                    DataResponse resp = new DataResponse() { UniqueId = pair.UniqueId };

                    if (dataPointsById.TryGetValue(pair.Source + "." + pair.Topic, out List<DataPointItem> dataPoints))
                    {
                        foreach (DataPointItem datapoint in dataPoints)
                        {
                            object value = datapoint.Value;

                            try
                            {
                                // Numeric text becomes a double, parsed with invariant culture and
                                // NumberStyles.Any, so "1,234.5" yields 1234.5; text that does not
                                // parse, such as "abc", is passed on as the original string.
                                if (double.TryParse(datapoint.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out double resultValue))
                                {
                                    value = resultValue;
                                }
                            }
                            catch (ArgumentException)
                            {
                            }

                            // Ticks from the service are read as UTC; with a last timestamp of
                            // 10:00:00, points at 10:00:00 and 10:00:05 yield only the 10:00:05
                            // point.
                            DateTime datapointTime = new DateTime(datapoint.DataTime, DateTimeKind.Utc);

                            // Only send the response for datapoints after the current set in the request
                            if (pair.LastDataTimestamp.HasValue && datapointTime <= pair.LastDataTimestamp) continue;

                            // The raw quality code is cast straight to DataResponseQuality, while
                            // the status is Good only for code 1 and BadOther for any other code.
                            resp.Data.Add(new DataResponseDataPoint()
                            {
                                AgeMS = 0,
                                Quality = (DataResponseQuality)datapoint.Quality,
                                ResponseStatus = datapoint.Quality == 1 ? DataResponseStatus.Good : DataResponseStatus.BadOther,
                                Time = datapointTime,
                                StatusTimeUtc = default(DateTime).ToUniversalTime(),
                                Value = value
                            });
                        }
                    }

                    response.Add(resp);
                }
            }
            catch (Exception e)
            {
                // Only the message is logged and the exception is not rethrown, so a failed call
                // still returns the list built so far.
                _logger.LogError(LoggingSource, e.Message);
            }

            return response;
        }

        public IEnumerable<DataResponse> GetRealTimeData(RealTimeDataRequest dataRequest)
        {
            List<DataResponse> response = new List<DataResponse>();

            // Realtime reads use fixed project and document names rather than values taken from
            // the request.
            Protobuf.RealtimeData.DataPointReq request = new Protobuf.RealtimeData.DataPointReq
            {
                Project = "PLS_Example",
                DocumentId = "PLS_Example"
            };

            foreach (DataRequestPair pair in dataRequest.SourceMeasurementPairs)
            {
                // The data point id is the source and topic joined by a dot, the same key later
                // used to look up returned points.
                request.DataPointIds.Add(pair.Source + "." + pair.Topic);
            }

            try
            {
                DataPointRes res = _genericClient.Invoke<Protobuf.RealtimeData.DataPointReq, DataPointRes>(GarnovexAlarmsClientChannel.Instance.ClientChannel, "RealtimeDataService", "ReadDataPoints", request);
                Dictionary<string, List<DataPointItem>> dataPointsById = new Dictionary<string, List<DataPointItem>>(StringComparer.InvariantCultureIgnoreCase);

                foreach (DataPointItem datapoint in res.Data)
                {
                    if (!dataPointsById.ContainsKey(datapoint.DataPointId))
                    {
                        dataPointsById[datapoint.DataPointId] = new List<DataPointItem>();
                    }

                    dataPointsById[datapoint.DataPointId].Add(datapoint);
                }

                foreach (DataRequestPair pair in dataRequest.SourceMeasurementPairs)
                {
                    DataResponse resp = new DataResponse() { UniqueId = pair.UniqueId };

                    // Unlike the historical read, every returned point for the pair is included,
                    // with no timestamp filtering.
                    if (dataPointsById.TryGetValue(pair.Source + "." + pair.Topic, out List<DataPointItem> dataPoints))
                    {
                        foreach (DataPointItem datapoint in dataPoints)
                        {
                            object value = datapoint.Value;

                            try
                            {
                                if (double.TryParse(datapoint.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out double resultValue))
                                {
                                    value = resultValue;
                                }
                            }
                            catch (ArgumentException)
                            {
                            }

                            resp.Data.Add(new DataResponseDataPoint()
                            {
                                AgeMS = 0,
                                Quality = (DataResponseQuality)datapoint.Quality,
                                ResponseStatus = datapoint.Quality == 1 ? DataResponseStatus.Good : DataResponseStatus.BadOther,
                                Time = new DateTime(datapoint.DataTime, DateTimeKind.Utc),
                                StatusTimeUtc = default(DateTime).ToUniversalTime(),
                                Value = value
                            });
                        }
                    }

                    response.Add(resp);
                }
            }
            catch (Exception e)
            {
                _logger.LogError(LoggingSource, e.Message);
            }

            return response;
        }

        /// <summary>
        /// Returns without action; the class keeps no per-client state to release.
        /// </summary>
        public void RetireRealTimeDataSubscription(string clientId)
        {
            return;
        }
    }
}
