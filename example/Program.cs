using UnityEngine;
using Brinonor.OilHunt2.Notifications;

namespace Brinonor.OilHunt2.Example
{
	/// <summary>
	/// The host's part: what Unity does when the game starts, runs a few seconds and goes to the
	/// background. All it prints is the game's own Debug output.
	/// </summary>
	public static class Program
	{
		public static void Main()
		{
			// The app object of the first scene, with the notification system's scene values
			GameObject app = new GameObject("App");
			JsonUtility.FromJsonOverwrite(@"{
				""hours"": 24,
				""title"": ""Notification_Title"",
				""messageGeneric"": ""Notification_Generic"",
				""messages"": [""Notification_Unlock"", ""Notification_Quest""],
				""notifyFromLevel"": 2
			}", app.AddComponent<NotificationSystem>());
			app.AddComponent<AppManager>();

			for(int frame = 0; frame < 180; frame++)
			{
				Engine.Step(1f / 60);
			}

			Engine.Pause(true);
		}
	}
}
