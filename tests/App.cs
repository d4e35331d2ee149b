/*
 * Builds a new app object for each test and exposes it to the tests through App.Start. The old
 * object is destroyed, the save folder is wiped unless keepSave is set, and notification settings
 * are loaded from a base JSON and then overridden. The app manager is added only after these
 * settings are in place. Tests run one at a time because the engine's state is shared.
 */
using System.IO;
using UnityEngine;
using Xunit;
using Brinonor.OilHunt2.Notifications;

// The engine stand-in's state is static.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Brinonor.OilHunt2.Tests
{
	/// <summary>
	/// Starts the app as the example does, on a new object that replaces the last test's.
	/// </summary>
	static class App
	{
		static GameObject current;

		public static AppManager Start(bool keepSave = false, bool step = true, string notificationValues = "{}")
		{
			if(current != null) Object.Destroy(current);
			// Deleting the whole persistent folder gives each test a fresh save; keepSave: true
			// leaves it so a start can read the last one back.
			if(!keepSave && Directory.Exists(Application.persistentDataPath)) Directory.Delete(Application.persistentDataPath, true);

			current = new GameObject("App");
			NotificationSystem notifications = current.AddComponent<NotificationSystem>();
			JsonUtility.FromJsonOverwrite(@"{""title"": ""Notification_Title"", ""messageGeneric"": ""Notification_Generic"", ""messages"": [""Notification_Unlock"", ""Notification_Quest""]}", notifications);
			// The second overwrite only replaces the fields its JSON names; the default "{}"
			// leaves the base values.
			JsonUtility.FromJsonOverwrite(notificationValues, notifications);
			AppManager app = current.AddComponent<AppManager>();

			// One frame at 60 per second runs the components' start-up; step: false lets a test
			// change state before that.
			if(step) Engine.Step(1f / 60);
			return app;
		}
	}

	public class StartTests
	{
		[Fact]
		public void AppStartsItsParts()
		{
			AppManager app = App.Start();

			Assert.Same(app, AppManager.Instance);
			Assert.True(app.Ads.IsReady);
			Assert.Equal(OverworldSettings.Instance.quests[0].id, app.Quests.NextQuest.id);
		}
	}
}
