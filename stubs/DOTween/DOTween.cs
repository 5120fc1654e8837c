// Stand-in for the DOTween plug-in (DG.Tweening): tweens that move their value with the game clock over their
// duration, end on their end value (a shake ends where it began), then call OnComplete.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	public delegate void DOSetter<T>(T value);

	public enum LogBehaviour
	{
		Default,
		Verbose,
		ErrorsOnly
	}

	public enum RotateMode
	{
		Fast,
		WorldAxisAdd
	}

	public enum Ease
	{
		Linear,
		OutQuart
	}

	public class Tweener
	{
		private readonly float duration;
		private readonly Action<float> apply;
		private float elapsed;
		/// <summary>
		/// A tween without SetEase runs linearly in this stub; DOTween's default ease is OutQuad.
		/// </summary>
		private Ease ease;
		private TweenCallback onComplete;

		internal Tweener(float duration, Action<float> apply)
		{
			this.duration = duration;
			this.apply = apply;
		}

		public Tweener SetEase(Ease ease)
		{
			this.ease = ease;
			return this;
		}

		public Tweener OnComplete(TweenCallback action)
		{
			onComplete = action;
			return this;
		}

		// false once the tween has ended
		internal bool update(float deltaTime)
		{
			elapsed += deltaTime;
			float t = duration > 0 ? Math.Min(1, elapsed / duration) : 1;
			apply(ease == Ease.OutQuart ? 1 - (float)Math.Pow(1 - t, 4) : t);
			if (t < 1)
				return true;
			if (onComplete != null)
				onComplete();
			return false;
		}
	}

	public class DOTweenSettings
	{
		/// <summary>
		/// sequencesCapacity is ignored here, while DOTween also sizes its pool of sequences.
		/// </summary>
		public DOTweenSettings SetCapacity(int tweenersCapacity, int sequencesCapacity)
		{
			DOTween.tweens.Capacity = Math.Max(DOTween.tweens.Count, tweenersCapacity);
			return this;
		}
	}

	public class DOTween : MonoBehaviour
	{
		internal static readonly List<Tweener> tweens = new List<Tweener>();
		private static DOTween component;
		private static LogBehaviour logBehaviour;

		public static DOTweenSettings Init(bool recycleAllByDefault, bool useSafeMode, LogBehaviour logBehaviour)
		{
			DOTween.logBehaviour = logBehaviour;
			if (component == null)
				component = new GameObject("[DOTween]").AddComponent<DOTween>();
			return new DOTweenSettings();
		}

		public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
		{
			return add(duration, t => setter(startValue + (endValue - startValue) * t));
		}

		internal static Tweener add(float duration, Action<float> apply)
		{
			if (component == null)
				Init(true, true, logBehaviour);
			var tween = new Tweener(duration, apply);
			tweens.Add(tween);
			return tween;
		}

		void Update()
		{
			foreach (var tween in tweens.ToArray())
			{
				try
				{
					if (!tween.update(Time.deltaTime))
						tweens.Remove(tween);
				}
				catch (Exception e)
				{
					tweens.Remove(tween);
					Debug.LogError(e);
				}
			}
		}
	}

	public static class ShortcutExtensions
	{
		private static readonly System.Random random = new System.Random();

		private static Vector3 lerp(Vector3 a, Vector3 b, float t)
		{
			return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
		}

		private static Color lerp(Color a, Color b, float t)
		{
			return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
		}

		// Random offsets that die down, back to the start at the end
		private static Vector3 shake(Vector3 start, float strength, float t)
		{
			float s = t < 1 ? strength * (1 - t) : 0;
			return new Vector3(start.x + s * (float)(random.NextDouble() * 2 - 1), start.y + s * (float)(random.NextDouble() * 2 - 1), start.z);
		}

		public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			var start = target.localEulerAngles;
			// Fast lerps each Euler angle in this stub, so going from 350 to 10 degrees turns back
			// through 180; DOTween's Fast takes the short way.
			var end = mode == RotateMode.WorldAxisAdd ? new Vector3(start.x + endValue.x, start.y + endValue.y, start.z + endValue.z) : endValue;
			return DOTween.add(duration, t => target.localEulerAngles = lerp(start, end, t));
		}

		/// <summary>
		/// vibrato and randomness are ignored here, unlike DOTween, which uses them for how often
		/// and how randomly it shakes.
		/// </summary>
		public static Tweener DOShakeScale(this Transform target, float duration, float strength, int vibrato, float randomness)
		{
			var start = target.localScale;
			return DOTween.add(duration, t => target.localScale = shake(start, strength, t));
		}

		public static Tweener DOShakeRotation(this Transform target, float duration, float strength, int vibrato, float randomness)
		{
			var start = target.localEulerAngles;
			return DOTween.add(duration, t => target.localEulerAngles = shake(start, strength, t));
		}

		public static Tweener DOColor(this Graphic target, Color endValue, float duration)
		{
			var start = target.color;
			return DOTween.add(duration, t => target.color = lerp(start, endValue, t));
		}

		public static Tweener DOFade(this Graphic target, float endValue, float duration)
		{
			var start = target.color;
			var end = new Color(start.r, start.g, start.b, endValue);
			return DOTween.add(duration, t => target.color = lerp(start, end, t));
		}

		public static Tweener DOValue(this Slider target, float endValue, float duration)
		{
			float start = target.value;
			return DOTween.add(duration, t => target.value = start + (endValue - start) * t);
		}
	}
}
