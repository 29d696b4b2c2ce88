using System;
using System.Collections.Generic;
using System.Linq;
using Framework.Dependencies;
using Generic.Alarms.Types.Filters;
using Generic.Alarms.Types.Incidents;
using Generic.Alarms.Types.PQEvents;
using Generic.Alarms.Types.QuantitySets;
using Google.Protobuf.Collections;
using Protobuf.Alarms;
using Framework.Web.Types.General;
using Framework.Web.Types.Internationalization;
using Garnovex.Alarms.Types.Proto.AlarmEvents;

namespace Garnovex.Alarms.Types.Incidents
{
    /// <summary>
    /// Incident implementation of the HMI interface IIncidentDisplay.
    /// </summary>
    public class IncidentDisplay : IIncidentDisplay
    {

        /// <summary>
        /// The standard formatting for two purpose display strings is to include a spaced dash between the two items.
        /// </summary>
        public const string StandardTwoItemSeperator = "–";
        /// <summary>
        /// The standard formatting for two purpose display strings is to include a spaced dash between the two items.
        /// </summary>
        public const string StandardTwoItemFormatString = "{0} "+StandardTwoItemSeperator+" {1}";

        /// <summary>
        ///  Unique identifier for the IncidentDisplay.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// String representation for the type.
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// Number of active alarms for the IncidentDisplay.
        /// </summary>
        public int NumberOfActiveAlarms
        {
            get; set;
        }


        /// <summary>
        /// Number of unacknowledged alarms for the  IncidentDisplay.
        /// </summary>
        public int NumberOfUnacknowledgedAlarms
        {
            get; set;
        }

        /// <summary>
        /// General description of What the incident describes.
        /// </summary>
        public string WhatSummaryText
        {
            get; set;
        }

        /// <summary>
        /// Text that provides more specific details in the What regarding the event.
        /// </summary>
        public string WhatDetailText
        {
            get; set;
        }

        /// <summary>
        /// General description of where the incident describes.
        /// </summary>
        public string WhereSummaryText
        {
            get; set;
        }

        /// <summary>
        /// Text that provides more specific details in the Where regarding the event.
        /// </summary>
        public string WhereDetailText
        {
            get; set;
        }


        /// <summary>
        /// Collection of IncidentSources.
        /// </summary>
        public IReadOnlyCollection<Generic.Alarms.Types.Sources.ISource> Sources
        {
            get; set;
        }

        /// <summary>
        /// Time the IncidentDisplay starts in Utc time.
        /// </summary>
        public DateTime StartTimeUtc
        {
            get; set;
        }

        /// <summary>
        /// Time the IncidentDisplay ends in Utc time.
        /// </summary>
        public DateTime EndTimeUtc
        {
            get; set;
        }

        /// <summary>
        /// Duration of the IncidentDisplay in milliseconds.
        /// </summary>
        public double DurationMs
        {
            get; set;
        }

        /// <summary>
        /// The priority of the IncidentDisplay.
        /// </summary>
        public int Priority
        {
            get; set;
        }

        /// <summary>
        /// Enumerated value of the EventTimeQuality of the IncidentDisplay.
        /// Used to determine which quality icon to display.
        /// </summary>
        public Generic.Alarms.Types.TimeQuality.TimeQualityType TimeQuality
        {
            get; set;
        }

        /// <summary>
        /// The time in microseconds of when the IncidentDisplay occurred.
        /// </summary>
        public int TimeQualityMicroseconds
        {
            get; set;
        }


        /// <summary>
        /// The unique identifier of the power quality event associated
        /// with the pq event view to display for this incidentDisplay.
        /// </summary>
        public string PQEventId
        {
            get;set;
        }

        /// <summary>
        /// The representative power quality event associated
        /// with the pq event view to display for this incidentDisplay.
        /// </summary>
        public IPQEventDisplay PQEvent
        {
            get; set;
        }

        /// <summary>
        /// DDD direction from the power quality event associated
        /// with the pq event view to display for this incidentDisplay.
        /// </summary>
        public DDDDirection DDDDirection 
        {
            get; set;
        }

        /// <summary>
        /// DDD confidence from the power quality event associated
        /// with the pq event view to display for this incidentDisplay.
        /// </summary>
        public DDDConfidence DDDConfidence
        {
            get; set;
        }

        /// <summary>
        /// Time of when the IncidentDisplay was last modified in UTC
        /// </summary>
        public DateTime LastModifiedUtc
        {
            get; set;
        }

        /// <summary>
        /// The load change percent for this incident
        /// </summary>
        public double LoadChangePercent
        {
            get; set;
        }

        /// <summary>
        /// Creates a new instance; initializing basic immutable properties.
        /// </summary>
        public IncidentDisplay()
        {
            // Sources starts as an empty list, so a new display never exposes a null collection.
            Sources = new List<Generic.Alarms.Types.Sources.ISource>();
        }
    }

    /// <summary>
    /// An HMI Provider which provides alarm event display classes from sources stored in the Framework.
    /// </summary>

    [FactoryProductionTarget(typeof(IWebIncidentDataProvider))]
    public class WebIncidentDataProvider : IWebIncidentDataProvider
    {
        private readonly IProtoAlarmEventWrapper _alarmEventWrapper;
        private readonly IWebInternationalizationProvider _webInternationalizationProvider;

        /// <summary>
        /// Creates a new WebIncidentDataProvider.
        /// </summary>
        public WebIncidentDataProvider() : this(new ProtoAlarmEventWrapper(), ObjectFactory.Resolve<IWebInternationalizationProvider>()) 
        {
        }

        /// <summary>
        /// Constructs a WebIncidentDataProvider
        /// </summary>
        public WebIncidentDataProvider(IProtoAlarmEventWrapper alarmEventWrapper, IWebInternationalizationProvider webInternationalizationProvider)
        {
            this._alarmEventWrapper = alarmEventWrapper;
            _webInternationalizationProvider = webInternationalizationProvider;
        }

        /// <summary>
        /// Returns a list of incident categories, as stored in the Framework.
        /// </summary>
        /// <returns>A collection of ItemGroup, each entry stored is a unique incident classification</returns>
        public IReadOnlyCollection<ItemGroup> GetIncidentClassificationData()
        {
            // Category names are localised through keys that start with the "ACLS_IncidentType_"
            // prefix.
            return WebAlarmProtoMapper.CategoryDefinitionsProtoToCategoryDefinitions(_webInternationalizationProvider, _alarmEventWrapper.GetIncidentCategories(), "ACLS_IncidentType_");
        }

        /// <summary>
        /// Gets a collection of incident displays matching the filter from the Framework.
        /// </summary>
        /// <returns>A collection of incident displays</returns>
        public IReadOnlyCollection<IIncidentDisplay> GetIncidentDisplays(IncidentFilter filter, int retries)
        {
            // Priority range and filter are expanded into an explicit list lazily, through the
            // callback, only if the mapper calls it.
            var filterProto = WebAlarmProtoMapper.IncidentFilterToIncidentFilterProto(filter, () =>
                FilterSupport.GetPriorities(filter.PriorityMinimum, filter.PriorityMaximum, filter.PriorityFilter, true));

            // The project name is fixed and overrides whatever the mapper set.
            filterProto.Project = "Project1";

            // Newest first, truncated to MaxRecords after the fetch, so the service may return
            // more incidents than are kept. A MaxRecords of zero or less yields an empty list. The
            // retries argument is not used.
            return WebAlarmProtoMapper.IncidentProtoToIncidentDisplay(_webInternationalizationProvider, _alarmEventWrapper.GetIncidents(filterProto))
                .OrderByDescending(a => a.StartTimeUtc)
                .Take(filter.MaxRecords)
                .ToList();
        }

        /// <summary>
        /// Gets an incident display associated with the incident id from the Framework.
        /// </summary>
        /// <param name="incidentId">Incident id</param>
        /// <returns>An incident display of associated to the the incident id. If no associated alarm display exist, null is returned.</returns>
        public IIncidentDisplay GetIncidentDisplay(string incidentId)
        {
            // Passes the mapper's result straight through, so any null for a missing incident
            // comes from the mapper.
            return WebAlarmProtoMapper.IncidentProtoToIncidentDisplay(_webInternationalizationProvider, _alarmEventWrapper.GetIncidentById(WebAlarmProtoMapper.IncidentIdToProto(incidentId)));
        }

        public IReadOnlyCollection<string> GetIncidentUniqueAlarmDefinitionIds(string incidentId)
        {
            return WebAlarmProtoMapper.AlarmDefinitionIdsProtoToList(_alarmEventWrapper.GetIncidentUniqueAlarmDefinitionIds(WebAlarmProtoMapper.IncidentIdToProto(incidentId)));
        }

        public IReadOnlyCollection<string> GetIncidentPowerQualityClassifications()
        {
            // No power-quality classifications exist; an empty list is always returned.
            return new List<string>();
        }
    }
}
