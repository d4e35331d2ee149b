/*
 * Holds one level's authored content as an asset: the main block list, extra block layers, each
 * with its own pan ratio and auto-pan settings, and a win ratio between 0.01 and 1.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Brinonor.OilHunt2
{
	[CreateAssetMenu(fileName="Game Level", menuName="Oil Hunt/Create Game Level")]
	public class LevelData : ScriptableObject
	{
		public string LevelId;

		[UnityToolbag.Reorderable]
		public List<LevelBlock> MainBlocks;

		public List<BlockLayer> Layers;

		[Range(0.01f, 1f)]
		public float winRatio = .6f;

		[System.Serializable]
		public class BlockLayer
		{
			public string Name;

			public float RatioOverride;

			[UnityToolbag.Reorderable]
			public List<LevelBlock> Blocks;
			public bool Randomize;

			public bool LoopBlocks;
			public int BlockSize;

			[Header("Auto Pan")]
			public bool DoAutoPan;
			public float AutoPanSpeed;

			/// <summary>
			/// LoopBlocks wins over Randomize. Looping with BlockSize 5 over A, B gives A, B, A, B,
			/// A. Randomize draws BlockSize picks and may repeat blocks. Otherwise the result is a
			/// new copy of Blocks, so callers can change it without touching the asset.
			/// </summary>
			public List<LevelBlock> GetBlocks()
			{
				List<LevelBlock> blocks = new List<LevelBlock>(Blocks);

				if (LoopBlocks)
				{
					blocks.Clear();
					int blockIndex = 0;

					for (int i=0; i<BlockSize; i++)
					{
						blocks.Add(Blocks[blockIndex]);
						
						blockIndex++;
						if(blockIndex >= Blocks.Count)
						{
							blockIndex = 0;
						}
					}
				}
				else if (Randomize)
				{
					blocks.Clear();
					for(int i=0; i<BlockSize; i++)
					{
						int index = UnityEngine.Random.Range(0, Blocks.Count);
						blocks.Add(Blocks[index]);
					}
				}

				return blocks;
			}
		}
	}
}
