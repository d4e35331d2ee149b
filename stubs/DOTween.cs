// Stand-in for the DOTween library: a float tween advanced each frame by Time.deltaTime, with the
// eases and callbacks the game's scripts use.
using System;
using System.Collections;
using UniRx;
using UnityEngine;

namespace DG.Tweening
{
	public enum Ease
	{
		Linear,
		OutQuad,
	}

	public class Tween
	{
		Func<float, float> ease = t => t;
		Action onUpdate, onComplete;

		public Tween SetEase(AnimationCurve curve)
		{
			ease = curve.Evaluate;
			return this;
		}

		public Tween SetEase(Ease type)
		{
			ease = type == Ease.OutQuad ? t => t * (2 - t) : t => t;
			return this;
		}

		public Tween OnUpdate(Action action)
		{
			onUpdate = action;
			return this;
		}

		public Tween OnComplete(Action action)
		{
			onComplete = action;
			return this;
		}

		internal IEnumerator Run(Func<float> getter, Action<float> setter, float endValue, float duration)
		{
			float start = getter();
			float elapsed = 0;
			while(true)
			{
				elapsed += Time.deltaTime;
				float t = duration > 0 ? Mathf.Clamp01(elapsed / duration) : 1;
				setter(start + (endValue - start) * ease(t));
				onUpdate?.Invoke();
				if(t >= 1) break;
				yield return null;
			}
			onComplete?.Invoke();
		}
	}

	public static class DOTween
	{
		/// <summary>
		/// Tweens from the getter's value to endValue over duration seconds, from the next frame on.
		/// </summary>
		public static Tween To(Func<float> getter, Action<float> setter, float endValue, float duration)
		{
			var tween = new Tween();
			MainThreadDispatcher.StartUpdateMicroCoroutine(tween.Run(getter, setter, endValue, duration));
			return tween;
		}
	}
}
