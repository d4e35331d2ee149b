using UnityEngine;
using UniRx;
using Brinonor.OilHunt2.Ads;
using Brinonor.OilHunt2.Notifications;

namespace Brinonor.OilHunt2
{
	/// <summary>
	/// The app's start: creates the parts and sets them up. It sits on one object with the
	/// NotificationSystem.
	/// </summary>
	public class AppManager : MonoBehaviour
	{
		public static AppManager Instance { get; protected set; }

		public float AppStartTime { get; protected set; }

		public PlayerData PlayerData { get; protected set; }

		public SaveManager SaveManager { get; protected set; }

		public Store Store { get; protected set; }

		public QuestManager Quests { get; protected set; }

		public AdManager Ads { get; protected set; }

		void Awake()
		{
			Instance = this;
			AppStartTime = Time.time;

			SaveManager = new SaveManager();
			PlayerData = new PlayerData();
			Store = new Store();
			Quests = new QuestManager();
			Ads = new AdManager();
		}

		void Start()
		{
			Quests.Setup(this);
			// Reads the next quest, so it comes after the quests.
			GetComponent<NotificationSystem>().Setup(this);

			Ads.Initialize()
				.TakeUntilDestroy(this)
					.Subscribe(_ => Ads.Setup(this));
		}

		void OnApplicationPause(bool paused)
		{
			// Going to the background: the reminder is scheduled with the player's progress.
			if(paused)
			{
				GetComponent<NotificationSystem>().NotificationUpdate();
			}
		}

		public void DataSave()
		{
			SaveManager.Save();
		}
	}
}
