/*
 * Supplies alarm-list view configurations to a web front end. Ten built-in views are rebuilt from
 * embedded JSON on every call. Any other view is read, written and removed through an entity
 * accessor resolved from the object factory. A lookup by id checks the built-in set first and asks
 * the accessor only when none matches, so a stored entity whose id equals a built-in id is never
 * returned. The accessor sits in a static field that each constructor call assigns, so an instance
 * must be constructed before any lookup, save or delete reaches the store.
 */
using Framework.Dependencies;
using Framework.Web.Types;
using Generic.Alarms.Types.AlarmViews;
using Hmi.Web.Configuration.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Garnovex.Alarms.Types.AlarmViews
{
    /// <summary>
    /// The class holds no per-instance state. Storage goes through the shared static accessor, and
    /// the built-in views are recreated from string literals on each request, so nothing is cached
    /// between calls.
    /// </summary>
    [FactoryProductionTarget(typeof(IWebAlarmViewProvider))]
    public class WebAlarmViewProvider : IWebAlarmViewProvider
    {
        /// <summary>
        /// Static, so every instance shares one accessor and each constructor call overwrites it,
        /// and the most recent construction wins. Until a constructor has run it is null, and any
        /// path that reaches it would throw a NullReferenceException. Those paths are GetAlarmView
        /// for a non-built-in id, SaveAlarmView and DeleteAlarmView.
        /// </summary>
        static IEntityAccessor _accessor;



        /// <requirement id="DI-3.5.2.2-19">
        /// <summary>
        /// Initializes a new instance of the <see cref="WebAlarmViewProvider"/> class.
        /// </summary> 
        /// </requirement>
        public WebAlarmViewProvider()
        {
            // Resolves on every construction rather than once. If the factory hands back a
            // different accessor, instances created earlier start using it too, because they all
            // read the same static field.
            _accessor = ObjectFactory.Resolve<IEntityAccessor>();
        }

        /// <summary>
        /// Returns only the ten built-in views. Views stored through SaveAlarmView are not merged
        /// in, so a caller that needs a stored view has to fetch it by id with GetAlarmView.
        /// </summary>
        public IEnumerable<AlarmViewState> GetAllAlarmViews()
        {
            // Delegates with no caching, so each call yields ten freshly deserialized objects and
            // costs ten JSON parses.
            return GetSystemAlarmViews();
        }

        /// <requirement id="DI-3.5.2.2-19">
        /// <requirement id="DI-3.5.2.2-24">
        /// <summary>
        /// Gets the system alarm views.
        /// These have static ids.
        /// </summary> 
        /// </requirement>
        /// </requirement>
        public IEnumerable<AlarmViewState> GetSystemAlarmViews()
        {
            // A new list per call means callers may change the returned views or the list itself
            // without affecting what later calls return.
            var views = new List<AlarmViewState>();

            // Each literal is a complete AlarmViewState: a fixed Id, Version 1, and an empty
            // DisplayName with LocResourceSet and LocKey for the localized title. It also sets
            // IsSystem true, OwnerId null and AutoUpdateMode true. ContainerViewState holds one
            // table setup per view mode; in all ten literals it sorts column 3 descending with
            // page size 50 (100 for Events), and hides columns only for Events and AlarmSummary.
            // ViewMode picks the mode shown first, here Alarms. FilterState carries the status,
            // 7-day window, empty device selection, priority and type filters.
            var recentAlarms = JsonSerializer.Deserialize<AlarmViewState>("{\"Id\":\"a81e3a6f-94c1-4073-a2fe-1846a89b0169\",\"Version\":1,\"DisplayName\":\"\",\"LocResourceSet\":\"AlarmClassifications\",\"LocKey\":\"ACLS_SystemView_RecentAlarms\",\"IsSystem\":true,\"OwnerId\":null,\"AutoUpdateMode\":true,\"ViewMode\":\"Alarms\",\"ContainerViewState\":{\"Incidents\":{\"viewMode\":\"Incidents\",\"state\":{\"dataTableOrder\":[[3,\"desc\"]],\"dataTablePageSize\":50,\"dataTableSearch\":\"\",\"hiddenColumnIndicies\":null}},\"Alarms\":{\"viewMode\":\"Alarms\",\"state\":{\"dataTableOrder\":[[3,\"desc\"]],\"dataTablePageSize\":50,\"dataTableSearch\":\"\",\"hiddenColumnIndicies\":null}},\"Events\":{\"viewMode\":\"Events\",\"state\":{\"dataTableOrder\":[[3,\"desc\"]],\"dataTablePageSize\":100,\"dataTableSearch\":\"\",\"hiddenColumnIndicies\":[1,10,4]}},\"AlarmSummary\":{\"viewMode\":\"AlarmSummary\",\"state\":{\"dataTableOrder\":[[3,\"desc\"]],\"dataTablePageSize\":50,\"dataTableSearch\":\"\",\"hiddenColumnIndicies\":[1,11,12,2,4,8]}}},\"FilterState\":{\"AlarmState\":{\"ActiveStatus\":1,\"StatusCompareAnd\":false,\"AcknowledgementStatus\":2},\"StartDateUtc\":null,\"EndDateUtc\":null,\"IncludeAllAlarmActivityWithinTimeRange\":true,\"IncludeAllAlarmActivityWithinTimeRange\":true,\"NumberOfDaysInView\":7,\"DeviceFilter\":{\"SelectedDevices\":[]},\"PriorityFilter\":[\"low\",\"med\",\"high\"],\"IncidentTypes\":[\"IN_ARC_FLASH\",\"IN_UNCLASSIFIED_PQ\",\"IN_CLUTTER\",\"IN_SAG\",\"IN_SWELL\",\"IN_TRANSIENT\",\"IN_HARMONIC\",\"IN_OVER_VOLTAGE\",\"IN_UNDER_VOLTAGE\",\"IN_FLICKER\",\"IN_FREQUENCY\",\"IN_UNBALANCE\",\"IN_CURRENT_MONITOR\",\"IN_INTERRUPTION\",\"IN_POWER_FACTOR\",\"IN_PROTECTION\",\"IN_BACKUPPOWER\",\"IN_THERMAL_MONITOR\",\"IN_COMMLOSS\",\"IN_DEVICE_STATUS\",\"IN_SYSTEM\",\"IN_GENERIC_SETPOINT\",\"IN_ENERGYMGMT_DEMAND\",\"IN_ENERGYMGMT_AIR\",\"IN_ENERGYMGMT_ELECTRICITY\",\"IN_ENERGYMGMT_GAS\",\"IN_ENERGYMGMT_STEAM\",\"IN_ENERGYMGMT_WATER\"],\"AlarmTypes\":[\"ALM_ARC_FLASH\",\"ALM_UNCLASSIFIED_PQ\",\"ALM_INTERRUPTION_VOLTAGE\",\"ALM_SAG_CURRENT\",\"ALM_SAG_VOLTAGE\",\"ALM_SWELL_CURRENT\",\"ALM_SWELL_VOLTAGE\",\"ALM_TRANSIENT_VOLTAGE\",\"ALM_HARMONIC\",\"ALM_HARMONIC_CURRENT\",\"ALM_HARMONIC_VOLTAGE\",\"ALM_HARMONIC_POWER\",\"ALM_FLICKER_VOLTAGE\",\"ALM_FREQUENCY_VOLTAGE\",\"ALM_OVER_VOLTAGE\",\"ALM_UNDER_VOLTAGE\",\"ALM_UNBALANCE\",\"ALM_UNBALANCE_CURRENT\",\"ALM_UNBALANCE_VOLTAGE\",\"ALM_POWER_FACTOR\",\"ALM_OVER_CURRENT\",\"ALM_UNDER_CURRENT\",\"ALM_PROTECTION\",\"ALM_BACKUPPOWER\",\"ALM_SYSTEM\",\"ALM_THERMAL_MONITOR\",\"ALM_COMMLOSS\",\"ALM_DEVICE_STATUS\",\"ALM_GENERIC_SETPOINT\",\"ALM_GENERIC_EVENT\",\"ALM_ENERGYMGMT_DEMAND\",\"ALM_ENERGYMGMT_AIR\",\"ALM_ENERGYMGMT_ELECTRICITY\",\"ALM_ENERGYMGMT_GAS\",\"ALM_ENERGYMGMT_STEAM\",\"ALM_ENERGYMGMT_WATER\",\"ALM_CONTROL_EVENT\"],\"PriorityMinimum\":0,\"PriorityMaximum\":255}}");
            // The order of the Add calls is the order seen by callers of GetSystemAlarmViews and
            // GetAllAlarmViews, so moving a block changes the listed order.
            views.Add(recentAlarms);

            // Carries the same filter as the previous view: the same status values, a 7-day
            // window, the full incident and alarm type lists and priorities 0 to 255. It differs
            // only in Id, LocKey and ViewMode Events.
            var recentEvents = JsonSerializer.Deserialize<AlarmViewState>("{\"Id\":\"c691264b-b327-45d2-8456-7f1808936f57\",\"Version\":1,\"DisplayName\":\"\",\"LocResourceSet\":\"AlarmClassifications\",\"LocKey\":\"ACLS_SystemView_RecentEvents\",\"IsSystem\":true,\"OwnerId\":null,\"AutoUpdateMode\":true,\"ViewMode\":\"Events\",\"ContainerViewState\":{\"Incidents\":{\"viewMode\":\"Incidents\",\"state\":{\"dataTableOrder\":[[3,\"desc\"]],\"dataTablePageSize\":50,\"dataTableSearch\":\"\",\"hiddenColumnIndicies\":null}},\"Alarms\":{\"viewMode\":\"Alarms\",\"state\":{\"dataTableOrder\":[[3,\"desc\"]],\"dataTablePageSize\":50,\"dataTableSearch\":\"\",\"hiddenColumnIndicies\":null}},\"Events\":{\"viewMode\":\"Events\",\"state\":{\"dataTableOrder\":[[3,\"desc\"]],\"dataTablePageSize\":100,\"dataTableSearch\":\"\",\"hiddenColumnIndicies\":[1,10,4]}},\"AlarmSummary\":{\"viewMode\":\"AlarmSummary\",\"state\":{\"dataTableOrder\":[[3,\"desc\"]],\"dataTablePageSize\":50,\"dataTableSearch\":\"\",\"hiddenColumnIndicies\":[1,11,12,2,4,8]}}},\"FilterState\":{\"AlarmState\":{\"ActiveStatus\":1,\"StatusCompareAnd\":false,\"AcknowledgementStatus\":2},\"StartDateUtc\":null,\"EndDateUtc\":null,\"IncludeAllAlarmActivityWithinTimeRange\":true,\"NumberOfDaysInView\":7,\"DeviceFilter\":{\"SelectedDevices\":[]},\"PriorityFilter\":[\"low\",\"med\",\"high\"],\"IncidentTypes\":[\"IN_ARC_FLASH\",\"IN_UNCLASSIFIED_PQ\",\"IN_CLUTTER\",\"IN_SAG\",\"IN_SWELL\",\"IN_TRANSIENT\",\"IN_HARMONIC\",\"IN_OVER_VOLTAGE\",\"IN_UNDER_VOLTAGE\",\"IN_FLICKER\",\"IN_FREQUENCY\",\"IN_UNBALANCE\",\"IN_CURRENT_MONITOR\",\"IN_INTERRUPTION\",\"IN_POWER_FACTOR\",\"IN_PROTECTION\",\"IN_BACKUPPOWER\",\"IN_THERMAL_MONITOR\",\"IN_COMMLOSS\",\"IN_DEVICE_STATUS\",\"IN_SYSTEM\",\"IN_GENERIC_SETPOINT\",\"IN_ENERGYMGMT_DEMAND\",\"IN_ENERGYMGMT_AIR\",\"IN_ENERGYMGMT_ELECTRICITY\",\"IN_ENERGYMGMT_GAS\",\"IN_ENERGYMGMT_STEAM\",\"IN_ENERGYMGMT_WATER\"],\"AlarmTypes\":[\"ALM_ARC_FLASH\",\"ALM_UNCLASSIFIED_PQ\",\"ALM_INTERRUPTION_VOLTAGE\",\"ALM_SAG_CURRENT\",\"ALM_SAG_VOLTAGE\",\"ALM_SWELL_CURRENT\",\"ALM_SWELL_VOLTAGE\",\"ALM_TRANSIENT_VOLTAGE\",\"ALM_HARMONIC\",\"ALM_HARMONIC_CURRENT\",\"ALM_HARMONIC_VOLTAGE\",\"ALM_HARMONIC_POWER\",\"ALM_FLICKER_VOLTAGE\",\"ALM_FREQUENCY_VOLTAGE\",\"ALM_OVER_VOLTAGE\",\"ALM_UNDER_VOLTAGE\",\"ALM_UNBALANCE\",\"ALM_UNBALANCE_CURRENT\",\"ALM_UNBALANCE_VOLTAGE\",\"ALM_POWER_FACTOR\",\"ALM_OVER_CURRENT\",\"ALM_UNDER_CURRENT\",\"ALM_PROTECTION\",\"ALM_BACKUPPOWER\",\"ALM_SYSTEM\",\"ALM_THERMAL_MONITOR\",\"ALM_COMMLOSS\",\"ALM_DEVICE_STATUS\",\"ALM_GENERIC_SETPOINT\",\"ALM_GENERIC_EVENT\",\"ALM_ENERGYMGMT_DEMAND\",\"ALM_ENERGYMGMT_AIR\",\"ALM_ENERGYMGMT_ELECTRICITY\",\"ALM_ENERGYMGMT_GAS\",\"ALM_ENERGYMGMT_STEAM\",\"ALM_ENERGYMGMT_WATER\",\"ALM_CONTROL_EVENT\"],\"PriorityMinimum\":0,\"PriorityMaximum\":255}}");
            views.Add(recentEvents);

            // Again the same filter as the two views above, differing in Id, LocKey and ViewMode
            // Incidents.
            var recentIncidents = JsonSerializer.Deserialize<AlarmViewState>("{\"Id\":\"49101144-a686-4e39-8365-c41f33275986\",\"Version\":1,\"DisplayName\":\"\",\"LocResourceSet\":\"AlarmClassifications\",\"LocKey\":\"ACLS_SystemView_RecentIncidents\",\"IsSystem\":true,\"OwnerId\":null,\"AutoUpdateMode\":true,\"ViewMode\":\"Incidents\",\"ContainerViewState\":{\"Incidents\":{\"viewMode\":\"Incidents\",\"state\":{\"dataTableOrder\":[[3,\"desc\"]],\"dataTablePageSize\":50,\"dataTableSearch\":\"\",\"hiddenColumnIndicies\":null}},\"Alarms\":{\"viewMode\":\"Alarms\",\"state\":{\"dataTableOrder\":[[3,\"desc\"]],\"dataTablePageSize\":50,\"dataTableSearch\":\"\",\"hiddenColumnIndicies\":null}},\"Events\":{\"viewMode\":\"Events\",\"state\":{\"dataTableOrder\":[[3,\"desc\"]],\"dataTablePageSize\":100,\"dataTableSearch\":\"\",\"hiddenColumnIndicies\":[1,10,4]}},\"AlarmSummary\":{\"viewMode\":\"AlarmSummary\",\"state\":{\"dataTableOrder\":[[3,\"desc\"]],\"dataTablePageSize\":50,\"dataTableSearch\":\"\",\"hiddenColumnIndicies\":[1,11,12,2,4,8]}}},\"FilterState\":{\"AlarmState\":{\"ActiveStatus\":1,\"StatusCompareAnd\":false,\"AcknowledgementStatus\":2},\"StartDateUtc\":null,\"EndDateUtc\":null,\"IncludeAllAlarmActivityWithinTimeRange\":true,\"NumberOfDaysInView\":7,\"DeviceFilter\":{\"SelectedDevices\":[]},\"PriorityFilter\":[\"low\",\"med\",\"high\"],\"IncidentTypes\":[\"IN_ARC_FLASH\",\"IN_UNCLASSIFIED_PQ\",\"IN_CLUTTER\",\"IN_SAG\",\"IN_SWELL\",\"IN_TRANSIENT\",\"IN_HARMONIC\",\"IN_OVER_VOLTAGE\",\"IN_UNDER_VOLTAGE\",\"IN_FLICKER\",\"IN_FREQUENCY\",\"IN_UNBALANCE\",\"IN_CURRENT_MONITOR\",\"IN_INTERRUPTION\",\"IN_POWER_FACTOR\",\"IN_PROTECTION\",\"IN_BACKUPPOWER\",\"IN_THERMAL_MONITOR\",\"IN_COMMLOSS\",\"IN_DEVICE_STATUS\",\"IN_SYSTEM\",\"IN_GENERIC_SETPOINT\",\"IN_ENERGYMGMT_DEMAND\",\"IN_ENERGYMGMT_AIR\",\"IN_ENERGYMGMT_ELECTRICITY\",\"IN_ENERGYMGMT_GAS\",\"IN_ENERGYMGMT_STEAM\",\"IN_ENERGYMGMT_WATER\"],\"AlarmTypes\":[\"ALM_ARC_FLASH\",\"ALM_UNCLASSIFIED_PQ\",\"ALM_INTERRUPTION_VOLTAGE\",\"ALM_SAG_CURRENT\",\"ALM_SAG_VOLTAGE\",\"ALM_SWELL_CURRENT\",\"ALM_SWELL_VOLTAGE\",\"ALM_TRANSIENT_VOLTAGE\",\"ALM_HARMONIC\",\"ALM_HARMONIC_CURRENT\",\"ALM_HARMONIC_VOLTAGE\",\"ALM_HARMONIC_POWER\",\"ALM_FLICKER_VOLTAGE\",\"ALM_FREQUENCY_VOLTAGE\",\"ALM_OVER_VOLTAGE\",\"ALM_UNDER_VOLTAGE\",\"ALM_UNBALANCE\",\"ALM_UNBALANCE_CURRENT\",\"ALM_UNBALANCE_VOLTAGE\",\"ALM_POWER_FACTOR\",\"ALM_OVER_CURRENT\",\"ALM_UNDER_CURRENT\",\"ALM_PROTECTION\",\"ALM_BACKUPPOWER\",\"ALM_SYSTEM\",\"ALM_THERMAL_MONITOR\",\"ALM_COMMLOSS\",\"ALM_DEVICE_STATUS\",\"ALM_GENERIC_SETPOINT\",\"ALM_GENERIC_EVENT\",\"ALM_ENERGYMGMT_DEMAND\",\"ALM_ENERGYMGMT_AIR\",\"ALM_ENERGYMGMT_ELECTRICITY\",\"ALM_ENERGYMGMT_GAS\",\"ALM_ENERGYMGMT_STEAM\",\"ALM_ENERGYMGMT_WATER\",\"ALM_CONTROL_EVENT\"],\"PriorityMinimum\":0,\"PriorityMaximum\":255}}");
            views.Add(recentIncidents);

            // Differs from the first three in its AlarmState: ActiveStatus 0, StatusCompareAnd
            // true and AcknowledgementStatus 0. It opens in AlarmSummary mode. Its alarm type list
            // also contains ALM_CLOCK and ALM_LOOSE_DROPOUT, and both lists appear in a different
            // order from the views above.
            var active = JsonSerializer.Deserialize<AlarmViewState>("{\"Id\":\"c307a7c4-47c3-49bf-9049-ac9e5dd38938\",\"Version\":1,\"DisplayName\":\"\",\"LocResourceSet\":\"AlarmClassifications\",\"LocKey\":\"ACLS_SystemView_AllAlarms\",\"IsSystem\":true,\"OwnerId\":null,\"AutoUpdateMode\":true,\"ViewMode\":\"AlarmSummary\",\"ContainerViewState\":{\"Incidents\":{\"viewMode\":\"Incidents\",\"state\":{\"dataTableOrder\":[[3,\"desc\"]],\"dataTablePageSize\":50,\"dataTableSearch\":\"\",\"hiddenColumnIndicies\":null}},\"Alarms\":{\"viewMode\":\"Alarms\",\"state\":{\"dataTableOrder\":[[3,\"desc\"]],\"dataTablePageSize\":50,\"dataTableSearch\":\"\",\"hiddenColumnIndicies\":null}},\"Events\":{\"viewMode\":\"Events\",\"state\":{\"dataTableOrder\":[[3,\"desc\"]],\"dataTablePageSize\":100,\"dataTableSearch\":\"\",\"hiddenColumnIndicies\":[1,10,4]}},\"AlarmSummary\":{\"viewMode\":\"AlarmSummary\",\"state\":{\"dataTableOrder\":[[3,\"desc\"]],\"dataTablePageSize\":50,\"dataTableSearch\":\"\",\"hiddenColumnIndicies\":[1,11,12,2,4,8]}}},\"FilterState\":{\"AlarmState\":{\"ActiveStatus\":0,\"StatusCompareAnd\":true,\"AcknowledgementStatus\":0},\"StartDateUtc\":null,\"EndDateUtc\":null,\"IncludeAllAlarmActivityWithinTimeRange\":true,\"NumberOfDaysInView\":7,\"DeviceFilter\":{\"SelectedDevices\":[]},\"PriorityFilter\":[\"low\",\"med\",\"high\"],\"IncidentTypes\":[\"IN_ARC_FLASH\",\"IN_CLUTTER\",\"IN_COMMLOSS\",\"IN_DEVICE_STATUS\",\"IN_THERMAL_MONITOR\",\"IN_FLICKER\",\"IN_FREQUENCY\",\"IN_GENERIC_SETPOINT\",\"IN_HARMONIC\",\"IN_INTERRUPTION\",\"IN_CURRENT_MONITOR\",\"IN_OVER_VOLTAGE\",\"IN_POWER_FACTOR\",\"IN_PROTECTION\",\"IN_BACKUPPOWER\",\"IN_SAG\",\"IN_SWELL\",\"IN_SYSTEM\",\"IN_TRANSIENT\",\"IN_UNBALANCE\",\"IN_UNCLASSIFIED_PQ\",\"IN_UNDER_VOLTAGE\",\"IN_ENERGYMGMT_DEMAND\",\"IN_ENERGYMGMT_AIR\",\"IN_ENERGYMGMT_ELECTRICITY\",\"IN_ENERGYMGMT_GAS\",\"IN_ENERGYMGMT_STEAM\",\"IN_ENERGYMGMT_WATER\"],\"AlarmTypes\":[\"ALM_ARC_FLASH\",\"ALM_CLOCK\",\"ALM_COMMLOSS\",\"ALM_DEVICE_STATUS\",\"ALM_THERMAL_MONITOR\",\"ALM_CONTROL_EVENT\",\"ALM_FLICKER_VOLTAGE\",\"ALM_FREQUENCY_VOLTAGE\",\"ALM_GENERIC_EVENT\",\"ALM_GENERIC_SETPOINT\",\"ALM_HARMONIC\",\"ALM_HARMONIC_CURRENT\",\"ALM_HARMONIC_POWER\",\"ALM_HARMONIC_VOLTAGE\",\"ALM_INTERRUPTION_VOLTAGE\",\"ALM_LOOSE_DROPOUT\",\"ALM_OVER_CURRENT\",\"ALM_OVER_VOLTAGE\",\"ALM_POWER_FACTOR\",\"ALM_PROTECTION\",\"ALM_BACKUPPOWER\",\"ALM_SAG_CURRENT\",\"ALM_SAG_VOLTAGE\",\"ALM_SWELL_CURRENT\",\"ALM_SWELL_VOLTAGE\",\"ALM_SYSTEM\",\"ALM_TRANSIENT_VOLTAGE\",\"ALM_UNBALANCE\",\"ALM_UNBALANCE_CURRENT\",\"ALM_UNBALANCE_VOLTAGE\",\"ALM_UNCLASSIFIED_PQ\",\"ALM_UNDER_CURRENT\",\"ALM_UNDER_VOLTAGE\",\"ALM_ENERGYMGMT_DEMAND\",\"ALM_ENERGYMGMT_AIR\",\"ALM_ENERGYMGMT_ELECTRICITY\",\"ALM_ENERGYMGMT_GAS\",\"ALM_ENERGYMGMT_STEAM\",\"ALM_ENERGYMGMT_WATER\"],\"PriorityMinimum\":0,\"PriorityMaximum\":255}}");
            views.Add(active);

            // Uses ActiveStatus 1 with StatusCompareAnd true and AcknowledgementStatus 0, and a
            // 30-day window. Its incident types leave out IN_CLUTTER. Its alarm types include
            // ALM_CLOCK and ALM_CONTROL_EVENT but not ALM_GENERIC_EVENT or ALM_LOOSE_DROPOUT.
            var activeAlarms = JsonSerializer.Deserialize<AlarmViewState>("{\"Id\":\"1ed82117-c700-46e6-823e-ef1ae948da80\",\"Version\":1,\"DisplayName\":\"\",\"LocResourceSet\":\"AlarmClassifications\",\"LocKey\":\"ACLS_SystemView_ActiveAlarms\",\"IsSystem\":true,\"OwnerId\":null,\"AutoUpdateMode\":true,\"ViewMode\":\"AlarmSummary\",\"ContainerViewState\":{\"Incidents\":{\"viewMode\":\"Incidents\",\"state\":{\"dataTableOrder\":[[3,\"desc\"]],\"dataTablePageSize\":50,\"dataTableSearch\":\"\",\"hiddenColumnIndicies\":null}},\"Alarms\":{\"viewMode\":\"Alarms\",\"state\":{\"dataTableOrder\":[[3,\"desc\"]],\"dataTablePageSize\":50,\"dataTableSearch\":\"\",\"hiddenColumnIndicies\":null}},\"Events\":{\"viewMode\":\"Events\",\"state\":{\"dataTableOrder\":[[3,\"desc\"]],\"dataTablePageSize\":100,\"dataTableSearch\":\"\",\"hiddenColumnIndicies\":[1,10,4]}},\"AlarmSummary\":{\"viewMode\":\"AlarmSummary\",\"state\":{\"dataTableOrder\":[[3,\"desc\"]],\"dataTablePageSize\":50,\"dataTableSearch\":\"\",\"hiddenColumnIndicies\":[1,11,12,2,4,8]}}},\"FilterState\":{\"AlarmState\":{\"ActiveStatus\":1,\"StatusCompareAnd\":true,\"AcknowledgementStatus\":0},\"StartDateUtc\":null,\"EndDateUtc\":null,\"IncludeAllAlarmActivityWithinTimeRange\":true,\"NumberOfDaysInView\":30,\"DeviceFilter\":{\"SelectedDevices\":[]},\"PriorityFilter\":[\"low\",\"med\",\"high\"],\"IncidentTypes\":[\"IN_ARC_FLASH\",\"IN_UNCLASSIFIED_PQ\",\"IN_SAG\",\"IN_SWELL\",\"IN_TRANSIENT\",\"IN_HARMONIC\",\"IN_OVER_VOLTAGE\",\"IN_UNDER_VOLTAGE\",\"IN_FLICKER\",\"IN_FREQUENCY\",\"IN_UNBALANCE\",\"IN_CURRENT_MONITOR\",\"IN_INTERRUPTION\",\"IN_POWER_FACTOR\",\"IN_PROTECTION\",\"IN_BACKUPPOWER\",\"IN_THERMAL_MONITOR\",\"IN_COMMLOSS\",\"IN_DEVICE_STATUS\",\"IN_SYSTEM\",\"IN_GENERIC_SETPOINT\",\"IN_ENERGYMGMT_DEMAND\",\"IN_ENERGYMGMT_AIR\",\"IN_ENERGYMGMT_ELECTRICITY\",\"IN_ENERGYMGMT_GAS\",\"IN_ENERGYMGMT_STEAM\",\"IN_ENERGYMGMT_WATER\"],\"AlarmTypes\":[\"ALM_ARC_FLASH\",\"ALM_UNCLASSIFIED_PQ\",\"ALM_INTERRUPTION_VOLTAGE\",\"ALM_SAG_CURRENT\",\"ALM_SAG_VOLTAGE\",\"ALM_SWELL_CURRENT\",\"ALM_SWELL_VOLTAGE\",\"ALM_TRANSIENT_VOLTAGE\",\"ALM_HARMONIC\",\"ALM_HARMONIC_CURRENT\",\"ALM_HARMONIC_VOLTAGE\",\"ALM_HARMONIC_POWER\",\"ALM_FLICKER_VOLTAGE\",\"ALM_FREQUENCY_VOLTAGE\",\"ALM_OVER_VOLTAGE\",\"ALM_UNDER_VOLTAGE\",\"ALM_UNBALANCE\",\"ALM_UNBALANCE_CURRENT\",\"ALM_UNBALANCE_VOLTAGE\",\"ALM_POWER_FACTOR\",\"ALM_OVER_CURRENT\",\"ALM_UNDER_CURRENT\",\"ALM_PROTECTION\",\"ALM_BACKUPPOWER\",\"ALM_CONTROL_EVENT\",\"ALM_SYSTEM\",\"ALM_THERMAL_MONITOR\",\"ALM_COMMLOSS\",\"ALM_DEVICE_STATUS\",\"ALM_CLOCK\",\"ALM_GENERIC_SETPOINT\",\"ALM_ENERGYMGMT_DEMAND\",\"ALM_ENERGYMGMT_AIR\",\"ALM_ENERGYMGMT_ELECTRICITY\",\"ALM_ENERGYMGMT_GAS\",\"ALM_ENERGYMGMT_STEAM\",\"ALM_ENERGYMGMT_WATER\"],\"PriorityMinimum\":0,\"PriorityMaximum\":255}}");
            views.Add(activeAlarms);

            // Has the narrowest type filter: the single incident type IN_CLUTTER and four alarm
            // types. It is the only built-in view whose PriorityMaximum is 63 rather than 255.
            var clutter = JsonSerializer.Deserialize<AlarmViewState>("{\"Id\":\"f57a8195-4230-4274-9a08-6d340baaca93\",\"Version\":1,\"DisplayName\":\"\",\"LocResourceSet\":\"AlarmClassifications\",\"LocKey\":\"ACLS_SystemView_ClutterIncidents\",\"IsSystem\":true,\"OwnerId\":null,\"AutoUpdateMode\":true,\"ViewMode\":\"Incidents\",\"ContainerViewState\":{\"Incidents\":{\"viewMode\":\"Incidents\",\"state\":{\"dataTableOrder\":[[3,\"desc\"]],\"dataTablePageSize\":50,\"dataTableSearch\":\"\",\"hiddenColumnIndicies\":null}},\"Alarms\":{\"viewMode\":\"Alarms\",\"state\":{\"dataTableOrder\":[[3,\"desc\"]],\"dataTablePageSize\":50,\"dataTableSearch\":\"\",\"hiddenColumnIndicies\":null}},\"Events\":{\"viewMode\":\"Events\",\"state\":{\"dataTableOrder\":[[3,\"desc\"]],\"dataTablePageSize\":100,\"dataTableSearch\":\"\",\"hiddenColumnIndicies\":[1,10,4]}},\"AlarmSummary\":{\"viewMode\":\"AlarmSummary\",\"state\":{\"dataTableOrder\":[[3,\"desc\"]],\"dataTablePageSize\":50,\"dataTableSearch\":\"\",\"hiddenColumnIndicies\":[1,11,12,2,4,8]}}},\"FilterState\":{\"AlarmState\":{\"ActiveStatus\":1,\"StatusCompareAnd\":false,\"AcknowledgementStatus\":2},\"StartDateUtc\":null,\"EndDateUtc\":null,\"IncludeAllAlarmActivityWithinTimeRange\":true,\"NumberOfDaysInView\":7,\"DeviceFilter\":{\"SelectedDevices\":[]},\"PriorityFilter\":[\"low\",\"med\",\"high\"],\"IncidentTypes\":[\"IN_CLUTTER\"],\"AlarmTypes\":[\"ALM_CLOCK\",\"ALM_CONTROL_EVENT\",\"ALM_GENERIC_EVENT\",\"ALM_LOOSE_DROPOUT\"],\"PriorityMinimum\":0,\"PriorityMaximum\":63}}");
            views.Add(clutter);


            // Uses a 90-day window with the type filter cut down to the twelve incident types and
            // seventeen alarm types listed. Status and priority settings match the first three
            // views.
            var quality = JsonSerializer.Deserialize<AlarmViewState>("{\"Id\":\"23d8da96-6529-49e4-8581-14d859d366a4\",\"Version\":1,\"DisplayName\":\"\",\"LocResourceSet\":\"AlarmClassifications\",\"LocKey\":\"ACLS_SystemView_PQIncidents\",\"IsSystem\":true,\"OwnerId\":null,\"AutoUpdateMode\":true,\"ViewMode\":\"Incidents\",\"ContainerViewState\":{\"Incidents\":{\"viewMode\":\"Incidents\",\"state\":{\"dataTableOrder\":[[3,\"desc\"]],\"dataTablePageSize\":50,\"dataTableSearch\":\"\",\"hiddenColumnIndicies\":null}},\"Alarms\":{\"viewMode\":\"Alarms\",\"state\":{\"dataTableOrder\":[[3,\"desc\"]],\"dataTablePageSize\":50,\"dataTableSearch\":\"\",\"hiddenColumnIndicies\":null}},\"Events\":{\"viewMode\":\"Events\",\"state\":{\"dataTableOrder\":[[3,\"desc\"]],\"dataTablePageSize\":100,\"dataTableSearch\":\"\",\"hiddenColumnIndicies\":[1,10,4]}},\"AlarmSummary\":{\"viewMode\":\"AlarmSummary\",\"state\":{\"dataTableOrder\":[[3,\"desc\"]],\"dataTablePageSize\":50,\"dataTableSearch\":\"\",\"hiddenColumnIndicies\":[1,11,12,2,4,8]}}},\"FilterState\":{\"AlarmState\":{\"ActiveStatus\":1,\"StatusCompareAnd\":false,\"AcknowledgementStatus\":2},\"StartDateUtc\":null,\"EndDateUtc\":null,\"IncludeAllAlarmActivityWithinTimeRange\":true,\"NumberOfDaysInView\":90,\"DeviceFilter\":{\"SelectedDevices\":[]},\"PriorityFilter\":[\"low\",\"med\",\"high\"],\"IncidentTypes\":[\"IN_ARC_FLASH\",\"IN_UNCLASSIFIED_PQ\",\"IN_SAG\",\"IN_SWELL\",\"IN_INTERRUPTION\",\"IN_TRANSIENT\",\"IN_HARMONIC\",\"IN_OVER_VOLTAGE\",\"IN_UNDER_VOLTAGE\",\"IN_FLICKER\",\"IN_FREQUENCY\",\"IN_UNBALANCE\"],\"AlarmTypes\":[\"ALM_ARC_FLASH\",\"ALM_UNCLASSIFIED_PQ\",\"ALM_SAG_VOLTAGE\",\"ALM_SWELL_VOLTAGE\",\"ALM_TRANSIENT_VOLTAGE\",\"ALM_HARMONIC\",\"ALM_HARMONIC_CURRENT\",\"ALM_INTERRUPTION_VOLTAGE\",\"ALM_HARMONIC_VOLTAGE\",\"ALM_HARMONIC_POWER\",\"ALM_FLICKER_VOLTAGE\",\"ALM_FREQUENCY_VOLTAGE\",\"ALM_OVER_VOLTAGE\",\"ALM_UNDER_VOLTAGE\",\"ALM_UNBALANCE\",\"ALM_UNBALANCE_CURRENT\",\"ALM_UNBALANCE_VOLTAGE\"],\"PriorityMinimum\":0,\"PriorityMaximum\":255}}");
            views.Add(quality);

            // Uses a 90-day window with five incident types and eight alarm types. The spaces
            // after some commas inside the JSON arrays are ordinary JSON whitespace and do not
            // change the parsed lists.
            var equipment = JsonSerializer.Deserialize<AlarmViewState>("{\"Id\":\"9643018d-709d-4d1c-9d96-72db0de22a6c\",\"Version\":1,\"DisplayName\":\"\",\"LocResourceSet\":\"AlarmClassifications\",\"LocKey\":\"ACLS_SystemView_AMIncidents\",\"IsSystem\":true,\"OwnerId\":null,\"AutoUpdateMode\":true,\"ViewMode\":\"Incidents\",\"ContainerViewState\":{\"Incidents\":{\"viewMode\":\"Incidents\",\"state\":{\"dataTableOrder\":[[3,\"desc\"]],\"dataTablePageSize\":50,\"dataTableSearch\":\"\",\"hiddenColumnIndicies\":null}},\"Alarms\":{\"viewMode\":\"Alarms\",\"state\":{\"dataTableOrder\":[[3,\"desc\"]],\"dataTablePageSize\":50,\"dataTableSearch\":\"\",\"hiddenColumnIndicies\":null}},\"Events\":{\"viewMode\":\"Events\",\"state\":{\"dataTableOrder\":[[3,\"desc\"]],\"dataTablePageSize\":100,\"dataTableSearch\":\"\",\"hiddenColumnIndicies\":[1,10,4]}},\"AlarmSummary\":{\"viewMode\":\"AlarmSummary\",\"state\":{\"dataTableOrder\":[[3,\"desc\"]],\"dataTablePageSize\":50,\"dataTableSearch\":\"\",\"hiddenColumnIndicies\":[1,11,12,2,4,8]}}},\"FilterState\":{\"AlarmState\":{\"ActiveStatus\":1,\"StatusCompareAnd\":false,\"AcknowledgementStatus\":2},\"StartDateUtc\":null,\"EndDateUtc\":null,\"IncludeAllAlarmActivityWithinTimeRange\":true,\"NumberOfDaysInView\":90,\"DeviceFilter\":{\"SelectedDevices\":[]},\"PriorityFilter\":[\"low\",\"med\",\"high\"],\"IncidentTypes\":[\"IN_ARC_FLASH\",\"IN_CURRENT_MONITOR\",\"IN_THERMAL_MONITOR\", \"IN_PROTECTION\",\"IN_BACKUPPOWER\"],\"AlarmTypes\":[\"ALM_ARC_FLASH\",\"ALM_OVER_CURRENT\", \"ALM_UNDER_CURRENT\",\"ALM_SAG_CURRENT\",\"ALM_SWELL_CURRENT\",\"ALM_THERMAL_MONITOR\", \"ALM_PROTECTION\",\"ALM_BACKUPPOWER\"],\"PriorityMinimum\":0,\"PriorityMaximum\":255}}");
            views.Add(equipment);

            // Uses a 90-day window and opens in Alarms mode, with four incident types and four
            // alarm types that pair up one to one.
            var system = JsonSerializer.Deserialize<AlarmViewState>("{\"Id\":\"440b5611-72f2-4f1b-a83a-90fa60aeff92\",\"Version\":1,\"DisplayName\":\"\",\"LocResourceSet\":\"AlarmClassifications\",\"LocKey\":\"ACLS_SystemView_SystemAlarms\",\"IsSystem\":true,\"OwnerId\":null,\"AutoUpdateMode\":true,\"ViewMode\":\"Alarms\",\"ContainerViewState\":{\"Incidents\":{\"viewMode\":\"Incidents\",\"state\":{\"dataTableOrder\":[[3,\"desc\"]],\"dataTablePageSize\":50,\"dataTableSearch\":\"\",\"hiddenColumnIndicies\":null}},\"Alarms\":{\"viewMode\":\"Alarms\",\"state\":{\"dataTableOrder\":[[3,\"desc\"]],\"dataTablePageSize\":50,\"dataTableSearch\":\"\",\"hiddenColumnIndicies\":null}},\"Events\":{\"viewMode\":\"Events\",\"state\":{\"dataTableOrder\":[[3,\"desc\"]],\"dataTablePageSize\":100,\"dataTableSearch\":\"\",\"hiddenColumnIndicies\":[1,10,4]}},\"AlarmSummary\":{\"viewMode\":\"AlarmSummary\",\"state\":{\"dataTableOrder\":[[3,\"desc\"]],\"dataTablePageSize\":50,\"dataTableSearch\":\"\",\"hiddenColumnIndicies\":[1,11,12,2,4,8]}}},\"FilterState\":{\"AlarmState\":{\"ActiveStatus\":1,\"StatusCompareAnd\":false,\"AcknowledgementStatus\":2},\"StartDateUtc\":null,\"EndDateUtc\":null,\"IncludeAllAlarmActivityWithinTimeRange\":true,\"NumberOfDaysInView\":90,\"DeviceFilter\":{\"SelectedDevices\":[]},\"PriorityFilter\":[\"low\",\"med\",\"high\"],\"IncidentTypes\":[\"IN_ARC_FLASH\",\"IN_SYSTEM\",\"IN_COMMLOSS\",\"IN_DEVICE_STATUS\"],\"AlarmTypes\":[\"ALM_ARC_FLASH\",\"ALM_SYSTEM\",\"ALM_COMMLOSS\",\"ALM_DEVICE_STATUS\"],\"PriorityMinimum\":0,\"PriorityMaximum\":255}}");
            views.Add(system);

            // Uses ActiveStatus 0, StatusCompareAnd true and AcknowledgementStatus 2, with a
            // 30-day window. Its incident types omit IN_CLUTTER, while its alarm types include
            // ALM_CLOCK, ALM_LOOSE_DROPOUT and ALM_GENERIC_EVENT.
            var unack = JsonSerializer.Deserialize<AlarmViewState>("{\"Id\":\"4fc70aea-7509-4086-bc7e-6bb575a8ea71\",\"Version\":1,\"DisplayName\":\"\",\"LocResourceSet\":\"AlarmClassifications\",\"LocKey\":\"ACLS_SystemView_UnacknowledgedAlarms\",\"IsSystem\":true,\"OwnerId\":null,\"AutoUpdateMode\":true,\"ViewMode\":\"AlarmSummary\",\"ContainerViewState\":{\"Incidents\":{\"viewMode\":\"Incidents\",\"state\":{\"dataTableOrder\":[[3,\"desc\"]],\"dataTablePageSize\":50,\"dataTableSearch\":\"\",\"hiddenColumnIndicies\":null}},\"Alarms\":{\"viewMode\":\"Alarms\",\"state\":{\"dataTableOrder\":[[3,\"desc\"]],\"dataTablePageSize\":50,\"dataTableSearch\":\"\",\"hiddenColumnIndicies\":null}},\"Events\":{\"viewMode\":\"Events\",\"state\":{\"dataTableOrder\":[[3,\"desc\"]],\"dataTablePageSize\":100,\"dataTableSearch\":\"\",\"hiddenColumnIndicies\":[1,10,4]}},\"AlarmSummary\":{\"viewMode\":\"AlarmSummary\",\"state\":{\"dataTableOrder\":[[3,\"desc\"]],\"dataTablePageSize\":50,\"dataTableSearch\":\"\",\"hiddenColumnIndicies\":[1,11,12,2,4,8]}}},\"FilterState\":{\"AlarmState\":{\"ActiveStatus\":0,\"StatusCompareAnd\":true,\"AcknowledgementStatus\":2},\"StartDateUtc\":null,\"EndDateUtc\":null,\"IncludeAllAlarmActivityWithinTimeRange\":true,\"NumberOfDaysInView\":30,\"DeviceFilter\":{\"SelectedDevices\":[]},\"PriorityFilter\":[\"low\",\"med\",\"high\"],\"IncidentTypes\":[\"IN_ARC_FLASH\",\"IN_UNCLASSIFIED_PQ\",\"IN_SAG\",\"IN_SWELL\",\"IN_TRANSIENT\",\"IN_HARMONIC\",\"IN_OVER_VOLTAGE\",\"IN_UNDER_VOLTAGE\",\"IN_FLICKER\",\"IN_FREQUENCY\",\"IN_UNBALANCE\",\"IN_CURRENT_MONITOR\",\"IN_INTERRUPTION\",\"IN_POWER_FACTOR\",\"IN_PROTECTION\",\"IN_BACKUPPOWER\",\"IN_THERMAL_MONITOR\",\"IN_COMMLOSS\",\"IN_DEVICE_STATUS\",\"IN_SYSTEM\",\"IN_GENERIC_SETPOINT\",\"IN_ENERGYMGMT_DEMAND\",\"IN_ENERGYMGMT_AIR\",\"IN_ENERGYMGMT_ELECTRICITY\",\"IN_ENERGYMGMT_GAS\",\"IN_ENERGYMGMT_STEAM\",\"IN_ENERGYMGMT_WATER\"],\"AlarmTypes\":[\"ALM_ARC_FLASH\",\"ALM_UNCLASSIFIED_PQ\",\"ALM_SAG_CURRENT\",\"ALM_SAG_VOLTAGE\",\"ALM_SWELL_CURRENT\",\"ALM_SWELL_VOLTAGE\",\"ALM_TRANSIENT_VOLTAGE\",\"ALM_HARMONIC\",\"ALM_HARMONIC_CURRENT\",\"ALM_INTERRUPTION_VOLTAGE\",\"ALM_HARMONIC_VOLTAGE\",\"ALM_HARMONIC_POWER\",\"ALM_FLICKER_VOLTAGE\",\"ALM_FREQUENCY_VOLTAGE\",\"ALM_OVER_VOLTAGE\",\"ALM_UNDER_VOLTAGE\",\"ALM_UNBALANCE\",\"ALM_UNBALANCE_CURRENT\",\"ALM_UNBALANCE_VOLTAGE\",\"ALM_POWER_FACTOR\",\"ALM_OVER_CURRENT\",\"ALM_UNDER_CURRENT\",\"ALM_PROTECTION\",\"ALM_BACKUPPOWER\",\"ALM_CONTROL_EVENT\",\"ALM_SYSTEM\",\"ALM_THERMAL_MONITOR\",\"ALM_COMMLOSS\",\"ALM_DEVICE_STATUS\",\"ALM_CLOCK\",\"ALM_GENERIC_SETPOINT\",\"ALM_LOOSE_DROPOUT\",\"ALM_GENERIC_EVENT\",\"ALM_ENERGYMGMT_DEMAND\",\"ALM_ENERGYMGMT_AIR\",\"ALM_ENERGYMGMT_ELECTRICITY\",\"ALM_ENERGYMGMT_GAS\",\"ALM_ENERGYMGMT_STEAM\",\"ALM_ENERGYMGMT_WATER\"],\"PriorityMinimum\":0,\"PriorityMaximum\":255}}");
            views.Add(unack);

            // The list always holds these ten views in this order. Their Ids are distinct, which
            // GetAlarmView relies on when it takes the first match.
            return views;
        }

        /// <requirement id="DI-3.5.2.2-19">
        /// <requirement id="DI-3.5.2.2-24">
        /// <summary>
        /// Gets the alarm view.
        /// </summary>
        public AlarmViewState GetAlarmView(string id)
        {
            // The built-in views are searched first with a case-insensitive Id comparison. For
            // example, passing "C307A7C4-47C3-49BF-9049-AC9E5DD38938" matches the built-in
            // AlarmSummary view, and the accessor is never consulted. Any id that matches none of
            // the ten makes FirstOrDefault yield null, so the null-coalescing operator falls
            // through to _accessor.GetEntity. A null id also falls through, since an instance
            // Equals with a null argument returns false. Every call deserializes all ten built-in
            // views before the store is asked.
            return GetSystemAlarmViews().FirstOrDefault(a => a.Id.Equals(id, StringComparison.InvariantCultureIgnoreCase)) ??
                           _accessor.GetEntity<AlarmViewState>(id);
        }

        /// <requirement id="DI-3.5.2.2-19">
        /// <requirement id="DI-3.5.2.2-24">
        /// <summary>
        /// Saves the alarm view.
        /// </summary>
        public bool SaveAlarmView(AlarmViewState alarmView)
        {
            // The view's own Id is the storage key, so alarmView must be non-null. Saving under
            // one of the built-in Ids stores the entity, but GetAlarmView keeps returning the
            // built-in view for that Id because it is checked first.
            _accessor.SaveEntity(alarmView.Id, alarmView);
            // True is returned whenever SaveEntity comes back without throwing. Any failure
            // reaches the caller only as an exception, never as false.
            return true;
        }

        /// <requirement id="DI-3.5.2.2-19">
        /// <requirement id="DI-3.5.2.2-24">
        /// <summary>
        /// Deletes the alarm view.
        /// </summary>
        public bool DeleteAlarmView(string id)
        {
            // Removes only what the accessor stores under this id for the AlarmViewState type.
            // Built-in views come from the literals above, so deleting one of their Ids leaves
            // them in every later GetSystemAlarmViews and GetAlarmView result.
            _accessor.DeleteEntity(id, typeof(AlarmViewState));
            // As in SaveAlarmView, the result carries no information beyond the call not having
            // thrown. Callers checking for false will never see it.
            return true;
        }
    }
}
