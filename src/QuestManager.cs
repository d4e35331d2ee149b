/*
 * Tracks quest progress from the player's count of won levels. Setup builds a table from the
 * OverworldSettings quests, where each quest needs completeCount more levels after the ones before
 * it, then re-checks on every change of levelsWon. CheckQuests marks completed quests, counts
 * progress inside each quest and picks the next one. It reports a quest achieved when the player's
 * level equals the requirement of the next quest from the previous check. Lookups by an unknown id
 * return false, -1 or null.
 */
using UnityEngine;
using System.Collections.Generic;
using UniRx;

namespace Brinonor.OilHunt2
{
	public class QuestManager {

		public class QuestInfo
		{
			public bool isCompleted;
			public int questNumber;

			public int levelRequirement;	// Actual level to complete this quest / get this unlock
			public int levelCount;			// Number of required levels to get to the unlock
			public int playerCount;			// Number of completed levels, max is levelCount
			public string worldId;

			public OverworldSettings.QuestData data;

			public QuestInfo()
			{
			}

			/// <summary>
			/// Copies the fields so PrevQuestInfo keeps its values when later checks change the
			/// stored info in place.
			/// </summary>
			public QuestInfo(QuestInfo other)
			{
				this.questNumber = other.questNumber;
				this.isCompleted = other.isCompleted;
				this.levelRequirement = other.levelRequirement;
				this.levelCount = other.levelCount;
				this.playerCount = other.playerCount;
				this.worldId = other.worldId;
				this.data = other.data;
			}
		}

		#region State

		int lastPlayerLevel;
		int currentPlayerLevel;

		public OverworldSettings.QuestData NextQuest {
			get;
			protected set;
		}

		public int NextQuestRequirement {
			get;
			protected set;
		}

		public QuestInfo PrevQuestInfo {
			get;
			protected set;
		}

		public OverworldSettings.QuestData QuestAchieved {
			get;
			protected set;
		}

		public bool AllComplete {
			get;
			protected set;
		}

		public int MaxLevelRequirement {
			get;
			protected set;
		}

		readonly List<string> questIds = new List<string>();
		readonly Dictionary<string, QuestInfo> questInfo = new Dictionary<string, QuestInfo>();

		public List<string> QuestIds {
			get {
				return questIds;
			}
		}
		#endregion

		public void Setup(AppManager app)
		{
			// Set before the first check so lastPlayerLevel takes this value.
			currentPlayerLevel = app.PlayerData.levelsWon.Value;

			BuildQuestInfo();
			CheckQuests(currentPlayerLevel);

			app.PlayerData.levelsWon
				.TakeUntilDestroy(app.gameObject)
					.Subscribe(CheckQuests);
		}

		void BuildQuestInfo()
		{
			questInfo.Clear();
			questIds.Clear();

			OverworldSettings settings = OverworldSettings.Instance;

			int levelCount = 0;
			int qnum = 1;

			// Example: completeCount 3 then 4 gives requirements 3 and 7, and MaxLevelRequirement
			// 7. The world is looked up at each quest's first level index.
			foreach(var quest in settings.quests)
			{
				// WorldId
				OverworldSettings.WorldData wd = settings.GetWorldForLevel(levelCount, 0);

				levelCount += quest.completeCount;

				questInfo.Add(quest.id, new QuestInfo()
				{
					questNumber = qnum,
					isCompleted = false,
					levelRequirement = levelCount,
					levelCount = quest.completeCount,
					worldId = wd.id,
					data = quest
				});

				questIds.Add(quest.id);

				qnum++;
			}

			MaxLevelRequirement = levelCount;
		}

		void CheckQuests(int playerLevel)
		{
			if(lastPlayerLevel != playerLevel && NextQuest != null)
			{
				// Snapshot of the next quest as the previous check left it, taken before this
				// check changes it.
				PrevQuestInfo = new QuestInfo(questInfo[NextQuest.id]);
			}

			lastPlayerLevel = currentPlayerLevel;
			currentPlayerLevel = playerLevel;

			// Example: requirement 7 and a player reaching 7 make that quest QuestAchieved; any
			// other level clears it.
			if(NextQuestRequirement == playerLevel && NextQuest != null)
			{
				QuestAchieved = NextQuest;
				Debug.LogFormat("Quest achieved: {0}", QuestAchieved.id);
			}
			else
			{
				QuestAchieved = null;
			}

			bool next = true;
			bool all = true;
			NextQuest = null;

			foreach(string id in questIds)
			{
				QuestInfo info = questInfo[id];
				info.isCompleted = playerLevel >= info.levelRequirement;
				
				// Levels won inside this quest's span. Example: requirement 10, count 4, player 8
				// gives 2. The clamp keeps it within 0 and count.
				info.playerCount = playerLevel - (info.levelRequirement - info.levelCount);
				info.playerCount = Mathf.Clamp(info.playerCount, 0, info.levelCount);

				// NextQuest is the first incomplete quest that follows a completed one or is the
				// first quest; it is null once all quests are complete.
				if(!info.isCompleted && next)
				{
					NextQuest = info.data;
					NextQuestRequirement = info.levelRequirement;
				}

				questInfo[id] = info;

				// The next incomplete quest can be chosen only right after a completed one.
				next = info.isCompleted;
				all = all && info.isCompleted;
			}

			AllComplete = all;
		}

		public bool IsQuestWon(string id)
		{
			if(!questInfo.ContainsKey(id)){
				return false;
			}

			return questInfo[id].isCompleted;
		}

		public int GetQuestLevel(string id)
		{
			if(!questInfo.ContainsKey(id)){
				return -1;
			}

			return questInfo[id].levelRequirement;
		}

		public QuestInfo GetQuestInfo(string id)
		{
			if(!questInfo.ContainsKey(id)){
				return null;
			}

			return questInfo[id];
		}
	}
}
