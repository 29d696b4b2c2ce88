/*
 * Tests the acknowledgement data provider against the canned TestBackend. Acknowledging by alarm,
 * incident or alarm definition ids must return true and send the signed-in user and the comment in
 * every backend call. A missing user, a different user or blank ids must return false without any
 * backend call, and an id the backend has no answer for must also return false. A definition's
 * acknowledgement history must come back in backend order with UTC timestamps.
 */
using System.Linq;
using Framework.Dependencies;
using Framework.Web.Types.Authorization;
using Garnovex.Alarms.Types.Acknowlegements;
using Generic.Alarms.Types.Acknowledgements;
using Xunit;

namespace Garnovex.Alarms.Types.Tests
{
    public class AcknowledgementTests
    {
        /// <summary>
        /// The property calls ObjectFactory.Resolve on every access instead of keeping a provider
        /// in a field.
        /// </summary>
        private static IWebAcknowledgementDataProvider Provider => ObjectFactory.Resolve<IWebAcknowledgementDataProvider>();

        [Fact]
        public void AlarmsAreAcknowledgedByAlarmIncidentAndDefinitionIdsAsTheSignedInUser()
        {
            var backend = TestBackend.Answer();

            Assert.True(Provider.AcknowledgeAlarmsByAlarmId(new[] { "alarm-1", "alarm-2" }, TestBackend.User, "Checked"));
            Assert.True(Provider.AcknowledgeAlarmsByIncidentId(new[] { "incident-1" }, TestBackend.User, "Checked"));
            Assert.True(Provider.AcknowledgeAlarmsByAlarmDefinitionId(new[] { "def-2" }, TestBackend.User, "Checked"));
            // Assert.All applies to every recorded call, so each of the three acknowledgements
            // must carry the user id and comment in exactly this JSON text, including the spacing
            // after each colon.
            Assert.All(backend.Calls, c => Assert.Contains(@"""UserId"": ""DOMAIN\\operator"", ""Comment"": ""Checked""", c));
        }

        [Fact]
        public void NoUserAnotherUserOrNoIdsAcknowledgeNothing()
        {
            var backend = TestBackend.Answer();

            // A null user, a user with no name, a user whose name differs from the signed-in one,
            // and a whitespace-only id must each be refused.
            Assert.False(Provider.AcknowledgeAlarmsByAlarmId(new[] { "alarm-1" }, null, "Checked"));
            Assert.False(Provider.AcknowledgeAlarmsByIncidentId(new[] { "incident-1" }, new WebUser(), "Checked"));
            Assert.False(Provider.AcknowledgeAlarmsByAlarmDefinitionId(new[] { "def-2" }, new WebUser { FullyQualifiedName = "someone" }, "Checked"));
            Assert.False(Provider.AcknowledgeAlarmsByAlarmId(new[] { " " }, TestBackend.User, "Checked"));
            // This check comes before the incident-9 call, so only the four refusals above must
            // stay away from the backend. The last call uses the known user with an id the backend
            // has no answer for, and it still returns false.
            Assert.Empty(backend.Calls);
            Assert.False(Provider.AcknowledgeAlarmsByIncidentId(new[] { "incident-9" }, TestBackend.User, "Checked"));
        }

        [Fact]
        public void AcknowledgementHistoryOfADefinition()
        {
            TestBackend.Answer();

            // GetAcknowledgements returns entries of a more general type, so they are cast to
            // AcknowledgementDisplay to read Comment and TimestampUtc.
            var history = Provider.GetAcknowledgements(new AcknowledgementFilter { AlarmDefinitionId = "def-1" }).Cast<AcknowledgementDisplay>().ToList();

            Assert.Equal(new[] { "Checked feeder", "Cleared" }, history.Select(a => a.Comment));
            // The provider must mark the timestamp as UTC, not leave its kind as Local or
            // Unspecified.
            Assert.Equal(System.DateTimeKind.Utc, history[0].TimestampUtc.Kind);
        }
    }
}
