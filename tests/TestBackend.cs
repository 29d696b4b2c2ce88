using System;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using Framework.Web.Types.Authorization;
using Framework.Web.Types.Configuration;
using Garnovex.Alarms.Backend;
using Newtonsoft.Json.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Garnovex.Alarms.Types.Tests
{
    /// <summary>
    /// The backend stand-in, started once in-process at the library's configured address, and the
    /// host's settings, reset for each test.
    /// </summary>
    public static class TestBackend
    {
        private static readonly BackendServer Server = Start();

        private static BackendServer Start()
        {
            var address = ConfigurationManager.AppSettings["GarnovexWebService"].Split(':');
            var server = new BackendServer(new JObject());
            server.Start(address[0], int.Parse(address[1]));
            return server;
        }

        /// <summary>The backend answers from the sample data, with the given entries in place of its own.</summary>
        public static BackendServer Answer(string entries = "{}")
        {
            var data = JObject.Parse(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sample-data.json")));
            data.Merge(JObject.Parse(entries), new JsonMergeSettings { MergeArrayHandling = MergeArrayHandling.Replace });
            Server.Data = data;
            Server.Calls.Clear();
            Settings = new NameValueCollection { { "HostDataFolder", Path.Combine(Path.GetTempPath(), "garnovex-tests-" + Guid.NewGuid()) } };
            AuthorizationSupport.CurrentUser = User;
            return Server;
        }

        public static IWebUser User { get; } = new WebUser { FullyQualifiedName = @"DOMAIN\operator" };

        /// <summary>The host's settings that the providers and stand-ins read.</summary>
        public static NameValueCollection Settings
        {
            get { return ConfigurationSupport.ConfigurationProvider; }
            set { ConfigurationSupport.ConfigurationProvider = value; }
        }

        /// <summary>Writes a resource file of the internationalization stand-in.</summary>
        public static void Strings(string resourceSet, string json)
        {
            Directory.CreateDirectory(Path.Combine(Settings["HostDataFolder"], "Resources"));
            File.WriteAllText(Path.Combine(Settings["HostDataFolder"], "Resources", resourceSet + ".json"), json);
        }
    }
}
