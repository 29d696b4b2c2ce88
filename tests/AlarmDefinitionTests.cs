/*
 * Tests the alarm definition provider. Definitions must be mapped with names translated through
 * the "tags" string table. A modified-since filter must be widened to an unbounded request, and a
 * lookup by id must pick the matching entry or give null.
 */
using System;
using System.Linq;
using Framework.Dependencies;
using Garnovex.Alarms.Types.AlarmDefinitions;
using Generic.Alarms.Types.AlarmDefinitions;
using Xunit;

namespace Garnovex.Alarms.Types.Tests
{
    public class AlarmDefinitionTests
    {
        private static IWebAlarmDefinitionDataProvider Provider => ObjectFactory.Resolve<IWebAlarmDefinitionDataProvider>();

        [Fact]
        public void DefinitionsAreMappedWithTranslatedNames()
        {
            TestBackend.Answer();
            // Registering "SAG_VOLTAGE" in the "tags" table lets the test see that the first
            // definition's key was replaced by its translation.
            TestBackend.Strings("tags", @"{""SAG_VOLTAGE"": ""Voltage Sag""}");

            var definitions = Provider.GetAlarmDefinitions(new AlarmDefinitionFilter { MaxRecords = 10 }).Cast<AlarmDefinitionDisplay>().ToList();

            // With MaxRecords 10, all four definitions of the default answer are kept, highest
            // priority first.
            Assert.Equal(new[] { 200, 150, 100, 30 }, definitions.Select(d => d.Priority));
            Assert.Equal("Voltage Sag", definitions[0].DisplayName);
            Assert.Equal(2, definitions[0].Unacknowledged);
        }

        [Fact]
        public void AModifiedSinceQueryIsUnbounded()
        {
            // The canned answer is tied to a request carrying MaxRecords -1. The filter below asks
            // for 10, so def-9 only comes back if the provider rewrote the limit.
            TestBackend.Answer(@"{""AlarmEventWebService/GetAlarmDefinitions"": [{""request"": {""MaxRecords"": -1}, ""responses"": [{""Id"": ""def-9""}]}]}");
            var filter = new AlarmDefinitionFilter { MaxRecords = 10, ModifiedSinceUtc = new DateTime(2026, 12, 1) };

            Assert.Equal("def-9", ((AlarmDefinitionDisplay)Provider.GetAlarmDefinitions(filter).Single()).Id);
            // The rewrite is made on the caller's filter object itself, not on a copy.
            Assert.Equal(-1, filter.MaxRecords);
        }

        [Fact]
        public void OneDefinitionByIdOrNullWhenAbsent()
        {
            // The backend answers def-1 and def-2, yet def-2 is expected. So the provider picks
            // the entry whose Id matches instead of taking the first one.
            TestBackend.Answer(@"{""AlarmEventWebService/GetAlarmDefinitions"": [{""request"": {""SpecificAlarmDefinitionIds"": [""def-2""]}, ""responses"": [{""Id"": ""def-1""}, {""Id"": ""def-2""}]}]}");

            Assert.Equal("def-2", ((AlarmDefinitionDisplay)Provider.GetAlarmDefinition("def-2")).Id);
            // No entry matches def-9, so null is expected rather than an exception.
            Assert.Null(Provider.GetAlarmDefinition("def-9"));
        }
    }
}
