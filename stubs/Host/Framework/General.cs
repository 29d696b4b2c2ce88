// Stand-in for the host's general web types: classification groups, JSON and logging.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Framework.Web.Types.General
{
    public class ItemGroup
    {
        public string Key { get; set; }
        public string DisplayName { get; set; }
        public List<ItemType> Types { get; set; } = new List<ItemType>();
    }

    public class ItemType
    {
        public string Key { get; set; }
        public string DisplayName { get; set; }
        public string GroupingKey { get; set; }
        public bool IsEnabledByDefault { get; set; }
    }
}

namespace Framework.Web.Types
{
    public static class JsonSerializer
    {
        public static T Deserialize<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }
    }
}

namespace Framework.Web.Types.Logging
{
    public interface IWebLogger
    {
        void LogError(string source, string message);
        void LogWarning(string source, string message);
        void LogInformation(string source, string message);
    }

    /// <summary>The host's logger: Instance writes its lines to standard error.</summary>
    public class Logger
    {
        public Logger(string name)
        {
            Instance = new StandardErrorLogger(name);
        }

        public IWebLogger Instance { get; }

        private class StandardErrorLogger : IWebLogger
        {
            private readonly string _name;

            public StandardErrorLogger(string name)
            {
                _name = name;
            }

            public void LogError(string source, string message) => Write("ERROR", source, message);
            public void LogWarning(string source, string message) => Write("WARNING", source, message);
            public void LogInformation(string source, string message) => Write("INFO", source, message);

            private void Write(string level, string source, string message)
            {
                Console.Error.WriteLine("{0} {1} [{2}/{3}] {4}", DateTime.UtcNow.ToString("o"), level, _name, source, message);
            }
        }
    }
}
