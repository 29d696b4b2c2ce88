/*
 * Tests how the annunciator counts alarm definitions per priority band from the host settings.
 * Each test sets settings through Counts and then checks the resulting AlarmStatusDisplay and the
 * single backend request. Band thresholds, hidden bands, the audible band and the count mode
 * string all affect the result. A disabled annunciator must return a valid status without
 * contacting the backend.
 */
using System.Linq;
using Framework.Dependencies;
using Garnovex.Alarms.Types.AlarmStatus;
using Generic.Alarms.Types.AlarmStatus;
using Generic.Alarms.Types.Filters;
using Xunit;

namespace Garnovex.Alarms.Types.Tests
{
    public class AnnunciatorTests
    {
        /// <summary>
        /// The annunciator is made visible first, and the name/value pairs are applied after it, so
        /// a pair may turn it off again. An odd number of arguments makes the last read fall
        /// outside the array.
        /// </summary>
        private static AlarmStatusDisplay Counts(params string[] settings)
        {
            TestBackend.Settings["AlarmAnnunciatorIsVisible"] = "true";
            for (var i = 0; i < settings.Length; i += 2)
            {
                TestBackend.Settings[settings[i]] = settings[i + 1];
            }

            // The settings are written before the provider is resolved and asked for counts.
            return (AlarmStatusDisplay)ObjectFactory.Resolve<IWebAlarmStatusDataProvider>().GetAlarmCounts(TestBackend.User);
        }

        [Fact]
        public void BandsCountTheDefinitionsByPriorityAndTheAudibleFlagFollowsThem()
        {
            var backend = TestBackend.Answer();

            // The visible bands are named in any order, yet the counts below always come highest
            // band first.
            var status = Counts("AlarmAnnunciatorVisiblePriorities", "low-med-high-clutter", "AlarmAudibleOnPriority", "clutter");

            Assert.True(status.IsEnabled && status.IsValid && status.AudibleNotification);
            // With definitions at priorities 200, 150, 100 and 30, as the default answer gives in
            // the definition tests, the default thresholds put one definition in each band.
            Assert.Equal(new[] { "high:1", "med:1", "low:1", "clutter:1" }, status.AlarmCounts.Select(c => c.Key + ":" + c.Count));
            // Counting uses one unbounded request over the whole 0–255 range, with the second
            // range unused.
            Assert.Contains("\"MaxRecords\": -1, \"PriorityMax1\": 255, \"PriorityMin2\": -1", backend.Calls.Single());
        }

        [Fact]
        public void BandThresholdsAndHiddenBandsComeFromTheSettings()
        {
            TestBackend.Answer();

            // Raising the high threshold to 150 and the medium threshold to 100 puts 200 and 150
            // in high, 100 in med and nothing in low. Clutter is hidden here, so it counts 0.
            var status = Counts("HighPriorityLowerBoundThreshold", "150", "MediumPriorityLowerBoundThreshold", "100", "AlarmAudibleOnPriority", "clutter");

            Assert.Equal(new[] { "high:2:True", "med:1:True", "low:0:True", "clutter:0:False" }, status.AlarmCounts.Cast<AlarmStatusEntryDisplay>().Select(c => c.Key + ":" + c.Count + ":" + c.Visible));
            // The audible band is clutter, which is hidden, so there is no audible notification.
            Assert.False(status.AudibleNotification);
            // An empty audible setting sets AudibleNotificationDisabled.
            Assert.True(Counts("AlarmAudibleOnPriority", "").AudibleNotificationDisabled);
        }

        [Fact]
        public void ADisabledAnnunciatorIsValidWithoutCounts()
        {
            var backend = TestBackend.Answer();

            // When visibility is switched off, the status is still valid, has no counts and makes
            // no backend call.
            var status = Counts("AlarmAnnunciatorIsVisible", "false");

            Assert.True(status.IsValid);
            Assert.False(status.IsEnabled);
            Assert.Null(status.AlarmCounts);
            Assert.Empty(backend.Calls);
        }

        /// <summary>
        /// The mode string has the form active-operator-acknowledgement and is read without regard
        /// to case. An unrecognised or missing active part gives None, an unrecognised or missing
        /// acknowledgement part gives NotAcknowledged, and only "And" turns on StatusCompareAnd.
        /// </summary>
        [Theory]
        [InlineData("ActiveOnly-And-Unack", ActiveStatusFilter.ActiveOnly, AcknowledgementStatusFilter.NotAcknowledged, true)]
        [InlineData("none-or-acked", ActiveStatusFilter.None, AcknowledgementStatusFilter.Acknowledged, false)]
        [InlineData("Acked-Or-Bogus", ActiveStatusFilter.None, AcknowledgementStatusFilter.NotAcknowledged, false)]
        [InlineData("ActiveOnly-Or", ActiveStatusFilter.None, AcknowledgementStatusFilter.NotAcknowledged, true)]
        public void TheCountModeSettingSetsTheStatusFilter(string mode, ActiveStatusFilter active, AcknowledgementStatusFilter acknowledged, bool and)
        {
            var backend = TestBackend.Answer();

            var status = Counts("AlarmAnnunciatorCountAssignmentMode", mode);

            Assert.Equal(active, status.ActiveFilter);
            Assert.Equal(acknowledged, status.AcknowledgementFilter);
            Assert.Equal(and, status.StatusCompareAnd);
            // When StatusCompareAnd is false, the field is left out of the request, so the JSON
            // closes right after PriorityMax2.
            Assert.Contains(and ? "\"StatusCompareAnd\": true" : "\"PriorityMax2\": -1 }", backend.Calls.Single());
        }
    }
}
