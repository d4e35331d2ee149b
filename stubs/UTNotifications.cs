// Stand-in for the UTNotifications plug-in, the device's notification centre: it keeps what is
// scheduled and the badge where a test can read them, and delivers only when a test asks it to.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UTNotifications
{
	public class ReceivedNotification
	{
	}

	public class ScheduledNotification
	{
		public DateTime triggerDateTime;
		public int intervalSeconds;
		public string title;
		public string text;
	}

	public class Manager
	{
		public static Manager Instance { get; } = new Manager();

		public event Action<IList<ReceivedNotification>> OnNotificationsReceived;

		public readonly Dictionary<int, ScheduledNotification> Scheduled = new Dictionary<int, ScheduledNotification>();

		public int Badge { get; private set; }

		bool notificationsEnabled = true;

		public bool Initialize(bool willHandleReceivedNotifications, int startId, bool incrementalId)
		{
			return true;
		}

		public void SetBadge(int value)
		{
			Badge = value;
		}

		public void SetNotificationsEnabled(bool enabled)
		{
			notificationsEnabled = enabled;
		}

		public bool NotificationsEnabled()
		{
			return notificationsEnabled;
		}

		public void SetPushNotificationsEnabled(bool enabled)
		{
		}

		public void CancelAllNotifications()
		{
			Scheduled.Clear();
		}

		public void CancelNotification(int id)
		{
			Scheduled.Remove(id);
		}

		public void ScheduleNotificationRepeating(DateTime triggerDateTime, int intervalSeconds, string title, string text, int id)
		{
			Scheduled[id] = new ScheduledNotification { triggerDateTime = triggerDateTime, intervalSeconds = intervalSeconds, title = title, text = text };
		}

		/// <summary>
		/// The device shows what is scheduled and hands it to the app.
		/// </summary>
		public void Deliver()
		{
			OnNotificationsReceived?.Invoke(Scheduled.Select(n => new ReceivedNotification()).ToList());
		}
	}
}
