/*
 * Settable pair of an item's id and name together with its category's id and name, plus a
 * default-enabled flag.
 */
using Generic.Alarms.Types.Alarms;

namespace Garnovex.Alarms.Types.Alarms
{
    public class CategoryDefinition
    {
        public string Id { get; set; }

        public string DisplayName { get; set; }

        public string CategoryId { get; set; }

        public string CategoryDisplayName { get; set; }
        public bool IsEnabledByDefault { get; set; }
    }
}
