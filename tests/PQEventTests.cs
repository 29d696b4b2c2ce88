/*
 * Checks that the PQ event, burst and quantity set providers, resolved from the object factory,
 * answer each query with null or an empty collection, as the assertions list; no
 * TestBackend.Answer call comes before these queries.
 */
using System;
using Framework.Dependencies;
using Generic.Alarms.Types.Bursts;
using Generic.Alarms.Types.PQEvents;
using Generic.Alarms.Types.QuantitySets;
using Xunit;

namespace Garnovex.Alarms.Types.Tests
{
    public class PQEventTests
    {
        [Fact]
        public void PQEventsBurstsAndQuantitySetsAnswerNullOrEmptyAsWritten()
        {
            var pqEvents = ObjectFactory.Resolve<IWebPQEventDataProvider>();

            Assert.Null(pqEvents.GetPQEventDisplays("pq-1"));
            Assert.Null(pqEvents.GetRepresentativePQEvent("incident-1"));
            Assert.Null(pqEvents.GetHighSpeedTransientInfo(DateTime.UtcNow, "Site.MainFeeder"));
            Assert.Empty(pqEvents.GetPQEventsByIncidentId("incident-1"));
            Assert.Empty(pqEvents.GetPQEvents(new[] { "pq-1" }));
            // The burst lookup accepts a null filter and still returns an empty result.
            Assert.Empty(ObjectFactory.Resolve<IWebBurstDataProvider>().GetBursts(null));
            Assert.Empty(ObjectFactory.Resolve<IWebQuantitySetProvider>().GetQuantitySets());
        }
    }
}
