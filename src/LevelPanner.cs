/*
 * Moves parallax layers of level blocks as the camera pans. Each panner registers itself in a
 * static list. PanAll moves the camera within Limits, recomputes the shared cutoffs, then shifts
 * every registered panner by its own ratio. AddBlock appends blocks left to right into a queue.
 * Pan turns each block on or off by testing it against the cutoffs, and auto-panning layers move
 * blocks that have left the screen on the left to the end of the queue. CalculateCutoff has to run
 * before any visibility test, because the cutoffs are static and shared by all panners.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UnityEngine.Events;

namespace Brinonor.OilHunt2
{
	public class LevelPanner : MonoBehaviour
	{
		/// <summary>
		/// Panners are added by Init and removed in OnDestroy; ResetPanners empties the list.
		/// </summary>
		protected static List<LevelPanner> panners = new List<LevelPanner>();
		/// <summary>
		/// x is the leftmost and y the rightmost world x the view may reach. PanAll clamps the
		/// camera against both, and CalculatePanLimit uses y.
		/// </summary>
		public static Vector2 Limits;

		protected static Vector3 cutoffLeft, cutoffRight;

		[SerializeField]
		protected bool isMain;

		/// <summary>
		/// Manual pan of this layer so far. Pan keeps it between 0 and maxPanLimit; forced auto-pan
		/// moves leave it unchanged.
		/// </summary>
		[UnityToolbag.ReadOnly]
		[SerializeField]
		protected float offset;

		[SerializeField]
		protected float maxPanLimit;

		[SerializeField]
		protected bool doAutoPan;

		[SerializeField]
		protected float autoPanSpeed;

		/// <summary>
		/// Blocks move by direction * (panRatio - 1) while the camera moves by -direction, so on
		/// screen the layer moves by direction * panRatio. Example: ratio 0.5 and direction 2
		/// shifts the blocks 1 left while the camera goes 2 left.
		/// </summary>
		[SerializeField]
		protected float panRatio = 1f;

		protected Queue<LevelBlock> displayQueue = new Queue<LevelBlock>();

		public static void ResetPanners()
		{
			panners.Clear();
		}

		public static void PanAll(float direction, Camera cam)
		{
			Transform camTrans = cam.transform;

			Vector3 panPos = camTrans.position + Vector3.left * direction;
			// After subtracting the camera position this is the half-width of the view. Example:
			// Limits (0, 100) and half-width 10 clamp camera x to 10..90.
			Vector3 viewWidth = cam.ViewportToWorldPoint(new Vector3(1, .5f, 0));

			viewWidth = viewWidth - camTrans.position;

			panPos.x = Mathf.Clamp(panPos.x, Limits.x + viewWidth.x, Limits.y - viewWidth.x);
			
			camTrans.position = panPos;

			// Distance to the z = 0 plane, which is positive when the camera sits at negative z.
			float cameraDistance = -camTrans.position.z;

			CalculateCutoff(cam, cameraDistance);
			
			foreach(var panner in panners)
			{
				panner.Pan(direction);
			}
		}

		/// <summary>
		/// The cutoffs lie sidePadding pixels outside each screen edge, and the left one is pushed
		/// a further sideLimits world units left. A block is hidden only when it lies wholly past
		/// one of them.
		/// </summary>
		public static void CalculateCutoff(Camera cam, float camDistance)
		{
			GameSettings settings = GameSettings.Instance;

			Vector3 cutLeft, cutRight;
			cutLeft = new Vector3(-settings.geometry.sidePadding, 0, camDistance);
			cutRight = new Vector3(Screen.width + settings.geometry.sidePadding, 0, camDistance);

			cutoffLeft = cam.ScreenToWorldPoint(cutLeft) - new Vector3(settings.geometry.sideLimits, 0, 0);
			cutoffRight = cam.ScreenToWorldPoint(cutRight);
		}

		/// <summary>
		/// Returns the first registered panner marked main, or null if no panner is.
		/// </summary>
		public static LevelPanner MainPanner
		{
			get
			{
				foreach(var panner in panners)
				{
					if(panner.IsMain) return panner;
				}

				return null;
			}
		}

		public bool IsMain
		{
			get
			{
				return isMain;
			}
			set
			{
				isMain = value;
			}
		}

		// Ratio vs. main layer
		public float Ratio
		{
			get
			{
				return panRatio;
			}
			set
			{
				panRatio = value;
			}
		}

		public Queue<LevelBlock> BlockQueue
		{
			get{ return displayQueue; }
		}

		/// <summary>
		/// Peek throws InvalidOperationException when the queue is empty.
		/// </summary>
		public LevelBlock FirstBlock
		{
			get{ return displayQueue.Peek(); }
		}

		public LevelBlock LastBlock{
			get;
			protected set;
		}

		public LevelBlock LastVisible{
			get;
			protected set;
		}

		/// <summary>
		/// Example: Limits.y 100, width 20 and panRatio 0.5 give 40; a ratio of 1 gives 0.
		/// </summary>
		public void CalculatePanLimit(float cameraWorldWidth)
		{
			// The max amount of pan for this panner to match the last block of the main layer
			// (based on the left/far edge of the last block)

			maxPanLimit = (Limits.y - cameraWorldWidth) * Mathf.Abs(1 - panRatio);
		}

		/// <summary>
		/// True when the block added last is also the last one visible, meaning the layer's end is
		/// on screen. It is also true when both are null.
		/// </summary>
		public bool IsPannerEnd
		{
			get
			{
				return LastBlock == LastVisible;
			}
		}

		void Start()
		{
			Init();
		}

		public void Init()
		{
			offset = 0;

			if(!panners.Contains(this))
				panners.Add(this);
		}

		void OnDestroy()
		{
			panners.Remove(this);
		}

		/// <summary>
		/// With forceRatio the blocks move by the full direction, the floor at 0 is skipped and
		/// offset stays the same. Otherwise, for example, offset 3 with amount -5 is cut to -3 so
		/// offset lands on 0.
		/// </summary>
		void Pan(float direction, bool forceRatio = false)
		{
			float ratio = panRatio - 1;

			if(forceRatio)
			{
				ratio = 1;
			}

			float amount = direction * ratio;

			float testPos = offset + amount;
			if(testPos < 0 && !forceRatio)
			{
				amount = -offset;
			}

			if(testPos > maxPanLimit)
			{
				amount = maxPanLimit - offset;
			}

			if(!forceRatio) offset += amount;

			Vector3 delta = Vector3.right * amount;
			LevelBlock lastDisplayed = null;

			List<LevelBlock> movedOffLeft = new List<LevelBlock>();

			int index = -1;
			foreach(var block in displayQueue)
			{
				index++;
				Transform trans = block.transform;
				trans.position += delta;

				GameObject go = block.gameObject;
				bool isCurrentlyVisible = go.activeInHierarchy;

				bool isHiddenLeft;
				if(BlockIsVisible(block, out isHiddenLeft))
				{
					go.SetActive(true);
					lastDisplayed = block;
				}
				else
				{
					go.SetActive(false);

					// isCurrentlyVisible was read before SetActive, so only blocks that were
					// already inactive and are off the left qualify.
					if(!isCurrentlyVisible && isHiddenLeft)
					{
						// Block is hidden off the left screen
						movedOffLeft.Add(block);
					}
				}
			}

			if(lastDisplayed != null)
			{
				LastVisible = lastDisplayed;
			}

			if(!doAutoPan) return;

			// The queue runs left to right, so blocks that left on the left should be at its
			// front. Each one is moved to the right end. If one is not at the front, the loop
			// logs, pauses the editor and stops.
			foreach (var block in movedOffLeft)
			{
				if(displayQueue.Peek() == block)
				{
					displayQueue.Dequeue();
					
					AddBlock(block);
				}
				else
				{
					Debug.LogWarningFormat(block.gameObject, "Tried to dequeue hidden block, wasn't in front of display queue - {0}", block.name);
					Debug.Break();
					break;
				}
			}
		}

		public void StartAutoPan()
		{
			if(doAutoPan)
			{
				Observable.EveryUpdate()
					.TakeUntilDestroy(gameObject)
						.Subscribe(HandleAutoPan);
			}
		}

		void HandleAutoPan(long l)
		{
			// Moves blocks left at autoPanSpeed world units per second, whatever the camera does.
			Pan(-autoPanSpeed * Time.deltaTime, true);
		}

		public void LoadLayerSettings(LevelData.BlockLayer layer)
		{
			panRatio = layer.RatioOverride;

			doAutoPan = layer.DoAutoPan;
			// Only the size is kept; HandleAutoPan supplies the leftward sign.
			autoPanSpeed = Mathf.Abs(layer.AutoPanSpeed);
		}

		// Note: Add in order, left to right
		public LevelBlock AddBlock(LevelBlock block)
		{
			// Set no parent to position at 0, 0
			Transform tb = block.transform;
			tb.SetParent (transform);
			tb.localPosition = Vector3.zero;

			GameObject go = block.gameObject;
			go.SetActive (true);

			// Set as parent to get world boundaries
			Vector3 newPos = GetBlockEndPosition(block, tb);
			// Places the block so that its left bound meets the right bound of LastBlock.
			tb.position = newPos;

			tb.SetParent(transform, true);

			go.SetActive (BlockIsVisible (block));

			// Keeps sibling order the same as left-to-right queue order.
			tb.SetAsLastSibling();

			// Keep track of last
			LastBlock = block;

			displayQueue.Enqueue (block);

			return block;
		}

		/// <summary>
		/// Example: LastBlock max.x 12, new pivot x 5, new bounds min.x 3: the offset is 2, so the
		/// spawn x is 14 and the block's left edge sits at 12. With no LastBlock the panner's own
		/// position is the left edge. y comes from the panner and z is 0.
		/// </summary>
		public Vector3 GetBlockEndPosition(LevelBlock block, Transform blockT = null)
		{
			// Get position
			if(blockT == null) blockT = block.transform;

			Vector3 spawnPoint = transform.position;
			if(LastBlock != null)
			{
				// Last block is last visible in editor. This might not be in the current queue.
				spawnPoint = new Vector3(LastBlock.GetBounds (false).max.x, spawnPoint.y, 0); 
			}

			Bounds bounds = block.GetBounds(false);

			Vector3 blockDiff = blockT.position - bounds.min;
			spawnPoint.x += blockDiff.x;

			return spawnPoint;
		}

		bool BlockIsVisible(LevelBlock block)
		{
			bool isHiddenLeft;
			return BlockIsVisible(block, out isHiddenLeft);
		}

		/// <summary>
		/// isHiddenLeft is set even when the block is hidden on the right.
		/// </summary>
		bool BlockIsVisible(LevelBlock block, out bool isHiddenLeft)
		{
			Bounds bounds = block.GetBounds(false);
			isHiddenLeft = bounds.max.x < cutoffLeft.x;
			if(bounds.min.x > cutoffRight.x || isHiddenLeft)
			{
				return false;
			}

			return true;
		}
	}
}
