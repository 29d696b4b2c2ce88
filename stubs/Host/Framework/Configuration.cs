// Stand-in for the host's configuration store: settings are read from ConfigurationProvider,
// the running program's appSettings unless the host sets another collection.
using System;
using System.Collections.Specialized;
using System.Configuration;
using System.Globalization;

namespace Framework.Web.Types.Configuration
{
    public static class ConfigurationSupport
    {
        public static NameValueCollection ConfigurationProvider { get; set; } = ConfigurationManager.AppSettings;

        /// <summary>
        /// The setting <paramref name="name"/> converted to the default's type, or the default when
        /// it is absent.
        /// </summary>
        public static T GetConfigurationValue<T>(NameValueCollection provider, string application, string group, string name, T defaultValue)
        {
            var value = provider?[name];
            if (value == null)
            {
                return defaultValue;
            }

            return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
        }
    }
}

namespace Framework.Web.Types.Configuration
{
    /// <summary>
    /// The folder that the host setting "HostDataFolder" names (relative to the application's
    /// folder), where the file, entity and string stand-ins keep their data.
    /// </summary>
    internal static class HostDataFolder
    {
        public static string Combine(params string[] parts)
        {
            var folder = ConfigurationSupport.GetConfigurationValue(ConfigurationSupport.ConfigurationProvider, "Web Application", "Host", "HostDataFolder", "HostData");
            var root = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, folder);
            return System.IO.Path.Combine(root, System.IO.Path.Combine(parts));
        }
    }
}
