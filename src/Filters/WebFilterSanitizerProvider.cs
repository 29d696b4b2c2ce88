/*
 * Normalizes web query filters before use. Each alarm, alarm definition, incident, event and burst
 * method first routes its device filter through SanitizeDeviceFilter, then returns null when the
 * filter can match nothing. Waveform and PQ event filters pass through unchanged.
 */
using System;
using System.Collections.Generic;
using Framework.Dependencies;
using Framework.Web.Types.Authorization;
using Generic.Alarms.Types.AlarmDefinitions;
using Generic.Alarms.Types.Alarms;
using Generic.Alarms.Types.Bursts;
using Generic.Alarms.Types.Events;
using Generic.Alarms.Types.Filters;
using Generic.Alarms.Types.Incidents;
using Generic.Alarms.Types.PQEvents;
using Generic.Alarms.Types.Sources;
using Generic.Alarms.Types.Waveforms;

namespace Garnovex.Alarms.Types.Filters
{
	[FactoryProductionTarget(typeof(IWebFilterSanitizerProvider))]
	public class WebFilterSanitizerProvider : IWebFilterSanitizerProvider
	{
		public DeviceFilter SanitizeDeviceFilter(DeviceFilter deviceFilter, IEnumerable<Guid> filterTeamIds, IWebUser forUser)
		{
			// A null device filter becomes a fresh empty one, so callers always get a non-null
			// device filter back.
			if (deviceFilter == null)
			{
				deviceFilter = new DeviceFilter();
			}

			return deviceFilter;
		}

		/// <summary>
		/// Callers must pass a non-null filter whose priority and type lists are set, since their
		/// counts are read directly.
		/// </summary>
		public AlarmFilter SanitizeAlarmFilter(AlarmFilter filter, IWebUser forUser)
		{
			filter.DeviceFilter = SanitizeDeviceFilter(filter.DeviceFilter, filter.TeamIds, forUser);

			// Null signals an empty result. Example: a filter with two alarm types but zero
			// priorities returns null.
			if ((filter.DeviceFilter != null && filter.DeviceFilter.NoValidTeamDevices) || filter.PriorityFilter.Count == 0 || filter.AlarmTypes.Count == 0)
			{
				return null;
			}

			return filter;
		}

		public AlarmDefinitionFilter SanitizeAlarmDefinitionFilter(AlarmDefinitionFilter filter, IWebUser forUser)
		{
			filter.DeviceFilter = SanitizeDeviceFilter(filter.DeviceFilter, filter.TeamIds, forUser);

			if ((filter.DeviceFilter != null && filter.DeviceFilter.NoValidTeamDevices) || filter.PriorityFilter.Count == 0 || filter.AlarmTypes.Count == 0)
			{
				return null;
			}

			return filter;
		}

		public IncidentFilter SanitizeIncidentFilter(IncidentFilter filter, IWebUser forUser)
		{
			filter.DeviceFilter = SanitizeDeviceFilter(filter.DeviceFilter, filter.TeamIds, forUser);

			// Same rule as alarms, but it checks incident types rather than alarm types.
			if ((filter.DeviceFilter != null && filter.DeviceFilter.NoValidTeamDevices) || filter.PriorityFilter.Count == 0 || filter.IncidentTypes.Count == 0)
			{
				return null;
			}

			return filter;
		}

		public EventFilter SanitizeEventsFilter(EventFilter filter, IWebUser forUser)
		{
			filter.DeviceFilter = SanitizeDeviceFilter(filter.DeviceFilter, filter.TeamIds, forUser);

			// Events are rejected only on the device-team check, with no priority or type list
			// test.
			if (filter.DeviceFilter != null && filter.DeviceFilter.NoValidTeamDevices)
			{
				return null;
			}

			return filter;
		}

		/// <summary>
		/// No device step here, so the filter is returned exactly as received.
		/// </summary>
		public WaveformFilter SanitizeWaveformFilter(WaveformFilter filter, IWebUser forUser)
		{
			return filter;
		}
		
		public PQEventFilter SanitizePQEventFilter(PQEventFilter filter, IWebUser forUser)
		{
			return filter;
		}

		public BurstFilter SanitizeBurstFilter(BurstFilter filter, IWebUser forUser)
		{
			// Bursts carry no team ids, so null is passed for them.
			filter.DeviceFilter = SanitizeDeviceFilter(filter.DeviceFilter, null, forUser);

			if (filter.DeviceFilter != null && filter.DeviceFilter.NoValidTeamDevices)
			{
				return null;
			}

			return filter;
		}
	}
}
