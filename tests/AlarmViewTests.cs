/*
 * Tests the alarm view provider and the alarm configuration provider. The ten built-in system
 * views must come in a fixed order. A saved view must be found until it is deleted, and saving
 * under a system view's id must not replace the system view. Alarm processing must report itself
 * complete.
 */
using System.Linq;
using Framework.Dependencies;
using Generic.Alarms.Types.AlarmViews;
using Generic.Alarms.Types.Configuration;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Garnovex.Alarms.Types.Tests
{
    public class AlarmViewTests
    {
        private static IWebAlarmViewProvider Provider => ObjectFactory.Resolve<IWebAlarmViewProvider>();

        [Fact]
        public void SystemViewsAreTheTenBuiltInViewsInScreenOrder()
        {
            // No TestBackend.Answer call is made before the system views are read.
            var views = Provider.GetSystemAlarmViews().ToList();

            Assert.Equal(new[]
            {
                "a81e3a6f-94c1-4073-a2fe-1846a89b0169", "c691264b-b327-45d2-8456-7f1808936f57",
                "49101144-a686-4e39-8365-c41f33275986", "c307a7c4-47c3-49bf-9049-ac9e5dd38938",
                "1ed82117-c700-46e6-823e-ef1ae948da80", "f57a8195-4230-4274-9a08-6d340baaca93",
                "23d8da96-6529-49e4-8581-14d859d366a4", "9643018d-709d-4d1c-9d96-72db0de22a6c",
                "440b5611-72f2-4f1b-a83a-90fa60aeff92", "4fc70aea-7509-4086-bc7e-6bb575a8ea71"
            }, views.Select(v => v.Id));
            Assert.All(views, v => Assert.True(v.IsSystem));
            // In this test, the full view list has the same ids in the same order as the system
            // views.
            Assert.Equal(views.Select(v => v.Id), Provider.GetAllAlarmViews().Select(v => v.Id));
        }

        [Fact]
        public void ASavedViewIsFoundAfterTheSystemViewsUntilDeleted()
        {
            TestBackend.Answer();
            // FilterState is a raw JObject, so the view's filter settings are stored without a
            // fixed schema.
            var view = new AlarmViewState { Id = "my-view", DisplayName = "Mine", FilterState = JObject.Parse(@"{""PriorityFilter"": [""high""]}") };

            Assert.True(Provider.SaveAlarmView(view));
            Assert.Equal("high", (string)Provider.GetAlarmView("my-view").FilterState["PriorityFilter"][0]);
            // The id is given in upper case, yet it finds the lower-case system view, so ids are
            // compared without regard to case.
            Assert.Equal("ACLS_SystemView_AllAlarms", Provider.GetAlarmView("C307A7C4-47C3-49BF-9049-AC9E5DD38938").LocKey);

            // Saving under a system view's id still returns true, but the view read back stays a
            // system view.
            Assert.True(Provider.SaveAlarmView(new AlarmViewState { Id = "c307a7c4-47c3-49bf-9049-ac9e5dd38938", DisplayName = "Mine" }));
            Assert.True(Provider.GetAlarmView("c307a7c4-47c3-49bf-9049-ac9e5dd38938").IsSystem);

            // Deleting succeeds, and the deleted view is no longer found, giving null.
            Assert.True(Provider.DeleteAlarmView("my-view"));
            Assert.Null(Provider.GetAlarmView("my-view"));
        }

        [Fact]
        public void AlarmProcessingIsComplete()
        {
            var provider = ObjectFactory.Resolve<IWebAlarmConfigurationProvider>();

            Assert.True(provider.IsAlarmProcessingComplete());
            Assert.NotNull(provider.GetAlarmProcessingStatus());
        }
    }
}
