/*
 * Keeps one repeating local reminder through UTNotifications, always under id 2, so each update
 * replaces the previous reminder. Setup subscribes to the player's notification setting. Turning
 * it off cancels the reminder and detaches the handler. Turning it on runs NotificationUpdate,
 * which fills a random message with the next quest's mission, world and level counts and schedules
 * it. The first firing is at scheduledTime and it then repeats every `hours` hours, or every two
 * minutes in test mode. InitializeSystem runs lazily, only outside the editor and only when
 * notifications are on; isInitialized tracks whether it has run since the last cancel.
 */
using UnityEngine;
using System.Collections;
using UniRx;
using UnityEngine.Events;
using UnityToolbag;

namespace Brinonor.OilHunt2.Notifications
{
	public class NotificationSystem : MonoBehaviour
	{
		[SerializeField]
		protected float hours = 24;
		
		/// <summary>
		/// Also bypasses the notifyFromLevel gate.
		/// </summary>
		[SerializeField]
		protected bool test;
		[SerializeField]
		[TextSource.TextSourceId]
		protected string title;

		[SerializeField]
		[TextSource.TextSourceId]
		protected string messageGeneric;

		[SerializeField]
		[TextSource.TextSourceId]
		[Reorderable]
		protected string[] messages;

		/// <summary>
		/// Minimum levelsWon before any reminder is scheduled.
		/// </summary>
		[SerializeField]
		protected int notifyFromLevel = 2;
		
		bool isInitialized = false;

		/// <summary>
		/// First firing time. NotificationUpdate moves it one interval ahead from now once it has
		/// passed.
		/// </summary>
		System.DateTime scheduledTime;

		const int notifId = 2; 

		/// <summary>
		/// Returns false in the editor, when app is null, or when the player turned notifications
		/// off, leaving isInitialized false. Otherwise it clears the badge, enables local and
		/// disables push notifications, attaches the receive handler and cancels everything
		/// scheduled before.
		/// </summary>
		bool InitializeSystem(AppManager appMgr)
		{
			if(Application.isEditor) return false;

			isInitialized = false;

			if(appMgr == null)
			{
				return false;
			}

			if(!appMgr.PlayerData.notifications.Value)
			{
				return false;
			}

			UTNotifications.Manager unm = UTNotifications.Manager.Instance;
			unm.Initialize(true, 0, false);
			
			unm.SetBadge(0);
			unm.SetNotificationsEnabled(true);
			unm.SetPushNotificationsEnabled(false);

			unm.OnNotificationsReceived += HandleNotificationRecieved;
			
			unm.CancelAllNotifications();

			Debug.LogFormat("Is notification enabled: {0}", unm.NotificationsEnabled());

			isInitialized = true;
			return true;
		}

		/// <summary>
		/// Any received notification sets the badge to 1.
		/// </summary>
		void HandleNotificationRecieved(System.Collections.Generic.IList<UTNotifications.ReceivedNotification> receivedNotifications)
		{
			UTNotifications.Manager.Instance.SetBadge(1);
		}

		public void Setup(AppManager app)
		{
			// Notifcation on/off
			app.PlayerData.notifications
				.TakeUntilDestroy(app)
					.Subscribe(HandleNotificationChange);
			
			// Repeating notifications on the timer for effectively "match 3 hearts" style
			scheduledTime = System.DateTime.Now + GetInterval();

			// The subscription above may have initialized and scheduled the reminder already.
			if(!isInitialized && !InitializeSystem(app))
			{
				// Outside the editor this clears a pending reminder and the badge when
				// initialization fails.
				CancelNotifications();
			}
		}

		void HandleNotificationChange(bool doNotifications)
		{
			UTNotifications.Manager unm = UTNotifications.Manager.Instance;

			if(unm != null)
			{
				unm.SetNotificationsEnabled(doNotifications);
			}

			NotificationUpdate(doNotifications);
		}

		/// <summary>
		/// Cancels only the reminder with notifId, not every scheduled notification.
		/// </summary>
		void CancelNotifications()
		{
			if(Application.isEditor) return;
			Debug.Log("Notifications disabled and cancelled");

			UTNotifications.Manager unm = UTNotifications.Manager.Instance;

			if(unm != null)
			{
				unm.OnNotificationsReceived -= HandleNotificationRecieved;
				// Turned on again, the system is initialized again and the handler added back.
				isInitialized = false;
				unm.CancelNotification(notifId);
				unm.SetBadge(0);
				unm.SetNotificationsEnabled(false);
			}
		}

		public void NotificationUpdate(bool doNotify = true)
		{
			UTNotifications.Manager unm = UTNotifications.Manager.Instance;

			if(unm == null)
			{
				Debug.LogError("UTNotifications not found");
				return;
			}

			if(!doNotify)
			{
				// Cancel notifications if disabled
				CancelNotifications();
				return;
			}

			// Setup notifications
			Debug.Log("Setting up notifications");
			
			System.TimeSpan interval = GetInterval();
			// Example: with a 24-hour interval and scheduledTime yesterday, it becomes now plus 24
			// hours. A future time is kept, so repeated updates do not keep pushing the reminder
			// back.
			if(System.DateTime.Now >= scheduledTime)
			{
				scheduledTime = System.DateTime.Now + interval;
			}

			// Default messages if no app manager
			string notificationTitle = TextSource.TextSource.Instance.GetText(title, title); 
			string notificationMessage = TextSource.TextSource.Instance.GetText(messageGeneric, messageGeneric); 

			AppManager app = AppManager.Instance;
			if(app != null)
			{
				// No next quest means every quest is complete, so reminders stop.
				if(app.Quests.NextQuest == null)
				{
					CancelNotifications();
					return;
				}

				if(!test && app.PlayerData.levelsWon.Value < notifyFromLevel)
				{
					// Don't notify until player reaches that level
					return;
				}

				// Initialization happens here on demand, so a player who has just passed the level
				// gate gets the system started.
				if(!isInitialized && !InitializeSystem(app)) return;

				int i = Random.Range(0, messages.Length);
				notificationMessage = messages[i];

				notificationMessage = TextSource.TextSource.Instance.GetText(notificationMessage, string.Empty); 

				QuestManager.QuestInfo questInfo = app.Quests.GetQuestInfo(app.Quests.NextQuest.id);

				string missionId = string.Format("Mission_{0}", questInfo.data.id);
				string locationId = string.Format("Location_{0}", questInfo.worldId);

				string mission = TextSource.TextSource.Instance.GetText(missionId, questInfo.data.id);
				string location = TextSource.TextSource.Instance.GetText(locationId, questInfo.worldId);

				// Example: levelCount 5 and playerCount 2 fill {levels} with 5 and {levels_count}
				// with 3. "{levels}" includes its closing brace, so it does not match inside
				// "{levels_count}".
				notificationMessage = notificationMessage
										.Replace("{unlock}", mission)
											.Replace("{world}", location)
												.Replace("{current}", questInfo.playerCount.ToString())
													.Replace("{levels}", questInfo.levelCount.ToString())
														.Replace("{levels_count}", (questInfo.levelCount - questInfo.playerCount).ToString())
															.Replace("{quest_number}", questInfo.questNumber.ToString());

				notificationMessage = TextSource.TextSource.ParseLocalize(notificationMessage);
			}

			Debug.LogFormat("====== Notification Update {0}, enabled: {1} ======", Time.time, unm.NotificationsEnabled());

			// Cancelling the same id first keeps only one repeating reminder scheduled.
			if(unm.NotificationsEnabled())
			{
				unm.CancelNotification(notifId);

				// Casting drops fractional seconds; 24 hours gives 86400.
				int intervalSeconds = (int)interval.TotalSeconds;
				unm.ScheduleNotificationRepeating(scheduledTime, intervalSeconds, notificationTitle, notificationMessage, notifId);

				Debug.LogFormat("Updating notification - message: {0}, time: {1}, interval: {2}", notificationMessage, scheduledTime, intervalSeconds);
			}
		}

		System.TimeSpan GetInterval()
		{
			if(test)
			{
				return System.TimeSpan.FromMinutes(2);
			}

			return System.TimeSpan.FromHours(hours);
		}
	}
}
