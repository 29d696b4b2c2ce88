/*
 * Fetches alarm definitions for the web layer. Each call turns its input into a proto filter
 * through WebAlarmProtoMapper, asks the injected IProtoAlarmEventWrapper for matching definitions,
 * and maps the reply back to display objects, localized through the injected internationalization
 * provider. Neither method keeps state between calls beyond the two injected collaborators.
 */
using System.Collections.Generic;
using System.Linq;
using Framework.Dependencies;
using Framework.Web.Types.Internationalization;
using Generic.Alarms.Types.AlarmDefinitions;
using Generic.Alarms.Types.Filters;
using Garnovex.Alarms.Types.Proto.AlarmEvents;
using Protobuf.Alarms;

namespace Garnovex.Alarms.Types.AlarmDefinitions
{
    [FactoryProductionTarget(typeof(IWebAlarmDefinitionDataProvider))]
    public class WebAlarmDefinitionDataProvider : IWebAlarmDefinitionDataProvider
    {
        private readonly IProtoAlarmEventWrapper _alarmEventWrapper;
        private readonly IWebInternationalizationProvider _webInternationalizationProvider;

        /// <summary>
        /// The parameterless path builds a fresh ProtoAlarmEventWrapper itself and resolves the
        /// internationalization provider from ObjectFactory; the second constructor takes both
        /// directly, which allows substitutes.
        /// </summary>
        public WebAlarmDefinitionDataProvider()
            : this(new ProtoAlarmEventWrapper(), ObjectFactory.Resolve<IWebInternationalizationProvider>())
        {
        }

        public WebAlarmDefinitionDataProvider(IProtoAlarmEventWrapper alarmEventWrapper, IWebInternationalizationProvider webInternationalizationProvider)
        {
            this._alarmEventWrapper = alarmEventWrapper;
            this._webInternationalizationProvider = webInternationalizationProvider;
        }

        /// <summary>
        /// Gets a list of AlarmDefinitions based on the filter provided.
        /// </summary>
        /// <param name="filter">Filter options</param>
        public IReadOnlyCollection<IAlarmDefinitionDisplay> GetAlarmDefinitions(AlarmDefinitionFilter filter)
        {
            // The caller's filter is changed in place: any ModifiedSinceUtc later than
            // DateTime.MinValue lifts the record cap, and a null filter throws here.
            if (filter.ModifiedSinceUtc > System.DateTime.MinValue)
            {
                filter.MaxRecords = -1; //count must be -1, no limit - this guarantees we're getting the same number of changed (vs new) definitions as tracked in the WeB UI as well
            }

            // Priorities go to the mapper as a callback, so they are computed from the filter's
            // minimum, maximum and PriorityFilter only when the mapper invokes it.
            var protoFilter = WebAlarmProtoMapper.AlarmDefintionFilterToAlarmDefinitionFilterProto(filter,
                                                                                                   () =>
                                                                                                   FilterSupport.GetPriorities(
                                                                                                       filter.PriorityMinimum,
                                                                                                       filter.PriorityMaximum,
                                                                                                       filter.PriorityFilter,
                                                                                                       true));
            var results = this._alarmEventWrapper.GetAlarmDefinitions(protoFilter);
            return WebAlarmProtoMapper.AlarmDefinitionProtoToAlarmDefinitionDisplay(this._webInternationalizationProvider, results);
        }

        public IAlarmDefinitionDisplay GetAlarmDefinition(string alarmDefinitionId)
        {
		    var idsList = new List<string>();
		    idsList.Add(alarmDefinitionId);
		    // A one-element id list asks the wrapper for just this definition.
		    var protoFilter = WebAlarmProtoMapper.AlarmDefintionFilterProtoById(idsList);
			var results = this._alarmEventWrapper.GetAlarmDefinitions(protoFilter);
			// The reply is narrowed again by exact, case-sensitive Id match; with no match
			// FirstOrDefault returns null rather than throwing.
			return WebAlarmProtoMapper.AlarmDefinitionProtoToAlarmDefinitionDisplay(this._webInternationalizationProvider, results).Where(a=>a.Id == alarmDefinitionId).FirstOrDefault();
        }
    }
}
