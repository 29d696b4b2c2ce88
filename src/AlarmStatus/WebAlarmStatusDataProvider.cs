/*
 * Builds the alarm annunciator summary from configuration and alarm definitions. GetAlarmCounts
 * reads settings under "Web Application"/"Alarm Settings", fills one AlarmDefinitionFilter in
 * steps, fetches matching definitions through AlarmDefinitionSupport.AlarmDefinitionProvider,
 * buckets them into high, med, low and clutter counts by configured priority thresholds, and then
 * decides whether a sound should play. The private helpers share state only through that filter
 * and the result object, so call order matters: each reads what an earlier step wrote.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Framework.Dependencies;
using Framework.Web.Types.Authorization;
using Framework.Web.Types.Configuration;
using Generic.Alarms.Types.AlarmStatus;
using Generic.Alarms.Types.Filters;
using Garnovex.Alarms.Types.Proto.AlarmEvents;
using Generic.Alarms.Types.AlarmDefinitions;

namespace Garnovex.Alarms.Types.AlarmStatus
{
    [FactoryProductionTarget(typeof(IWebAlarmStatusDataProvider))]
    public class WebAlarmStatusDataProvider : IWebAlarmStatusDataProvider
    {
        /// <summary>
        /// Both the count-assignment mode and the visible-priorities setting are split on this
        /// character; the three indexes place active status first, the logic operator second and
        /// acknowledgement status third.
        /// </summary>
        private const char COUNT_ASSIGNEMENT_SEPARATOR = '-';
        private const int COUNT_ASSIGNEMENT_IDX_ACTIVE = 0;
        private const int COUNT_ASSIGNEMENT_IDX_AND = 1;
        private const int COUNT_ASSIGNEMENT_IDX_ACK = 2;


        public IAlarmStatusDisplay GetAlarmCounts(IWebUser forIdentity)
        {
            var retVal = new AlarmStatusDisplay();

            // Read first; the setting defaults to false, so without configuration the annunciator
            // is off.
            retVal.IsEnabled = ConfigurationSupport.GetConfigurationValue(
                        ConfigurationSupport.ConfigurationProvider,
                        "Web Application", "Alarm Settings", "AlarmAnnunciatorIsVisible", false);

            // When disabled the result is still valid, but AlarmCounts stays null and no filter or
            // audible value is set, so callers must check IsEnabled before reading counts.
            if (!retVal.IsEnabled) //entire ANNUNCIATOR feature has been disabled in config
            {
                retVal.IsValid = true; //this block within the web-api should be functional
                return retVal;
            }

            // A fresh filter per call, so nothing carries over between requests.
            var annunciatorFilter = new Generic.Alarms.Types.AlarmDefinitions.AlarmDefinitionFilter();
            //Mode e.g. "ActiveOnly-And-Unack"
            this.ApplyCountAssignment(annunciatorFilter);

            annunciatorFilter.MaxRecords = -1; //want all results

            // The status fields are copied right after ApplyCountAssignment so the result reports
            // exactly the mode used for counting; the priority list is set afterwards and is not
            // copied.
            retVal.AcknowledgementFilter = annunciatorFilter.AcknowledgementStatus;
            retVal.ActiveFilter = annunciatorFilter.ActiveStatus;
            retVal.StatusCompareAnd = annunciatorFilter.StatusCompareAnd;

            //e.g. "low-med-high"
            this.ApplyPrioritySetting(annunciatorFilter);
            //get all the flat results
            IReadOnlyCollection<IAlarmDefinitionDisplay> relevantDefinitions =
                AlarmDefinitionSupport.AlarmDefinitionProvider.GetAlarmDefinitions(annunciatorFilter);
            //status and manifest results
            retVal.AlarmCounts = this.ParseAnnunciatorResults(relevantDefinitions, annunciatorFilter);

            // Must run after AlarmCounts is assigned, since it reads those entries.
            this.ApplyAudibleSettings(retVal);
            retVal.IsValid = true;
            return retVal;
        }
        /// <summary>
        /// Sets AudibleNotification when any bucket with a nonzero count also appears in the
        /// AlarmAudibleOnPriority setting (default "low-med-high"); an empty setting marks sound
        /// disabled and leaves AudibleNotification false. The test is a substring match on the raw
        /// setting, and hidden buckets always carry Count 0, so they never trigger sound. Example:
        /// counts high 0 and med 2 with the default setting give true through "med"; the same
        /// counts with setting "high" give false.
        /// </summary>
        private void ApplyAudibleSettings(AlarmStatusDisplay results)
        {
            //settings
            var alarmsAudibleOnPriority = ConfigurationSupport
                        .GetConfigurationValue(
                        ConfigurationSupport.ConfigurationProvider,
                        "Web Application", "Alarm Settings", "AlarmAudibleOnPriority", "low-med-high");

            results.AudibleNotificationDisabled = string.IsNullOrEmpty(alarmsAudibleOnPriority);

            if (!results.AudibleNotificationDisabled)
            {
                // First() cannot fail here because ParseAnnunciatorResults always adds all four
                // keys; evaluation stops at the first true clause, checked from high down to
                // clutter.
                results.AudibleNotification = 
                    (results.AlarmCounts.Where(ac => ac.Key == "high").First().Count > 0 && alarmsAudibleOnPriority.Contains("high"))
                    || (results.AlarmCounts.Where(ac => ac.Key == "med").First().Count > 0 && alarmsAudibleOnPriority.Contains("med"))
                    || (results.AlarmCounts.Where(ac => ac.Key == "low").First().Count > 0 && alarmsAudibleOnPriority.Contains("low"))
                    || (results.AlarmCounts.Where(ac => ac.Key == "clutter").First().Count > 0 && alarmsAudibleOnPriority.Contains("clutter"))
                    ;
            }
        }
        /// <summary>
        /// Returns four entries, always in the order high, med, low, clutter, each visible only if
        /// its key is in the filter's PriorityFilter. Bands use cumulative thresholds (defaults
        /// 192, 128, 64): a band counts definitions at or above its bound, minus the counts of the
        /// bands above it. Example with priorities 200, 150, 100, 30 and default bounds: high 1,
        /// med 2-1=1, low 3-1-1=1, clutter 1. If high is hidden its count is 0, so med becomes 2
        /// and absorbs the 200.
        /// </summary>
        private List<AlarmStatusEntryDisplay> ParseAnnunciatorResults(IReadOnlyCollection<IAlarmDefinitionDisplay> relevantDefinitions, Generic.Alarms.Types.AlarmDefinitions.AlarmDefinitionFilter annunciatorFilter)
        {
            //we are going to count everything that passes AT ALL
            var retVal = new List<AlarmStatusEntryDisplay>();

            var showsHigh = annunciatorFilter.PriorityFilter.Contains("high");
            var priority_LowerBound_High =
                ConfigurationSupport.GetConfigurationValue(
                    ConfigurationSupport.ConfigurationProvider,
                    "Web Application", "Alarm Settings", "HighPriorityLowerBoundThreshold", 192);
            AlarmStatusEntryDisplay countHigh = new AlarmStatusEntryDisplay
            {
                Key = "high",
                Visible = showsHigh,
                Count = showsHigh ? relevantDefinitions.Where(ad => ad.Priority >= priority_LowerBound_High).Count() : 0
            };
            retVal.Add(countHigh);


            var showsMedium = annunciatorFilter.PriorityFilter.Contains("med");
            var priority_LowerBound_Medium =
                ConfigurationSupport.GetConfigurationValue(
                    ConfigurationSupport.ConfigurationProvider,
                    "Web Application", "Alarm Settings", "MediumPriorityLowerBoundThreshold", 128);
            AlarmStatusEntryDisplay countMedium = new AlarmStatusEntryDisplay
            {
                Key = "med",
                Visible = showsMedium,
                Count = showsMedium ? relevantDefinitions.Where(ad => ad.Priority >= priority_LowerBound_Medium).Count() - countHigh.Count : 0
            };
            retVal.Add(countMedium);


            var showsLow = annunciatorFilter.PriorityFilter.Contains("low");
            var priority_LowerBound_Low =
                ConfigurationSupport.GetConfigurationValue(
                    ConfigurationSupport.ConfigurationProvider,
                    "Web Application", "Alarm Settings", "LowPriorityLowerBoundThreshold", 64);
            AlarmStatusEntryDisplay countLow = new AlarmStatusEntryDisplay
            {
                Key = "low",
                Visible = showsLow,
                Count = showsLow ? relevantDefinitions.Where(ad => ad.Priority >= priority_LowerBound_Low).Count() - countHigh.Count - countMedium.Count : 0
            };
            retVal.Add(countLow);

            // Clutter is everything below the low bound and is not reduced by the other bands, so
            // it is the same whether or not they are visible.
            var isShowingClutter = annunciatorFilter.PriorityFilter.Contains("clutter");
            AlarmStatusEntryDisplay countClutter = new AlarmStatusEntryDisplay
            {
                Key = "clutter",
                Visible = isShowingClutter,
                Count = isShowingClutter ? relevantDefinitions.Where(ad => ad.Priority < priority_LowerBound_Low).Count() : 0
            };
            retVal.Add(countClutter);

            return retVal;
        }

        /// <summary>
        /// Replaces PriorityFilter with the dash-separated AlarmAnnunciatorVisiblePriorities
        /// setting, so the default "low-med-high" gives ["low", "med", "high"] and clutter stays
        /// hidden unless configured. The visibility checks later compare entries exactly, so "High"
        /// would not show the high bucket.
        /// </summary>
        private void ApplyPrioritySetting(Generic.Alarms.Types.AlarmDefinitions.AlarmDefinitionFilter annunciatorFilter)
        {
            //settings
            var alarmPrioritiesVisible = ConfigurationSupport
                        .GetConfigurationValue(
                        ConfigurationSupport.ConfigurationProvider,
                        "Web Application", "Alarm Settings", "AlarmAnnunciatorVisiblePriorities", "low-med-high");

            annunciatorFilter.PriorityFilter = alarmPrioritiesVisible
                        .Split(COUNT_ASSIGNEMENT_SEPARATOR)
                        .ToList();
        }
        //modifies the filter to be an accurate count of what would grant individual alarms visible to the requesting user
        // based on the additional (hardcoded/configurable) criteria that the filter (results, i.e. AlarmDefinitions) must meet
        private void ApplyCountAssignment(Generic.Alarms.Types.AlarmDefinitions.AlarmDefinitionFilter annunciatorFilter)
        {
            //settings
            var alarmAnnunciatorCountAssignmentMode = ConfigurationSupport
                        .GetConfigurationValue(
                        ConfigurationSupport.ConfigurationProvider,
                        "Web Application", "Alarm Settings", "AlarmAnnunciatorCountAssignmentMode", 
                        //e.g. "ActiveOnly-And-Unack" <SubmittingMode: (None|Unack|ActiveOnly|Acked)> - <LogicOperator: (And|Or)> - <SubmittedMode_Colour: (None|Unack|ActiveOnly|Acked)>
                        string.Empty);

            //settings have NOT been defined yet in Config table, defaults to "what counts for unacknowledged but possibly inactive (i.e. historic)" - 2018-01-24
            annunciatorFilter.ActiveStatus = ActiveStatusFilter.None; //i.e. includes WILL get results if previously active, we aren't filtering against currently active state here
            annunciatorFilter.AcknowledgementStatus = AcknowledgementStatusFilter.NotAcknowledged; //i.e. counts as long as it has NEVER been annunciated/acked
            // These defaults hold unless the mode string splits into exactly three parts; an empty
            // value or one with two or four parts keeps None, NotAcknowledged and AND.
            annunciatorFilter.StatusCompareAnd = true; 

            if (!string.IsNullOrEmpty(alarmAnnunciatorCountAssignmentMode))
            {
                //this is the mode we expect to be getting from Config table, in which NOT every combination is available in the UI
                var modeValues = alarmAnnunciatorCountAssignmentMode.Split(COUNT_ASSIGNEMENT_SEPARATOR);
                if (modeValues.Length == 3)
                {
                    ActiveStatusFilter activeStatusMode;
                    // Each part is applied on its own: a part that does not parse
                    // case-insensitively as its enum leaves that default, while the other parts
                    // still apply.
                    if (Enum.TryParse<ActiveStatusFilter>(modeValues[COUNT_ASSIGNEMENT_IDX_ACTIVE], ignoreCase: true, result: out activeStatusMode))
                        annunciatorFilter.ActiveStatus = activeStatusMode;

                    AcknowledgementStatusFilter ackStatusMode;
                    if (Enum.TryParse<AcknowledgementStatusFilter>(modeValues[COUNT_ASSIGNEMENT_IDX_ACK], ignoreCase: true, result: out ackStatusMode))
                        annunciatorFilter.AcknowledgementStatus = ackStatusMode;
                    var logic = modeValues[COUNT_ASSIGNEMENT_IDX_AND];
                    // Any operator other than "and" in any casing gives OR (false) instead of
                    // keeping the AND default.
                    annunciatorFilter.StatusCompareAnd = logic.Equals("and", StringComparison.InvariantCultureIgnoreCase);
                }
            }
        }

    }
}
