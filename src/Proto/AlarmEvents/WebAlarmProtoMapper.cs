/*
 * Translates between the web layer's alarm, incident, event and filter types and their protobuf
 * messages. Outgoing filters are flattened into proto requests: dates are sent as DateTime ticks,
 * Guids as strings, and enums are cast by numeric value. Incoming protos become display objects
 * whose text is localized. Localization uses case-insensitive dictionaries built for the current
 * user's language: one of alarm classification strings, and one of tag names merged from three
 * resource sets. Public list overloads build a dictionary once and hand it to a private per-item
 * mapper, while single-item overloads build one on each call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

using Framework.Web.Types.General;
using Framework.Web.Types.Internationalization;

using Generic.Alarms.Types.Acknowledgements;
using Generic.Alarms.Types.AlarmDefinitions;
using Generic.Alarms.Types.Alarms;
using Generic.Alarms.Types.Events;
using Generic.Alarms.Types.Filters;
using Generic.Alarms.Types.Incidents;
using Generic.Alarms.Types.LoadLoss;
using Generic.Alarms.Types.PQEvents;

using Garnovex.Alarms.Types.Acknowlegements;
using Garnovex.Alarms.Types.AlarmDefinitions;
using Garnovex.Alarms.Types.Alarms;
using Garnovex.Alarms.Types.Events;
using Garnovex.Alarms.Types.Grpc;
using Garnovex.Alarms.Types.Incidents;
using Garnovex.Alarms.Types.PQEvents;
using Garnovex.Alarms.Types.Sources;

using Protobuf.Common;
using Protobuf.Alarms;

namespace Garnovex.Alarms.Types.Proto.AlarmEvents
{
    /// <summary>
    /// Holds no state apart from one shared regex, so its methods have no call-order requirements.
    /// Each method that localizes text fetches fresh dictionaries from the provider.
    /// </summary>
    public static class WebAlarmProtoMapper
    {
        /// <summary>
        /// Matches one character that is not a letter, digit or underscore. GetTagNameKey replaces
        /// each match with an underscore when turning a tag name into a resource key.
        /// </summary>
        private static readonly Regex _regexTagDisplayNameKey = new Regex(@"[^\w]");

        /// <summary>
        /// Unwraps the collection from the proto message. A null message passes null on, which the
        /// overload below treats as no definitions.
        /// </summary>
        public static List<ItemGroup> CategoryDefinitionsProtoToCategoryDefinitions(IWebInternationalizationProvider webInternationalizationProvider, CategoryDefinitionsProto source, string typeKeyPrefix)
        {
            return CategoryDefinitionsProtoToCategoryDefinitions(webInternationalizationProvider, source?.CategoryDefinitions, typeKeyPrefix);
        }

        /// <summary>
        /// Builds the category picker: one group per distinct CategoryId, in order of first
        /// appearance, each holding the types that name it. Definitions with a blank CategoryId
        /// collect in a General group appended at the end. A Power Quality group is added when no
        /// definition produces one. Display names are then localized, falling back to the names
        /// sent in the protos.
        /// </summary>
        public static List<ItemGroup> CategoryDefinitionsProtoToCategoryDefinitions(IWebInternationalizationProvider webInternationalizationProvider, IEnumerable<CategoryDefinitionProto> source, string typeKeyPrefix)
        {
            List<ItemGroup> itemGroups = new List<ItemGroup>();
            // Kept out of itemGroups until the end so that it lands last, and it is only added if
            // any definition fell into it.
            ItemGroup generalGroup = new ItemGroup()
            {
                Key = "CAT_GENERAL",
                DisplayName = "General",
            };
            // Tracks definition Ids already placed. A repeated Id is dropped, so the first
            // definition with that Id decides its group and its name.
            HashSet<string> alarmTypes = new HashSet<string>();
            List<Garnovex.Alarms.Types.Alarms.CategoryDefinition> definitions = new List<Garnovex.Alarms.Types.Alarms.CategoryDefinition>();
            // The helper discards null entries and turns null string fields into empty strings. A
            // definition with no CategoryId therefore ends up in the General group.
            if (source != null)
            {
                foreach (CategoryDefinitionProto definition in source)
                {
                    Garnovex.Alarms.Types.Alarms.CategoryDefinition categoryDefinition = CategoryDefinitionProtoToCategoryDefinition(definition);
                    if (categoryDefinition != null)
                    {
                        definitions.Add(categoryDefinition);
                    }
                }
            }
            foreach (Garnovex.Alarms.Types.Alarms.CategoryDefinition definitionData in definitions)
            {
                if (alarmTypes.Add(definitionData.Id))
                {
                    // Matches on the exact CategoryId with ordinal, case-sensitive comparison, so
                    // 'CAT_A' and 'cat_a' would form two separate groups.
                    ItemGroup itemGroup = itemGroups.FirstOrDefault(x => x.Key.Equals(definitionData.CategoryId));
                    if (itemGroup == null)
                    {
                        if (!string.IsNullOrWhiteSpace(definitionData.CategoryId))
                        {
                            itemGroup = new ItemGroup()
                            {
                                DisplayName = definitionData.CategoryDisplayName,
                                Key = definitionData.CategoryId,
                                Types = new List<ItemType>()
                            };
                            itemGroups.Add(itemGroup);
                        }
                        else
                        {
                            // Blank category: the definition goes to the shared General group
                            // instead of creating a keyed group.
                            itemGroup = generalGroup;
                        }
                    }
                    // GroupingKey points back to the owning group, so types placed in General
                    // carry CAT_GENERAL.
                    itemGroup.Types.Add(new ItemType()
                    {
                        DisplayName = definitionData.DisplayName,
                        GroupingKey = itemGroup.Key,
                        IsEnabledByDefault = definitionData.IsEnabledByDefault,
                        Key = definitionData.Id
                    });
                }
            }

            // Offers a Power Quality group even when no definition belongs to it. The group is
            // matched by exact key and added before General, so General stays last.
            if (!itemGroups.Any(x => x.Key == "CAT_POWER_QUALITY"))
            {
                itemGroups.Add(new ItemGroup()
                {
                    Key = "CAT_POWER_QUALITY",
                    DisplayName = "Power Quality",
                });
            }

            // General is appended only when it received types, so an empty General group never
            // appears.
            if (generalGroup.Types.Any())
            {
                itemGroups.Add(generalGroup);
            }

            // Translation runs last so that it also covers the added Power Quality and General
            // groups. Group names use the key from GetCategoryKey; for example, CAT_POWER_QUALITY
            // looks up ACLS_Category_POWERQUALITY. Type names use typeKeyPrefix joined to the type
            // Id. A missing key keeps the name already set.
            Dictionary<string, string> translations = GetAlarmClassificationsLookup(webInternationalizationProvider);
            foreach (ItemGroup group in itemGroups)
            {
                group.DisplayName = translations.GetTranslation(GetCategoryKey(group.Key), group.DisplayName);
                foreach (ItemType itemType in group.Types)
                {
                    itemType.DisplayName = translations.GetTranslation(typeKeyPrefix + itemType.Key, itemType.DisplayName);
                }
            }

            return itemGroups;
        }

        /// <summary>
        /// Copies one proto into the internal category type, replacing null strings with empty ones
        /// so every string field the caller reads is non-null. A null proto gives null, which the
        /// caller skips.
        /// </summary>
        private static Garnovex.Alarms.Types.Alarms.CategoryDefinition CategoryDefinitionProtoToCategoryDefinition(CategoryDefinitionProto source)
        {
            if (source == null)
            {
                return null;
            }

            return new Garnovex.Alarms.Types.Alarms.CategoryDefinition()
            {
                DisplayName = source.DisplayName ?? string.Empty,
                Id = source.Id ?? string.Empty,
                CategoryId = source.CategoryId ?? string.Empty,
                CategoryDisplayName = source.CategoryDisplayName ?? string.Empty,
                IsEnabledByDefault = source.IsEnabledByDefault
            };
        }

        #region IncidentFilter

        //IncidentFilter
        public static IncidentFilterProto IncidentFilterToIncidentFilterProto(IncidentFilter source, Func<Priorities> GetPriorities)
        {
            // A null filter yields a default-valued proto, not null.
            if (source == null)
            {
                return new IncidentFilterProto();
            }

            // Priority bounds come from the caller's callback, not from the filter. With no
            // callback, the default Priorities values are sent. The alarm definition, alarm and
            // event filter mappers do the same.
            Priorities priorities = new Priorities();
            if (GetPriorities != null)
            {
                priorities = GetPriorities();
            }

            // Dates are sent as raw DateTime ticks without conversion to UTC. Status enums are
            // cast by numeric value, so the web and proto enums must keep matching numbers.
            // Project is always sent empty.
            IncidentFilterProto incidentFilter = new IncidentFilterProto()
            {
                LoadChangeFilter = LoadLossFilterToLoadLossFilterProto(source.LoadChangeFilter),
                PQFilter = PQEventFilterToPQEventFilterProto(source.PQFilter),
                ModifiedSinceUtc = source.ModifiedSinceUtc.Ticks,
                PriorityMin1 = priorities.Minimum1,
                PriorityMax1 = priorities.Maximum1,
                PriorityMin2 = priorities.Minimum2,
                PriorityMax2 = priorities.Maximum2,
                AcknowledgementFilter = (AcknowledgementStatusFilterProto)source.AcknowledgementStatus,
                ActiveStatusFilter = (ActiveStatusFilterProto)source.ActiveStatus,
                EndDateUtc = source.EndDateUtc.Ticks,
                StartDateUtc = source.StartDateUtc.Ticks,
                MaxRecords = source.MaxRecords,
                StatusCompareAnd = source.StatusCompareAnd,
                Project = string.Empty
            };

            // Each list is optional: a null list leaves the matching repeated field empty.
            if (source.IncidentTypes != null)
            {
                foreach (string type in source.IncidentTypes)
                {
                    incidentFilter.IncidentTypes.Add(type);
                }
            }

            if (source.TeamIds != null)
            {
                foreach (Guid teamId in source.TeamIds)
                {
                    // Guids are sent in their default hyphenated string form.
                    incidentFilter.TeamIds.Add(teamId.ToString());
                }
            }

            // The null-conditional check covers both a missing DeviceFilter and a missing device
            // list.
            if (source.DeviceFilter?.SelectedDevices != null)
            {
                foreach (var selectedDevice in source.DeviceFilter.SelectedDevices)
                {
                    incidentFilter.DeviceIds.Add(selectedDevice.Id);
                }
            }

            return incidentFilter;
        }

        #endregion
        #region IncidentDisplay

        /// <summary>
        /// Builds the classification dictionary once for the whole batch. A null sequence gives an
        /// empty list without touching the provider.
        /// </summary>
        public static List<IncidentDisplay> IncidentProtoToIncidentDisplay(IWebInternationalizationProvider webInternationalizationProvider, IEnumerable<IncidentProto> sources)
        {
            List<IncidentDisplay> displays = new List<IncidentDisplay>();

            if (sources == null)
            {
                return displays;
            }

            Dictionary<string, string> lookup = GetAlarmClassificationsLookup(webInternationalizationProvider);
            foreach (IncidentProto source in sources)
            {
                displays.Add(IncidentProtoToIncidentDisplay(lookup, source));
            }

            return displays;
        }

        /// <summary>
        /// Single-item entry point that fetches the dictionary on each call; the list overload
        /// fetches it once per batch.
        /// </summary>
        public static IncidentDisplay IncidentProtoToIncidentDisplay(IWebInternationalizationProvider webInternationalizationProvider, IncidentProto source)
        {
            return IncidentProtoToIncidentDisplay(GetAlarmClassificationsLookup(webInternationalizationProvider), source);
        }

        /// <summary>
        /// Copies times, priority, PQ and direction data directly. It then derives three values: a
        /// per-type alarm count summary, a location summary from the distinct source systems, and
        /// the duration.
        /// </summary>
        private static IncidentDisplay IncidentProtoToIncidentDisplay(Dictionary<string, string> lookup, IncidentProto source)
        {
            // A null proto maps to an empty display object, not null, so list results keep one
            // entry per input.
            if (source == null)
            {
                return new IncidentDisplay();
            }

            // The four text fields start as null and the summaries are filled in below. PQEvent is
            // null whenever the proto carries no PQ event Id.
            IncidentDisplay incidentDisplay = new IncidentDisplay()
            {
                Id = source.Id,
                Type = source.Type,
                LastModifiedUtc = new DateTime(source.LastModifiedUtc),
                WhatDetailText = null,
                WhereDetailText = null,
                WhereSummaryText = null,
                WhatSummaryText = null,
                StartTimeUtc = new DateTime(source.StartTimeUtc, DateTimeKind.Utc),
                EndTimeUtc = new DateTime(source.EndTimeUtc, DateTimeKind.Utc),
                Priority = source.Priority,
                PQEventId = source.PQEvent?.Id,
                PQEvent = PQEventProtoToPQEventDisplay(source.PQEvent),
                DDDDirection = (DDDDirection)source.DDDDirection,
                DDDConfidence = (DDDConfidence)source.DDDConfidence,
                LoadChangePercent = source.LoadChangePercent,
                TimeQuality = (Generic.Alarms.Types.TimeQuality.TimeQualityType)source.TimeQuality,
                TimeQualityMicroseconds = source.TimeQualityMicroseconds
            };

            // Builds one phrase per alarm type, in order of first appearance. The type name is
            // looked up as ACLS_AlarmType_ plus the type and falls back to the raw type. For
            // example, three Sag alarms and one Swell alarm with no translations give '3 Sag
            // Alarms, 1 Swell Alarm'. Translated formats must keep the placeholders: {0} count and
            // {1} name for the plural, {0} name for the singular.
            List<string> items = new List<string>();
            foreach (IGrouping<string, AlarmProto> alarmByType in source.Alarms.GroupBy(x => x.Type))
            {
                int count = alarmByType.Count();
                string lookupValue = GetTranslation(lookup, "ACLS_AlarmType_" + alarmByType.Key, alarmByType.Key);
                string line = string.Empty;
                if (count > 1)
                {
                    line = string.Format(GetTranslation(lookup, "ACLS_General_Alarms_Multiple_2", "{0} {1} Alarms"), count, lookupValue);
                }
                else
                {
                    line = string.Format(GetTranslation(lookup, "ACLS_General_Alarms_Singular_1", "1 {0} Alarm"), lookupValue);
                }
                items.Add(line);
            }
            incidentDisplay.WhatSummaryText = string.Join(", ", items);

            // Counts the alarms flagged active and the alarms flagged unacknowledged. When Alarms
            // is null, both counts are left unset.
            if (source.Alarms != null)
            {
                incidentDisplay.NumberOfActiveAlarms = source.Alarms.Count(a => a.IsActive);
                incidentDisplay.NumberOfUnacknowledgedAlarms = source.Alarms.Count(a => a.IsUnacknowledged);
            }

            // Computed from the converted times. For example, a start at 10:00:00 and an end at
            // 10:00:02.5 give 2500 ms, and an end before the start gives a negative value.
            incidentDisplay.DurationMs = (incidentDisplay.EndTimeUtc - incidentDisplay.StartTimeUtc).TotalMilliseconds;

            // Keeps the first source for each SystemName, so several sources on the same system
            // count as one device.
            incidentDisplay.Sources = new List<EventSource>(source.Sources
                .GroupBy(x => x.SystemName)
                .Select(x => x.First()))
                .ConvertAll(EventSourceProtoToSource);

            // Where text: two or more distinct systems give a count such as '3 Devices', exactly
            // one gives its SystemName, and none gives null.
            if (incidentDisplay.Sources.Count > 1)
            {
                incidentDisplay.WhereSummaryText = string.Format(GetTranslation(lookup, "ACLS_General_DeviceCount_Multiple_1", "{0} Devices"), incidentDisplay.Sources.Count);
            }
            else
            {
                incidentDisplay.WhereSummaryText = incidentDisplay.Sources.FirstOrDefault()?.SystemName;
            }

            return incidentDisplay;
        }

        #endregion
        #region MISC

        /// <summary>
        /// Wraps an incident id, sending an empty string in place of null.
        /// </summary>
        public static IncidentId IncidentIdToProto(string source)
        {
            return new IncidentId()
            {
                Value = source ?? string.Empty
            };
        }

        #endregion
        #region AlarmDefinitionFilter

        /// <summary>
        /// Builds a definition filter whose only selective content is the list of Ids. It covers
        /// both acknowledgement states and both active states, with MaxRecords 0, ModifiedSinceUtc
        /// of DateTime.MinValue (0 ticks) and -1 for every priority bound. Null or whitespace ids
        /// are skipped, so a null or blank-only list gives a filter with no specific ids.
        /// </summary>
        public static AlarmDefinitionFilterProto AlarmDefintionFilterProtoById(List<string> alarmDefinitionIds)
        {
            AlarmDefinitionFilterProto proto = new AlarmDefinitionFilterProto()
            {
                AcknowledgementFilter = AcknowledgementStatusFilterProto.AckUnackBoth,
                ActiveStatusFilter = ActiveStatusFilterProto.ActiveInactiveBoth,
                MaxRecords = 0,
                ModifiedSinceUtc = DateTime.MinValue.Ticks,
                PriorityMin1 = -1,
                PriorityMax1 = -1,
                PriorityMin2 = -1,
                PriorityMax2 = -1,
                Project = string.Empty,
                StatusCompareAnd = false,
            };

            if (alarmDefinitionIds != null)
            {
                foreach (string id in alarmDefinitionIds)
                {
                    if (!string.IsNullOrWhiteSpace(id))
                    {
                        proto.SpecificAlarmDefinitionIds.Add(id);
                    }
                }
            }

            return proto;
        }

        /// <summary>
        /// Fetches the merged tag dictionary once and looks up each display name by its normalized
        /// key. For example, 'Phase A Voltage' looks up PHASE_A_VOLTAGE and keeps the original text
        /// when the key is absent. All four timestamps are marked as UTC.
        /// </summary>
        public static List<AlarmDefinitionDisplay> AlarmDefinitionProtoToAlarmDefinitionDisplay(IWebInternationalizationProvider webInternationalizationProvider, IEnumerable<AlarmDefinitionProto> source)
        {
            List<AlarmDefinitionDisplay> displays = new List<AlarmDefinitionDisplay>();
            Dictionary<string, string> lookup = GetTagDisplayNameLookup(webInternationalizationProvider);
            foreach (AlarmDefinitionProto item in source)
            {
                displays.Add(new AlarmDefinitionDisplay()
                {
                    DisplayName = lookup.GetTranslation(GetTagNameKey(item.DisplayName), item.DisplayName),
                    FirstOccurrenceUTC = new DateTime(item.FirstOccurrenceUTC, DateTimeKind.Utc),
                    Id = item.Id,
                    IsActive = item.IsActive,
                    LastAcknowledgementUTC = new DateTime(item.LastAcknowledgementUTC, DateTimeKind.Utc),
                    LastModifiedUtc = new DateTime(item.LastModifiedUtc, DateTimeKind.Utc),
                    LastOccurrenceUTC = new DateTime(item.LastOccurrenceUTC, DateTimeKind.Utc),
                    Occurrences = item.Occurrences,
                    Priority = item.Priority,
                    Source = EventSourceProtoToSource(item.Source),
                    Type = item.Type,
                    Unacknowledged = item.Unacknowledged
                });
            }

            return displays;
        }

        /// <summary>
        /// Same layout as the incident filter but without a date range or load-change and PQ parts.
        /// Null type entries and null devices are skipped here.
        /// </summary>
        public static AlarmDefinitionFilterProto AlarmDefintionFilterToAlarmDefinitionFilterProto(AlarmDefinitionFilter source, Func<Priorities> GetPriorities)
        {
            Priorities priorities = new Priorities();
            if (GetPriorities != null)
            {
                priorities = GetPriorities();
            }

            var proto = new AlarmDefinitionFilterProto()
            {
                AcknowledgementFilter = (AcknowledgementStatusFilterProto)source.AcknowledgementStatus,
                ActiveStatusFilter = (ActiveStatusFilterProto)source.ActiveStatus,
                MaxRecords = source.MaxRecords,
                ModifiedSinceUtc = source.ModifiedSinceUtc.Ticks,
                PriorityMin1 = priorities.Minimum1,
                PriorityMax1 = priorities.Maximum1,
                PriorityMin2 = priorities.Minimum2,
                PriorityMax2 = priorities.Maximum2,
                Project = string.Empty,
                StatusCompareAnd = source.StatusCompareAnd
            };

            if (source.AlarmTypes != null)
            {
                foreach (string type in source.AlarmTypes)
                {
                    if (type != null)
                    {
                        proto.AlarmTypes.Add(type);
                    }
                }
            }

            if (source.DeviceFilter?.SelectedDevices != null)
            {
                foreach (var selectedDevice in source.DeviceFilter.SelectedDevices)
                {
                    if (selectedDevice != null)
                    {
                        proto.DeviceIds.Add(selectedDevice.Id);
                    }
                }
            }

            if (source.TeamIds != null)
            {
                foreach (Guid teamId in source.TeamIds)
                {
                    proto.TeamIds.Add(teamId.ToString());
                }
            }

            return proto;
        }

        /// <summary>
        /// Copies the repeated Ids field, in order, into a new List.
        /// </summary>
        public static List<string> AlarmDefinitionIdsProtoToList(AlarmDefinitionIdsProto source)
        {
            List<string> ids = new List<string>();

            foreach (var id in source.Ids)
            {
                ids.Add(id);
            }

            return ids;
        }

        #endregion
        #region AlarmFilter

        /// <summary>
        /// A null filter gives a default proto. Besides the shared fields, this carries the
        /// load-change and PQ sub-filters, which map to default protos when absent. It also carries
        /// the flags for including PQ events, events and all activity in the time range.
        /// </summary>
        public static AlarmFilterProto AlarmFilterToAlarmFilterProto(AlarmFilter source, Func<Priorities> GetPriorities)
        {
            if (source == null)
            {
                return new AlarmFilterProto();
            }

            Priorities priorities = new Priorities();
            if (GetPriorities != null)
            {
                priorities = GetPriorities();
            }

            AlarmFilterProto proto = new AlarmFilterProto()
            {
                LoadChangeFilter = LoadLossFilterToLoadLossFilterProto(source.LoadChangeFilter),
                PQFilter = PQEventFilterToPQEventFilterProto(source.PQFilter),
                ModifiedSinceUtc = source.ModifiedSinceUtc.Ticks,
                PriorityMin1 = priorities.Minimum1,
                PriorityMax1 = priorities.Maximum1,
                PriorityMin2 = priorities.Minimum2,
                PriorityMax2 = priorities.Maximum2,
                IncludePQEvents = source.IncludePQEvents,
                AcknowledgementFilter = (AcknowledgementStatusFilterProto)source.AcknowledgementStatus,
                ActiveStatusFilter = (ActiveStatusFilterProto)source.ActiveStatus,
                EndDateUtc = source.EndDateUtc.Ticks,
                StartDateUtc = source.StartDateUtc.Ticks,
                IncludeAllAlarmActivityWithinTimeRange = source.IncludeAllAlarmActivityWithinTimeRange,
                MaxRecords = source.MaxRecords,
                StatusCompareAnd = source.StatusCompareAnd,
                IncludeEvents = source.IncludeEvents,
                Project = string.Empty
            };

            if (source.AlarmTypes != null)
            {
                foreach (string alarmType in source.AlarmTypes)
                {
                    proto.AlarmTypes.Add(alarmType);
                }
            }

            if (source.TeamIds != null)
            {
                foreach (Guid teamId in source.TeamIds)
                {
                    proto.TeamIds.Add(teamId.ToString());
                }
            }

            if (source.DeviceFilter?.SelectedDevices != null)
            {
                foreach (var selectedDevice in source.DeviceFilter.SelectedDevices)
                {
                    proto.DeviceIds.Add(selectedDevice.Id);
                }
            }

            return proto;
        }

        #endregion
        #region AlarmDisplay

        /// <summary>
        /// A null collection yields an empty list; otherwise the call goes to the sequence
        /// overload.
        /// </summary>
        public static List<AlarmDisplay> AlarmCollectionProtoToListAlarmDisplay(IWebInternationalizationProvider webInternationalizationProvider, AlarmCollectionProto source)
        {
            if (source == null)
            {
                return new List<AlarmDisplay>();
            }

            return AlarmProtosToListAlarmDisplay(webInternationalizationProvider, source.Alarms);
        }

        /// <summary>
        /// Fetches the merged tag dictionary once and reuses it for each alarm and for that alarm's
        /// raw events.
        /// </summary>
        public static List<AlarmDisplay> AlarmProtosToListAlarmDisplay(IWebInternationalizationProvider webInternationalizationProvider, IEnumerable<AlarmProto> source)
        {
            List<AlarmDisplay> displays = new List<AlarmDisplay>();
            if (source == null)
            {
                return displays;
            }

            Dictionary<string, string> lookup = GetTagDisplayNameLookup(webInternationalizationProvider);
            foreach (AlarmProto proto in source)
            {
                displays.Add(AlarmProtoToAlarmDisplay(lookup, proto));
            }

            return displays;
        }

        /// <summary>
        /// Checks for null before building the dictionary, so a null proto costs no provider calls.
        /// </summary>
        public static AlarmDisplay AlarmProtoToAlarmDisplay(IWebInternationalizationProvider webInternationalizationProvider, AlarmProto source)
        {
            if (source == null)
            {
                return new AlarmDisplay();
            }

            return AlarmProtoToAlarmDisplay(GetTagDisplayNameLookup(webInternationalizationProvider), source);
        }

        /// <summary>
        /// Raw events share the alarm's dictionary, so their Effect text is translated the same
        /// way. WhatSummaryText is looked up by its normalized tag key and falls back to the text
        /// sent. DurationMs is copied from the proto; unlike the incident mapper, it is not
        /// recomputed from the times.
        /// </summary>
        private static AlarmDisplay AlarmProtoToAlarmDisplay(Dictionary<string, string> tagNameLookup, AlarmProto source)
        {
            if (source == null)
            {
                return new AlarmDisplay();
            }

            List<EventDisplay> rawEvents = new List<EventDisplay>();
            if (source.RawEvents != null)
            {
                foreach (EventProto evt in source.RawEvents)
                {
                    rawEvents.Add(EventProtoToEventDisplay(tagNameLookup, evt));
                }
            }

            return new AlarmDisplay()
            {
                Id = source.Id,
                AlarmDefinitionId = source.AlarmDefinitionId,
                IncidentId = source.IncidentId,
                Type = source.Type,
                Source = EventSourceProtoToSource(source.Source),
                WhatSummaryText = tagNameLookup.GetTranslation(GetTagNameKey(source.WhatSummaryText), source.WhatSummaryText),
                WhatDetailText = source.WhatDetailText,
                StartTimeUtc = new DateTime(source.StartTimeUtc),
                EndTimeUtc = new DateTime(source.EndTimeUtc),
                DurationMs = source.DurationMs,
                Priority = source.Priority,
                RawEvents = rawEvents,
                PQEventId = source.PQEventId,
                PQEvent = PQEventProtoToPQEventDisplay(source.PQEvent),
                DDDDirection = (DDDDirection)source.DDDDirection,
                DDDConfidence = (DDDConfidence)source.DDDConfidence,
                IsActive = source.IsActive,
                IsUnacknowledged = source.IsUnacknowledged,
                LoadChangePercent = source.LoadChangePercent,
                TimeQuality = (Generic.Alarms.Types.TimeQuality.TimeQualityType)source.TimeQuality,
                TimeQualityMicroseconds = source.TimeQualityMicroseconds,
            };
        }

        #endregion
        #region AcknowledgementDisplay

        /// <summary>
        /// Maps each acknowledgement and marks its timestamp as UTC. Entries keep their input
        /// order.
        /// </summary>
        public static List<AcknowledgementDisplay> AlarmAcknowledgementProtoToAcknowledgementDisplay(IEnumerable<AlarmAcknowledgmentProto> source)
        {
            List<AcknowledgementDisplay> displays = new List<AcknowledgementDisplay>();
            foreach (AlarmAcknowledgmentProto proto in source)
            {
                displays.Add(new AcknowledgementDisplay()
                {
                    Comment = proto.Comment,
                    Id = proto.Id,
                    TimestampUtc = new DateTime(proto.TimestampUtc, DateTimeKind.Utc),
                    UserDisplayName = proto.UserDisplayName
                });
            }

            return displays;
        }

        //AcknowledgementFilter
        public static AcknowledgementFilterProto AcknowledgementFilterToAcknowledgementFilterProto(this AcknowledgementFilter source)
        {
            // Extension method on the filter. A null AlarmDefinitionId is sent as an empty string,
            // and both dates go as ticks without UTC conversion.
            return new AcknowledgementFilterProto()
            {
                AlarmDefinitionId = source.AlarmDefinitionId ?? string.Empty,
                EndDateUtc = source.EndDateUtc.Ticks,
                StartDateUtc = source.StartDateUtc.Ticks
            };
        }

        /// <summary>
        /// Collects ids of three kinds into one request. Each list may be null, and null or
        /// whitespace ids are dropped, so a request can carry alarm, definition and incident ids in
        /// any mix. Comment and user id default to empty strings.
        /// </summary>
        public static AcknowledgeRequestProto AcknowledgementRequestToAcknowledgeRequestProto(
            string userId,
            string comment,
            IList<string> alarmIds,
            IList<string> alarmDefinitionIds,
            IList<string> incidentIds)
        {
            AcknowledgeRequestProto proto = new AcknowledgeRequestProto()
            {
                Comment = comment ?? string.Empty,
                UserId = userId ?? string.Empty
            };

            if (alarmIds != null)
            {
                foreach (string id in alarmIds.Where(x => !string.IsNullOrWhiteSpace(x)))
                {
                    proto.AlarmIds.Add(id);
                }
            }

            if (alarmDefinitionIds != null)
            {
                foreach (string id in alarmDefinitionIds.Where(x => !string.IsNullOrWhiteSpace(x)))
                {
                    proto.AlarmDefinitionIds.Add(id);
                }
            }

            if (incidentIds != null)
            {
                foreach (string id in incidentIds.Where(x => !string.IsNullOrWhiteSpace(x)))
                {
                    proto.IncidentIds.Add(id);
                }
            }

            return proto;
        }

        #endregion
        #region EventFilter

        /// <summary>
        /// Unlike the other filter mappers, this converts the start and end dates to UTC before
        /// taking ticks. A local or unspecified-kind date is shifted by the machine's time zone
        /// offset, while a UTC-kind date is unchanged. ModifiedSinceUtc is sent as is.
        /// </summary>
        public static EventFilterProto EventFilterToEventFilterProto(EventFilter source, Func<Priorities> GetPriorities)
        {
            if (source == null)
            {
                return new EventFilterProto();
            }

            Priorities priorities = new Priorities();
            if (GetPriorities != null)
            {
                priorities = GetPriorities();
            }

            EventFilterProto proto = new EventFilterProto()
            {
                StartDateUtc = source.StartDateUtc.ToUniversalTime().Ticks,
                EndDateUtc = source.EndDateUtc.ToUniversalTime().Ticks,
                PriorityMin1 = priorities.Minimum1,
                PriorityMax1 = priorities.Maximum1,
                PriorityMin2 = priorities.Minimum2,
                PriorityMax2 = priorities.Maximum2,
                ModifiedSinceUtc = source.ModifiedSinceUtc.Ticks,
                MaxRecords = source.MaxRecords
            };

            // Null entries are skipped, and each device is sent by its DisplayName.
            if (source.DeviceFilter?.SelectedDevices != null)
            {
                foreach (Generic.Alarms.Types.Sources.SelectedDevice device in source.DeviceFilter.SelectedDevices)
                {
                    if (device != null)
                    {
                        proto.DeviceIds.Add(device.DisplayName);
                    }
                }
            }

            return proto;
        }

        /// <summary>
        /// A null sequence gives an empty list; otherwise the tag dictionary is fetched once for
        /// all events.
        /// </summary>
        public static List<EventDisplay> EventProtoToEventDisplay(IWebInternationalizationProvider webInternationalizationProvider, IEnumerable<EventProto> source)
        {
            List<EventDisplay> displays = new List<EventDisplay>();

            if (source == null)
            {
                return displays;
            }

            Dictionary<string, string> lookup = GetTagDisplayNameLookup(webInternationalizationProvider);
            foreach (EventProto proto in source)
            {
                displays.Add(EventProtoToEventDisplay(lookup, proto));
            }

            return displays;
        }

        /// <summary>
        /// Returns an empty display for null before any dictionary is fetched.
        /// </summary>
        public static EventDisplay EventProtoToEventDisplay(IWebInternationalizationProvider webInternationalizationProvider, EventProto source)
        {
            if (source == null)
            {
                return new EventDisplay();
            }

            return EventProtoToEventDisplay(GetTagDisplayNameLookup(webInternationalizationProvider), source);
        }

        /// <summary>
        /// Effect is translated by its normalized tag key, falling back to the original text; for
        /// example, 'Breaker Open' looks up BREAKER_OPEN. Cause and both values are copied
        /// untouched.
        /// </summary>
        private static EventDisplay EventProtoToEventDisplay(Dictionary<string, string> tagNameLookup, EventProto source)
        {
            if (source == null)
            {
                return new EventDisplay();
            }

            return new EventDisplay()
            {
                AssociatedAlarmId = source.AssociatedAlarmId,
                EventType = (EventType)source.EventType,
                Cause = source.Cause,
                CauseValue = source.CauseValue,
                Effect = tagNameLookup.GetTranslation(GetTagNameKey(source.Effect), source.Effect),
                EffectValue = source.EffectValue,
                Id = source.Id,
                Priority = source.Priority,
                Source = EventSourceProtoToSource(source.EventSource),
                TimestampUtc = new DateTime(source.TimeStampUtc),
                TimeQualityMicroseconds = source.TimeQualityMicroseconds,
                TimeQuality = (Generic.Alarms.Types.TimeQuality.TimeQualityType)source.TimeQualityType
            };
        }

        #endregion
        #region Source

        /// <summary>
        /// A null source maps to an empty Source, so display objects built here always get a Source
        /// instance.
        /// </summary>
        public static Source EventSourceProtoToSource(EventSource source)
        {
            if (source == null)
            {
                return new Source();
            }

            return new Source()
            {
                SourceId = source.SourceId,
                DisplayName = source.DisplayName,
                SystemName = source.SystemName,
                IanaTimeZoneName = source.IanaTimeZoneName.ToIanaTimeZoneName()
            };
        }

        #endregion
        #region LoadLossFilter

        /// <summary>
        /// A null filter maps to a default proto; otherwise the fields copy across one to one.
        /// </summary>
        public static LoadLossFilterProto LoadLossFilterToLoadLossFilterProto(LoadLossFilter source)
        {
            if (source == null)
            {
                return new LoadLossFilterProto();
            }

            return new LoadLossFilterProto()
            {
                Enabled = source.Enabled,
                MinimumLossPercentThreshold = source.MinimumLossPercentThreshold,
                HasLoadLoss = source.HasLoadLoss,
                HasLoadGain = source.HasLoadGain,
            };
        }

        #endregion
        #region PQEventFilter

        /// <summary>
        /// A null filter maps to a default proto. The DDD direction and confidence enums are cast
        /// by numeric value, so both enum pairs must keep matching numbers.
        /// </summary>
        public static PQEventFilterProto PQEventFilterToPQEventFilterProto(PQEventFilter source)
        {
            if (source == null)
            {
                return new PQEventFilterProto();
            }

            return new PQEventFilterProto()
            {
                Enabled = source.Enabled,
                DurationSecondsMinimum = source.DurationSecondsMinimum,
                DurationSecondsMaximum = source.DurationSecondsMaximum,
                MagnitudeGreaterThanOrEqual = source.MagnitudeGreaterThanOrEqual,
                MagnitudeLessThanOrEqual = source.MagnitudeLessThanOrEqual,
                MagnitudeConditionAnd = source.MagnitudeConditionAnd,
                FilterDDDDirection = (DDDDirectionProto)source.FilterDDDDirection,
                FilterDDDConfidence = (DDDConfidenceProto)source.FilterDDDConfidence,
                DDDConfidenceExactMatch = source.DDDConfidenceExactMatch
            };
        }

        #endregion
        #region PQEventDisplay

        /// <summary>
        /// Returns null, not an empty display, when the proto is absent or its Id is null or empty.
        /// The incident and alarm PQEvent fields therefore stay null when there is no PQ event.
        /// </summary>
        public static PQEventDisplay PQEventProtoToPQEventDisplay(PQEventProto source)
        {
            if (source == null || string.IsNullOrEmpty(source.Id))
            {
                return null;
            }

            return new PQEventDisplay()
            {
                EventType = (PQEventType)source.EventType,
                Id = source.Id ?? string.Empty,
                Source = EventSourceProtoToSource(source.Source),
                StartTimestampUtc = new DateTime(source.StartTimestampUtc),
                EndTimestampUtc = new DateTime(source.EndTimestampUtc),
                WorstPhase = source.WorstPhase ?? string.Empty,
                WorstMagnitude = source.WorstMagnitude,
                DDDDirection = (DDDDirection)source.DDDDirection,
                DDDConfidence = (DDDConfidence)source.DDDConfidence
            };
        }

        #endregion
        #region MISC

        /// <summary>
        /// A null collection yields an empty list; classifications keep their order.
        /// </summary>
        public static List<string> PQClassificationCollectionProtoToStringList(PQClassificationCollectionProto source)
        {
            List<string> classifications = new List<string>();

            if (source == null)
            {
                return classifications;
            }

            foreach (string item in source.PQClassifications)
            {
                classifications.Add(item);
            }

            return classifications;
        }

        /// <summary>
        /// Without a provider, returns an empty dictionary, so every translation falls back to its
        /// default text.
        /// </summary>
        private static Dictionary<string, string> GetAlarmClassificationsLookup(IWebInternationalizationProvider webInternationalizationProvider)
        {
            if (webInternationalizationProvider == null)
            {
                return new Dictionary<string, string>();
            }

            return GetCaseInsensativeLookup(webInternationalizationProvider, "AlarmClassifications");
        }

        /// <summary>
        /// Merges three resource sets: tags first, then tags.special, then tags.custom, each
        /// overwriting earlier entries with the same key. A key present in both tags and
        /// tags.custom therefore takes the custom value. The result keeps the case-insensitive
        /// comparer of the tags dictionary.
        /// </summary>
        private static Dictionary<string, string> GetTagDisplayNameLookup(IWebInternationalizationProvider webInternationalizationProvider)
        {
            if (webInternationalizationProvider == null)
            {
                return new Dictionary<string, string>();
            }

            Dictionary<string, string> tagLookup = GetCaseInsensativeLookup(webInternationalizationProvider, "tags");
            Dictionary<string, string> specialLookup = GetCaseInsensativeLookup(webInternationalizationProvider, "tags.special");
            Dictionary<string, string> customLookup = GetCaseInsensativeLookup(webInternationalizationProvider, "tags.custom");

            foreach (KeyValuePair<string, string> item in specialLookup)
            {
                tagLookup[item.Key] = item.Value;
            }

            foreach (KeyValuePair<string, string> item in customLookup)
            {
                tagLookup[item.Key] = item.Value;
            }

            return tagLookup;
        }

        /// <summary>
        /// Reads the current user's language; missing settings or a missing language give an empty
        /// locale, which is passed to the provider as is. Keys compare with invariant culture,
        /// ignoring case, and a duplicate key keeps the last value read.
        /// </summary>
        private static Dictionary<string, string> GetCaseInsensativeLookup(IWebInternationalizationProvider webInternationalizationProvider, string resourceSet)
        {
            string locale = webInternationalizationProvider.GetUserSettings(Framework.Web.Types.Authorization.AuthorizationSupport.GetCurrentUserIdentity())?.Language ?? string.Empty;
            Dictionary<string, string> lookup = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
            var strings = webInternationalizationProvider.GetStringsForResourceSetAndLocale(resourceSet, locale).Strings;
            foreach (ResourceString text in strings)
            {
                lookup[text.Key] = text.Value;
            }
            return lookup;
        }

        /// <summary>
        /// Shared lookup helper: a null or whitespace key, or a key not found, returns
        /// defaultValue, which may itself be null.
        /// </summary>
        private static string GetTranslation(this Dictionary<string, string> lookup, string key, string defaultValue)
        {
            if (!string.IsNullOrWhiteSpace(key) && lookup.TryGetValue(key, out string value))
            {
                return value;
            }

            return defaultValue;
        }

        /// <summary>
        /// Turns a CAT_-prefixed group key into its classification resource key. The prefix is
        /// matched ignoring case and removed, then underscores are dropped, so CAT_POWER_QUALITY
        /// becomes ACLS_Category_POWERQUALITY. A key without the prefix is returned unchanged. A
        /// blank key gives an empty string, which GetTranslation treats as no key.
        /// </summary>
        private static string GetCategoryKey(string key)
        {
            if (string.IsNullOrWhiteSpace(key))
            {
                return string.Empty;
            }

            Regex regex = new Regex("(?:^CAT_)", RegexOptions.IgnoreCase);
            if (!regex.IsMatch(key))
            {
                return key;
            }

            return "ACLS_Category_" + regex.Replace(key, string.Empty).Replace("_", string.Empty);
        }

        /// <summary>
        /// Normalizes a display name into a tag resource key: it is uppercased with invariant
        /// rules, then every non-word character becomes an underscore, so 'kW-h Total' becomes
        /// KW_H_TOTAL. Null or whitespace comes back as is, and GetTranslation then returns the
        /// default.
        /// </summary>
        private static string GetTagNameKey(string key)
        {
            if (string.IsNullOrWhiteSpace(key))
            {
                return key;
            }

            return _regexTagDisplayNameKey.Replace(key.ToUpperInvariant(), "_");
        }

        #endregion
    }
}
