// Stand-in for the host's internationalization service: the strings of a resource set and locale
// come from the JSON file (key to text) "Resources/<set>.<locale>.json" under the host data
// folder ("Resources/<set>.json" for no locale); no file, no strings. The user's language is the
// host setting "UserLanguage".
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Framework.Dependencies;
using Framework.Web.Types.Authorization;
using Framework.Web.Types.Configuration;
using Newtonsoft.Json;

namespace Framework.Web.Types.Internationalization
{
    public interface IWebInternationalizationProvider
    {
        UserSettings GetUserSettings(IWebUser user);

        ResourceSetStrings GetStringsForResourceSetAndLocale(string resourceSet, string locale);
    }

    public class UserSettings
    {
        public string Language { get; set; }
    }

    public class ResourceString
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }

    public class ResourceSetStrings
    {
        public List<ResourceString> Strings { get; set; } = new List<ResourceString>();
    }

    [FactoryProductionTarget(typeof(IWebInternationalizationProvider))]
    public class WebInternationalizationProvider : IWebInternationalizationProvider
    {
        public UserSettings GetUserSettings(IWebUser user)
        {
            return new UserSettings
            {
                Language = ConfigurationSupport.GetConfigurationValue(ConfigurationSupport.ConfigurationProvider, "Web Application", "Host", "UserLanguage", string.Empty)
            };
        }

        public ResourceSetStrings GetStringsForResourceSetAndLocale(string resourceSet, string locale)
        {
            var path = HostDataFolder.Combine("Resources", string.IsNullOrEmpty(locale) ? resourceSet + ".json" : resourceSet + "." + locale + ".json");
            var result = new ResourceSetStrings();
            if (File.Exists(path))
            {
                result.Strings = JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path))
                    .Select(s => new ResourceString { Key = s.Key, Value = s.Value })
                    .ToList();
            }

            return result;
        }
    }
}
