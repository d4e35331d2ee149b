/*
 * Draws a cave's oil through shader properties on its mesh renderer, and runs in edit mode as
 * well. CaveDataUpdate packs the wave centre, wave height, film level and clipped level into
 * _CaveData, scaled to the height of the renderer's bounds. Setting OilLevel pushes new data at
 * once. AnimateOilLevel tweens the level with DOTween while a micro-coroutine swings the wave
 * height up and down, then eases it to zero once the tween ends.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UniRx;

namespace Brinonor.OilHunt2
{
	[ExecuteInEditMode]
	public class OilCaveDisplay : MonoBehaviour
	{
		/// <summary>
		/// Set in Start from children, including inactive ones; null until then.
		/// </summary>
		public Collider2D Collider
		{
			get;
			protected set;
		}

		[SerializeField]
		protected MeshRenderer targetRenderer;

		[SerializeField]
		[HideInInspector]
		[Range(0, 1)]
		protected float oilLevel = 1;

		public bool IsAnimating {
			get;
			protected set;
		}

		/// <summary>
		/// waveCenter is a 0 to 1 fraction across the bounds width, and waveDisplayHeight a
		/// fraction of the bounds height.
		/// </summary>
		float waveCenter;
		float waveDisplayHeight;

		public Tween Anim
		{
			get;
			protected set;
		}

		public float OilLevel
		{
			get{ return oilLevel; }
			set { oilLevel = value; CaveDataUpdate(); }
		}

		public float OilLevelWorld
		{
			get{ return GetWorldYFromOilLevel(oilLevel); }
		}

		/// <summary>
		/// Example: bounds y 2..12 and level 0.25 give 4.5.
		/// </summary>
		public float GetWorldYFromOilLevel(float level)
		{
			return Mathf.Lerp(Bounds.min.y, Bounds.max.y, level);
		}

		public Bounds Bounds
		{
			get{ return targetRenderer.bounds; }
		}

		void Reset()
		{
			targetRenderer = GetComponent<MeshRenderer>();
		}

		// Use this for initialization
		void Start ()
		{		
			CaveDataUpdate();

			Collider = GetComponentInChildren<Collider2D>(true);

			targetRenderer.sortingLayerID = GameSettings.Instance.caves.oilCaveContentsLayer;
		}

		public void CaveDataUpdate()
		{
			if(targetRenderer == null)
			{
				return;
			}

			MaterialPropertyBlock matBlock = new MaterialPropertyBlock();
			// Reading the existing block keeps other properties set on the renderer.
			targetRenderer.GetPropertyBlock(matBlock);

			float bh = targetRenderer.bounds.size.y;

			// waveCenter, waveHeight, film level, clipped oil level
			Vector4 caveData = matBlock.GetVector("_CaveData");
			caveData.x = waveCenter;
			caveData.y = waveDisplayHeight;

			GameSettings.OilCaveSettings settings = GameSettings.Instance.caves;

			// Example: oilLevel 0.5 and wave 0.1 give a clipped level of 0.55. A film height of
			// 0.5 with bh 10 puts the film level at 0.5.
			float clippedHeight = oilLevel + (waveDisplayHeight / 2);
			caveData.z = clippedHeight - (settings.oilFilmHeight / bh);
			caveData.w = clippedHeight ;

			matBlock.SetFloat ("_EdgeSmooth", settings.oilEdgeSmooth / bh);
			matBlock.SetVector("_CaveData", caveData);

			targetRenderer.SetPropertyBlock(matBlock);
		}

		public void AnimateOilLevel(Vector3 pos, float newLevel, float time, GameSettings.OilCaveSettings settings)
		{
			Bounds b = targetRenderer.bounds;
			// The wave centre is where the point lies across the cave's width.
			waveCenter = Mathf.InverseLerp(b.min.x, b.max.x, pos.x);
			waveCenter = Mathf.Clamp01(waveCenter);

			IsAnimating = true;
			Anim = DOTween.To(()=> oilLevel, (value) => OilLevel = value, newLevel, time)
				.SetEase(settings.oilDrainCurve)
					.OnUpdate(CaveDataUpdate)
						.OnComplete(()=> {
							IsAnimating = false;
						});

			// The wave runs while IsAnimating is true, which the tween's OnComplete clears.
			MainThreadDispatcher.StartUpdateMicroCoroutine(WaveAnimator(settings));
		}

		IEnumerator WaveAnimator(GameSettings.OilCaveSettings settings)
		{
			float boundsHeight = targetRenderer.bounds.size.y;
			waveDisplayHeight = 0;

			float targetWaveHeight = settings.waveHeight / boundsHeight;
			float t = 0;
			float animDir = 1;

			while(IsAnimating)
			{
				// t bounces between 0 and 1, and each rise or fall takes about 1 / waveSpeed
				// seconds.
				t += animDir * Time.deltaTime * settings.waveSpeed;

				if(animDir > 0 && t >= 1)
				{
					animDir = -1;
				}
				else if (animDir < 0 && t <= 0)
				{
					animDir = 1;
				}

				waveDisplayHeight = t * targetWaveHeight;
				yield return null;
			}

			// Snaps to full height, then eases to 0 over waveSettle.
			waveDisplayHeight = targetWaveHeight;

			DOTween.To(()=> waveDisplayHeight, (value) => waveDisplayHeight = value, 0, settings.waveSettle)
				.SetEase(settings.waveEase)
					.OnUpdate(CaveDataUpdate);
		}
	}
}
