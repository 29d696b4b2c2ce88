// Stand-in for the host's trend data contracts.
using System;
using System.Collections.Generic;

namespace Framework.Web.Types.Data
{
    public interface IWebDataProvider
    {
        IEnumerable<DataResponse> CreateRealTimeDataSubscription(RealTimeDataRequest dataRequest);
        IEnumerable<DataResponse> GetHistoricalData(HistoricalDataRequest dataRequest);
        IEnumerable<DataResponse> GetRealTimeData(RealTimeDataRequest dataRequest);
        void RetireRealTimeDataSubscription(string clientId);
    }

    public class DataRequestPair
    {
        public string Source { get; set; }
        public string Topic { get; set; }
        public DateTime? LastDataTimestamp { get; set; }
        public bool IsHierarchyPair { get; set; }
        public string UniqueId { get; set; }
    }

    public class RealTimeDataRequest
    {
        public List<DataRequestPair> SourceMeasurementPairs { get; set; }
    }

    public class HistoricalDataRequest
    {
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public List<DataRequestPair> SourceMeasurementPairs { get; set; }
    }

    public class DataResponse
    {
        public string UniqueId { get; set; }
        public List<DataResponseDataPoint> Data { get; set; } = new List<DataResponseDataPoint>();
    }

    public class DataResponseDataPoint
    {
        public int AgeMS { get; set; }
        public DataResponseQuality Quality { get; set; }
        public DataResponseStatus ResponseStatus { get; set; }
        public DateTime Time { get; set; }
        public DateTime StatusTimeUtc { get; set; }
        public object Value { get; set; }
    }

    /// <summary>Numbered like the backend's quality codes.</summary>
    public enum DataResponseQuality
    {
        Bad = 0,
        Good = 1,
        Uncertain = 2
    }

    public enum DataResponseStatus
    {
        Good,
        BadOther
    }
}
