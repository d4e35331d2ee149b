using UnityEngine;

namespace Brinonor.OilHunt2
{
	public class OverworldSettings : ScriptableObject
	{
		static OverworldSettings instance;

		public static OverworldSettings Instance
		{
			get
			{
				if(instance == null)
				{
					instance = Resources.Load<OverworldSettings>("OverworldSettings");
				}
				return instance;
			}
		}

		public QuestData[] quests;

		// In order: each world spans levelCount levels after the previous one, from level 0
		public WorldData[] worlds;

		[System.Serializable]
		public class QuestData
		{
			public string id;
			public int completeCount;
		}

		[System.Serializable]
		public class WorldData
		{
			public string id;
			public int levelCount;
		}

		/// <summary>
		/// The world whose span holds the level; past the last world, worlds[defaultWorld].
		/// </summary>
		public WorldData GetWorldForLevel(int level, int defaultWorld)
		{
			int worldEnd = 0;
			foreach(var world in worlds)
			{
				worldEnd += world.levelCount;
				if(level < worldEnd)
				{
					return world;
				}
			}

			return worlds[defaultWorld];
		}
	}
}
