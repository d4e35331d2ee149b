/*
 * Holds the oil in one cave and its fill level, a 0 to 1 fraction of the cave's height. An
 * OilCaveDisplay draws it and supplies the collider and bounds. ExtractOil tests a world point
 * against the collider with a margin. When the point is below the oil surface, it removes oil in
 * proportion and lowers the level to that point. Editor context-menu commands derive the full-cave
 * amount from the polygon's area and set amount from it.
 */
using UnityEngine;
using DG.Tweening;
using UniRx;

namespace Brinonor.OilHunt2
{
	public class OilCaveData : MonoBehaviour
	{
		[SerializeField]
		protected bool isUsed;

		[SerializeField]
		protected OilCaveDisplay view;

		public CatchSettings catchData;

		[SerializeField]
		[Tooltip("Calculated amount of oil if entire cave is filled")]
		protected float caveAreaAmount;		// Raw possible amount (if totally filled up)

		[SerializeField]
		protected float amount = 50;

		[SerializeField]
		[Range(0, 1)]
		protected float oilLevel = 0.5f;

		public float Amount
		{
			get
			{
				return amount;
			}
		}

		public float OilLevel
		{
			get
			{
				return oilLevel;
			}
		}

		public bool IsUsed
		{
			get
			{
				return isUsed;
			}
			protected set
			{
				isUsed = value;
			}
		}

		public OilCaveDisplay View
		{
			get
			{
				return view;
			}
		}

		public float CaveAreaAmount
		{
			get
			{
				return caveAreaAmount;
			}
		}

		/// <summary>
		/// Start records the amount and level here, before any extraction changes them.
		/// </summary>
		public float OriginalOilAmount {
			get;
			protected set;
		}
		public float OriginalOilLevel {
			get;
			protected set;
		}

		/// <summary>
		/// Also called by CalculateCaveAreaAmount when view is missing.
		/// </summary>
		protected void Reset()
		{
			view = GetComponentInChildren<OilCaveDisplay>();
		}

		void Start()
		{
			view.OilLevel = oilLevel;

			OriginalOilAmount = amount;
			OriginalOilLevel = oilLevel;
		}

		[ContextMenu("Set Amount By Cave Area")]
		void SetAmountByCaveArea()
		{
			// Example: caveAreaAmount 120 and oilLevel 0.5 give 60, rounded to a whole number.
			amount = Mathf.RoundToInt(caveAreaAmount * oilLevel);
		}

		[ContextMenu("Calculate Cave Area Amount")]
		public void CalculateCaveAreaAmount()
		{
			if(view == null)
			{
				Reset();
			}

			PolyMesh poly = view.GetComponent<PolyMesh>();

			// Calculate 100% filled amount (no maths, pure area)
			float area = Triangulate.Area(poly.GetEdgePoints());

			GameSettings settings = Resources.Load<GameSettings>("GameSettings");

			// Abs makes the amount the same whichever sign the area comes back with.
			caveAreaAmount = Mathf.Abs(settings.caves.amountDensity * area);		// Absolute amount if cave were filled to 100%
		}


		/// <summary>
		/// The display changes only when updateView is true; otherwise view.OilLevel keeps its old
		/// value.
		/// </summary>
		public void SetOilAmountLevel(float oilAmount, float level, bool updateView = false)
		{
			amount = oilAmount;
			oilLevel = level;
			
			if(updateView)
			{
				view.OilLevel = oilLevel;
			}
		}

		// Does this point fall into this cave?
		public bool PositionInCave(Vector3 position, Vector3 fudgeFactor)
		{
			// Z Depth doesn't matter for 2d. Solid collider.
			
			if(view == null || view.Collider == null)
			{
				return false;
			}

			bool inside = view.Collider.OverlapPoint(position);


			if (inside)
			{
				return true;
			}
			else
			{
				Vector2[] points = new Vector2[4]
				{
					new Vector2(position.x - fudgeFactor.x, position.y - fudgeFactor.y),
					new Vector2(position.x - fudgeFactor.x, position.y + fudgeFactor.y),
					new Vector2(position.x + fudgeFactor.x, position.y + fudgeFactor.y),
					new Vector2(position.x + fudgeFactor.x, position.y - fudgeFactor.y),
				};

				foreach(var p in points)
				{
					if (view.Collider.OverlapPoint(p))
					{
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Marks the cave used once a collider exists, even if no oil is taken. levelRatio returns
		/// the point's height fraction, and bonus is always false here. Example: bounds y 0..10,
		/// point y 3, oilLevel 0.6, amount 50. The ratio is 0.3 and oilRatio 0.5, so 25 is taken,
		/// leaving level 0.3 and amount 25.
		/// </summary>
		public bool ExtractOil(Vector3 position, Vector3 fudgeVector, out float levelRatio, out bool bonus, out float oilAmount)
		{
			levelRatio = oilLevel;
			bonus = false;
			oilAmount = 0;

			if(view == null || view.Collider == null)
			{
				return false;
			}

			isUsed = true;

			// Get oil cave world Y bounds
			Bounds bounds = view.Bounds;

			float newRatio = Mathf.InverseLerp(bounds.min.y, bounds.max.y, position.y);

			levelRatio = newRatio;
			// Check point has made contact with the oil body and is below the oil level
			bool inside = PositionInCave(position, fudgeVector);
			if (!inside || newRatio > oilLevel)
			{
				return false;
			}

			float oilRatio = Mathf.InverseLerp(oilLevel, 0, newRatio);
			oilAmount = amount * oilRatio;

			oilLevel = newRatio;
			amount -= oilAmount;

			return true;
		}

		[System.Serializable]
		public class CatchSettings
		{
			[Range(0, .75f)]
			public float excludeMiddle;
			
			public Vector2 angles = new Vector2(76, 96);
			public Vector2 speeds = new Vector2(5, 5);
			public Vector2 startHoldTime = new Vector2(0.2f, 0.7f);

		}
	}
}
