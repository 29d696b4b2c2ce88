/*
 * Serves event queries by validating the filter, mapping it to a proto filter, and fetching events
 * through the proto wrapper. The mapper then turns the returned protos into display objects, using
 * the internationalization provider, and the result is sorted by timestamp. A filter that fails
 * validation is first reported to the remote logging service over the shared client channel, and
 * only then is an exception thrown, so a rejected query still makes a remote call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Framework.Dependencies;
using Framework.Web.Types.Internationalization;
using Generic.Alarms.Types.Events;
using GenericGrpcStandard.Client;
using GenericGrpcStandard.Interfaces;
using Garnovex.Alarms.Types.Communications;
using Protobuf.Alarms;
using Protobuf.Common;
using Protobuf.Logging;
using Garnovex.Alarms.Types.Proto.AlarmEvents;

namespace Garnovex.Alarms.Types.Events
{
    [FactoryProductionTarget(typeof(IWebEventDataProvider))]
    public class WebEventDataProvider : IWebEventDataProvider
    {
        private readonly IProtoAlarmEventWrapper _alarmEventWrapper;
        private readonly IGenericClient _genericClient;
        private const string CurrentLocation = "WebEventDataProvider";
        private readonly IWebInternationalizationProvider _webInternationalizationProvider;
        /// <summary>
        /// Builds a fresh wrapper and generic client, and resolves the internationalization
        /// provider from ObjectFactory, so that type must be resolvable when this constructor runs.
        /// </summary>
        public WebEventDataProvider()
            : this(new ProtoAlarmEventWrapper(), new GenericClient(), ObjectFactory.Resolve<IWebInternationalizationProvider>())
        {
            
        }
        public WebEventDataProvider(IProtoAlarmEventWrapper alarmEventWrapper, IGenericClient genericClient, IWebInternationalizationProvider webInternationalizationProvider)
        {
            _alarmEventWrapper = alarmEventWrapper;
            _genericClient = genericClient;
            _webInternationalizationProvider = webInternationalizationProvider;
        }

        public IReadOnlyCollection<IEventDisplay> GetEventDisplays(EventFilter filter)
        {
            FilterCheck(filter);

            // The priority list is passed as a delegate, so it is computed only if and when the
            // mapper calls it, from the filter's minimum and maximum priority.
            var filterProto = WebAlarmProtoMapper.EventFilterToEventFilterProto(filter,
                () => Generic.Alarms.Types.Filters.FilterSupport.GetPriorities(filter.PriorityMinimum, filter.PriorityMaximum, new List<string>(), true));
            // Overwrites whatever project the mapper set, so every request asks for this fixed
            // project.
            filterProto.Project = "Project1";

            IEnumerable<EventProto> eventProtos = _alarmEventWrapper.GetEvents(filterProto);

            var eventDisplayCollection = WebAlarmProtoMapper.EventProtoToEventDisplay(_webInternationalizationProvider, eventProtos);

            // Only Ascending gives oldest first; any other SortDirection value falls to the
            // descending branch. ToList materializes the sorted sequence before it is wrapped
            // read-only.
            if (filter.SortDirection == EventFilter.FilterSortByType.Ascending)
            {
                return eventDisplayCollection.OrderBy(e => e.TimestampUtc).ToList().AsReadOnly();
            }
            else
            {
                return eventDisplayCollection.OrderByDescending(e => e.TimestampUtc).ToList().AsReadOnly();
            }
        }

        private void FilterCheck(EventFilter filter)
        {
            if (filter == null)
            {                
                _genericClient.Invoke<LogEntry, EmptyMessage>(GarnovexAlarmsClientChannel.Instance.ClientChannel, "LoggingService",
                    "Log", new LogEntry { Level = LoggingLevel.Error, Location = CurrentLocation, Message = "filter cannot be null." });
                throw new ArgumentNullException("filter cannot be null.");
            }

            // Equal start and end are rejected too: a filter from 10:00 to 10:00 throws, so the
            // window must span at least one tick.
            if (filter.StartDateUtc >= filter.EndDateUtc)
            {
                _genericClient.Invoke<LogEntry, EmptyMessage>(GarnovexAlarmsClientChannel.Instance.ClientChannel, "LoggingService",
                    "Log", new LogEntry { Level = LoggingLevel.Error, Location = CurrentLocation, Message = "Filter StartDateUtc cannot be ahead of Filter EndDateUtc." });

                throw new InvalidOperationException("Filter StartDateUtc cannot be ahead of Filter EndDateUtc.");
            }
        }
    }
}
