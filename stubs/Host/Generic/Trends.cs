// Stand-in for the host's trend item and trend layout contracts.
using System.Collections.Generic;
using Framework.Web.Types.Authorization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Generic.Trends.Types.Configuration
{
    public enum TrendShareLevel
    {
        Private,
        Public
    }

    /// <summary>A saved trend: its id, and the rest of its settings kept as they come.</summary>
    public class TrendItem
    {
        public string id { get; set; }

        [JsonExtensionData]
        public IDictionary<string, JToken> Settings { get; set; }
    }

    public interface IWebTrendItemProvider
    {
        void DeleteTrends(IEnumerable<string> ids);
        TrendItem GetTrend(string id);
        TrendItem SaveTrend(TrendItem trend);
    }
}

namespace Generic.Trends.Types.Layout
{
    public class TrendLayout
    {
        public string id { get; set; }
        public string text { get; set; }
        public Generic.Trends.Types.Configuration.TrendShareLevel shareLevel { get; set; }
        public List<string> items { get; set; }
    }

    public interface IWebTrendLayoutProvider
    {
        TrendLayout GetDefaultLayout(IWebUser currentUser);
        TrendLayout SaveLayout(IWebUser currentUser, TrendLayout layout);
    }
}
