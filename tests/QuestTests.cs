/*
 * Moves the player's won-level count and checks the quest progress and the reminder that the app
 * schedules when it is paused. Quests are derrick, pipeline and refinery, won at 3, 7 and 12
 * levels. The reminder's time, interval and text depend on that progress and on the notification
 * settings passed to App.Start.
 */
using System;
using Xunit;
using Manager = UTNotifications.Manager;

namespace Brinonor.OilHunt2.Tests
{
	public class QuestTests
	{
		[Fact]
		public void LevelsWonMoveTheQuests()
		{
			AppManager app = App.Start();
			QuestManager quests = app.Quests;

			app.PlayerData.levelsWon.Value = 3;

			// Three won levels complete derrick; pipeline comes next and needs 7.
			Assert.Equal("derrick", quests.QuestAchieved.id);
			Assert.Equal(0, quests.PrevQuestInfo.playerCount);
			Assert.Equal("pipeline", quests.NextQuest.id);
			Assert.Equal(7, quests.NextQuestRequirement);
			Assert.True(quests.IsQuestWon("derrick"));
			Assert.False(quests.IsQuestWon("pipeline"));
			Assert.Equal(12, quests.GetQuestLevel("refinery"));
			Assert.Equal("desert", quests.GetQuestInfo("pipeline").worldId);
			Assert.Equal("tundra", quests.GetQuestInfo("refinery").worldId);

			// One level past derrick clears the achieved quest and counts 1 toward pipeline.
			app.PlayerData.levelsWon.Value = 4;
			Assert.Null(quests.QuestAchieved);
			Assert.Equal("pipeline", quests.PrevQuestInfo.data.id);
			Assert.Equal(1, quests.GetQuestInfo("pipeline").playerCount);
		}

		[Fact]
		public void LastQuestWonLeavesNoNextQuestAndCountsStayWithinTheirQuest()
		{
			AppManager app = App.Start();
			QuestManager quests = app.Quests;

			app.PlayerData.levelsWon.Value = 7;
			app.PlayerData.levelsWon.Value = 12;
			Assert.Equal("refinery", quests.QuestAchieved.id);
			Assert.True(quests.AllComplete);
			Assert.Null(quests.NextQuest);

			app.PlayerData.levelsWon.Value = 20;
			Assert.Null(quests.QuestAchieved);
			// At 20 won the pipeline count stops at 4, the span from 3 to 7.
			Assert.Equal(4, quests.GetQuestInfo("pipeline").playerCount);

			Assert.False(quests.IsQuestWon("unknown"));
			Assert.Equal(-1, quests.GetQuestLevel("unknown"));
			Assert.Null(quests.GetQuestInfo("unknown"));
			// Level 100 lies past every quest and still maps to the last world.
			Assert.Equal("tundra", OverworldSettings.Instance.GetWorldForLevel(100, 1).id);
		}

		[Fact]
		public void PauseSchedulesTheReminder()
		{
			AppManager app = App.Start();
			DateTime due = DateTime.Now.AddHours(24);
			app.PlayerData.levelsWon.Value = 4;

			UnityEngine.Engine.Pause(true);

			// The entry is read by its key, 2, and the check expects it to be the only one
			// scheduled.
			var reminder = Manager.Instance.Scheduled[2];
			Assert.Single(Manager.Instance.Scheduled);
			Assert.InRange(reminder.triggerDateTime, due.AddSeconds(-5), due.AddSeconds(5));
			Assert.Equal(24 * 3600, reminder.intervalSeconds);
			Assert.Equal("The oil is waiting", reminder.title);
			// With 4 of 7 won, 3 levels remain, or 1 of the 4 in quest 2 are done; either message
			// may be chosen.
			Assert.Contains(reminder.text, new[] {
				"Only 3 levels to go to unlock the Pipeline in the Desert. Come back and drill!",
				"Quest 2: 1 of 4 levels done.",
			});

			// A player past the notify level has the reminder from the start.
			app = App.Start(step: false);
			// Set before the first step, so start-up already sees a player with 4 won.
			app.PlayerData.levelsWon.Value = 4;
			UnityEngine.Engine.Step(1f / 60);
			Assert.Single(Manager.Instance.Scheduled);
		}

		[Fact]
		public void ReminderFollowsLevelSettingAndQuests()
		{
			AppManager app = App.Start(notificationValues: @"{""notifyFromLevel"": 5}");
			app.PlayerData.levelsWon.Value = 4;
			UnityEngine.Engine.Pause(true);
			// notifyFromLevel 5 is above the 4 won, so the pause schedules nothing.
			Assert.Empty(Manager.Instance.Scheduled);

			app = App.Start(notificationValues: @"{""test"": true}");
			UnityEngine.Engine.Pause(true);
			// Test mode shortens the interval to 120 seconds.
			Assert.Equal(120, Manager.Instance.Scheduled[2].intervalSeconds);

			Manager.Instance.Deliver();
			Assert.Equal(1, Manager.Instance.Badge);
			app.PlayerData.notifications.Value = false;
			// Turning notifications off clears the schedule and the badge; turning them back on
			// schedules again.
			Assert.Empty(Manager.Instance.Scheduled);
			Assert.Equal(0, Manager.Instance.Badge);
			app.PlayerData.notifications.Value = true;
			Assert.Single(Manager.Instance.Scheduled);

			app.PlayerData.levelsWon.Value = 12;
			// With every quest won, a pause schedules no reminder.
			UnityEngine.Engine.Pause(true);
			Assert.Empty(Manager.Instance.Scheduled);
		}
	}
}
