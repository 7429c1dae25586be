// Stand-in for DOTween (namespace DG.Tweening): the tweens, eases and shortcuts the game calls.
// The engine stand-in advances every live tween once a frame.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	/// <summary>
	/// Only four eases exist here; DOTween's Ease offers many more.
	/// </summary>
	public enum Ease { Linear, OutQuad, OutSine, OutCirc }

	public class Tween
	{
		internal object target;
		internal float duration, delay, elapsed;
		internal bool unscaled, begun;
		internal Ease ease = Ease.OutQuad;
		internal Action begin;
		internal Action<float> apply;
		internal TweenCallback onComplete;

		public Tween SetEase(Ease value) { ease = value; return this; }
		public Tween SetDelay(float seconds) { delay = seconds; return this; }
		public Tween SetUpdate(bool isIndependentUpdate) { unscaled = isIndependentUpdate; return this; }
		public Tween OnComplete(TweenCallback action) { onComplete = action; return this; }

		internal float Eased(float t)
		{
			switch (ease)
			{
				case Ease.Linear: return t;
				case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
				case Ease.OutCirc: return (float)Math.Sqrt(1 - (t - 1) * (t - 1));
				default: return t * (2 - t);
			}
		}
	}

	public static class DOTween
	{
		private static readonly List<Tween> _tweens = new List<Tween>();

		public static Tween To(Func<Vector2> getter, Action<Vector2> setter, Vector2 endValue, float duration)
		{
			Vector2 from = default(Vector2);
			return Add(null, duration, () => from = getter(), t => setter(new Vector2(from.x + (endValue.x - from.x) * t, from.y + (endValue.y - from.y) * t)));
		}

		public static Tween To(Func<Color> getter, Action<Color> setter, Color endValue, float duration)
		{
			Color from = default(Color);
			return Add(null, duration, () => from = getter(), t => setter(new Color(from.r + (endValue.r - from.r) * t, from.g + (endValue.g - from.g) * t, from.b + (endValue.b - from.b) * t, from.a + (endValue.a - from.a) * t)));
		}

		public static bool IsTweening(object target) { return _tweens.Any(tween => tween.target == target); }
		public static void Kill(object target) { _tweens.RemoveAll(tween => tween.target == target); }

		/// <summary>
		/// In DOTween these transform shortcuts belong to ShortcutExtensions; placing them on
		/// DOTween changes nothing for calls written as _tf.DOScale(...).
		/// </summary>
		public static Tween DOScale(this Transform target, Vector3 endValue, float duration)
		{
			Vector3 from = default(Vector3);
			return Add(target, duration, () => from = target.localScale, t => target.localScale = from + (endValue - from) * t);
		}

		public static Tween DOLocalMoveX(this Transform target, float endValue, float duration)
		{
			float from = 0;
			return Add(target, duration, () => from = target.localPosition.x, t => target.localPosition.x = from + (endValue - from) * t);
		}

		internal static Tween Add(object target, float duration, Action begin, Action<float> apply)
		{
			Tween tween = new Tween { target = target, duration = duration, begin = begin, apply = apply };
			_tweens.Add(tween);
			return tween;
		}

		internal static void KillAll() { _tweens.Clear(); }

		// Each live tween starts from the value it finds when its delay is over, and ends on endValue.
		internal static void Update(float deltaTime, float unscaledDeltaTime)
		{
			foreach (Tween tween in _tweens.ToArray())
			{
				if (!_tweens.Contains(tween)) continue;
				float step = tween.unscaled ? unscaledDeltaTime : deltaTime;
				if (tween.delay > 0)
				{
					float waited = Math.Min(step, tween.delay);
					tween.delay -= waited;
					step -= waited;
					if (tween.delay > 0) continue;
				}
				if (!tween.begun)
				{
					tween.begun = true;
					tween.begin();
				}
				tween.elapsed += step;
				float t = tween.duration > 0 ? Math.Min(1f, tween.elapsed / tween.duration) : 1f;
				tween.apply(tween.Eased(t));
				if (t < 1f) continue;
				_tweens.Remove(tween);
				if (tween.onComplete != null) tween.onComplete();
			}
		}
	}
}
