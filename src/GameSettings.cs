using UnityEngine;
using DG.Tweening;

namespace Brinonor.OilHunt2
{
	public class GameSettings : ScriptableObject
	{
		static GameSettings instance;

		public static GameSettings Instance
		{
			get
			{
				if(instance == null)
				{
					instance = Resources.Load<GameSettings>("GameSettings");
				}
				return instance;
			}
		}

		public GeometrySettings geometry;

		public OilCaveSettings caves;

		[System.Serializable]
		public class GeometrySettings
		{
			[Tooltip("Screen pixels past each side of the screen before a level block counts as hidden")]
			public float sidePadding;

			[Tooltip("World units that the left cutoff is pushed out further")]
			public float sideLimits;
		}

		[System.Serializable]
		public class OilCaveSettings
		{
			[Tooltip("Oil amount per world unit of cave area")]
			public float amountDensity;

			public int oilCaveContentsLayer;

			// World units, converted by the display to a fraction of the cave's height
			public float oilFilmHeight;
			public float oilEdgeSmooth;

			public AnimationCurve oilDrainCurve;

			[Header("Wave")]
			public float waveHeight;
			public float waveSpeed;
			public float waveSettle;
			public Ease waveEase;
		}
	}
}
