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
			// Screen pixels past each side before a level block counts as hidden
			public float sidePadding;
			// World units that the left cutoff lies further out
			public float sideLimits;
		}

		[System.Serializable]
		public class OilCaveSettings
		{
			// Oil per square world unit of cave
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
