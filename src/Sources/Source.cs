using Generic.Alarms.Types.Sources;

namespace Garnovex.Alarms.Types.Sources
{
    /// <summary>
    /// Represents a source to be associated with a given alarm event
    /// </summary>
    public class Source : ISource
    {
        /// <summary>
        /// Source id
        /// </summary>
        public string SourceId { get; set; }

        /// <summary>
        /// Source's friendly display name
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// Source's name used by the system
        /// </summary>
        public string SystemName { get; set; }

        /// <summary>
        /// IANA time zone name
        /// </summary>
        public string IanaTimeZoneName { get; set; }
    }
}
