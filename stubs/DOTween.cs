// Stand-in for DOTween, a tween library: a small working one with the members the scripts call.
// Tweens advance with the engine's frames, through a behaviour of its own.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public enum Ease { OutQuad, OutBack, OutBounce }

	public class Tween
	{
		internal float delay, duration, time;
		internal int loops = 1;
		internal object id, target;
		internal Action onComplete;
		internal bool killed;

		internal virtual void Render(float position) { }

		// Moves on by dt once the delay is over; true when the last loop is done (-1 loops: never).
		internal bool Advance(float dt)
		{
			float position = (time += dt) - delay;
			bool done = loops >= 0 && position >= duration * loops;
			if (done)
				Complete();
			else if (position >= 0)
				Render(duration > 0 ? position % duration : 0);
			return done;
		}

		internal void Complete()
		{
			Render(duration);
			onComplete?.Invoke();
		}
	}

	public class Tweener : Tween
	{
		internal Func<float> getter;
		internal Action<float> setter;
		internal float start, end;
		internal Ease ease = Ease.OutQuad;
		private bool started;

		// The start value is read once, when the tween starts.
		internal override void Render(float position)
		{
			if (!started)
			{
				started = true;
				start = getter();
			}
			float x = duration > 0 ? position / duration : 1;
			float y = x - 1;
			if (ease == Ease.OutBack)
				x = 1 + 2.70158f * y * y * y + 1.70158f * y * y;
			else if (ease == Ease.OutQuad)
				x = 1 - y * y;
			else if (x < 1 / 2.75f)
				x = 7.5625f * x * x;
			else
				x = x < 2 / 2.75f ? 7.5625f * (x -= 1.5f / 2.75f) * x + 0.75f : x < 2.5f / 2.75f ? 7.5625f * (x -= 2.25f / 2.75f) * x + 0.9375f
					: 7.5625f * (x -= 2.625f / 2.75f) * x + 0.984375f;
			setter(start + (end - start) * x);
		}
	}

	// Plays its appended tweens one after another.
	public class Sequence : Tween
	{
		private readonly List<Tween> tweens = new List<Tween>();

		public Sequence Append(Tween tween)
		{
			DOTween.tweens.Remove(tween);
			tween.delay += duration;
			duration = tween.delay + tween.duration;
			tweens.Add(tween);
			return this;
		}

		internal override void Render(float position)
		{
			foreach (var tween in tweens)
				if (position >= tween.delay)
					tween.Render(Math.Min(position - tween.delay, tween.duration));
		}
	}

	public static class DOTween
	{
		internal static readonly List<Tween> tweens = new List<Tween>();
		private static Runner runner;

		internal static T Play<T>(T tween) where T : Tween
		{
			// A new scene destroys the runner, and with it the old scene's tweens.
			if (runner == null)
			{
				tweens.Clear();
				// This runner is an ordinary scene object, unlike DOTween's own object, which is
				// kept across scene loads.
				runner = new GameObject("[DOTween]").AddComponent<Runner>();
			}
			tweens.Add(tween);
			return tween;
		}

		// From the getter's value when the tween starts, after its delay.
		public static Tweener To(Func<float> getter, Action<float> setter, float endValue, float duration)
			=> Play(new Tweener { getter = getter, setter = setter, end = endValue, duration = duration });

		public static Sequence Sequence() => Play(new Sequence());

		// Complete jumps each tween to its end first, running OnComplete.
		public static void Kill(object id, bool complete = false)
		{
			foreach (var tween in tweens.ToArray())
				if (!tween.killed && Equals(tween.id, id))
				{
					tween.killed = true;
					if (complete)
						tween.Complete();
				}
		}

		internal static void Update(float dt)
		{
			foreach (var tween in tweens.ToArray())
				if (!tween.killed && tween.Advance(dt))
					tween.killed = true;
			tweens.RemoveAll(tween => tween.killed);
		}
	}

	internal class Runner : MonoBehaviour
	{
		private void Update() => DOTween.Update(Time.deltaTime);
	}

	public static class ShortcutExtensions
	{
		public static Tweener DOLocalMove(this Transform transform, Vector3 endValue, float duration)
			=> To(transform, () => transform.localPosition, v => transform.localPosition = v, endValue, duration);

		public static Tweener DOLocalMoveX(this Transform transform, float endValue, float duration)
			=> To(transform, () => transform.localPosition, v => transform.localPosition.x = v.x, new Vector3(endValue, 0), duration);

		public static Tweener DOScale(this Transform transform, Vector3 endValue, float duration)
			=> To(transform, () => transform.localScale, v => transform.localScale = v, endValue, duration);

		/// <summary>
		/// Marks the target's tweens killed without completing them and returns nothing, unlike
		/// DOTween's DOKill, which takes a complete flag and returns how many tweens it killed.
		/// </summary>
		public static void DOKill(this Component target) => DOTween.tweens.ForEach(tween => tween.killed |= tween.target == (object)target);

		private static Tweener To(Transform target, Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration)
		{
			var start = new Vector3();
			var tween = DOTween.To(() => { start = getter(); return 0; }, e => setter(start + (endValue - start) * e), 1, duration);
			tween.target = target;
			return tween;
		}
	}

	public static class TweenSettingsExtensions
	{
		public static T SetDelay<T>(this T tween, float delay) where T : Tween { tween.delay = delay; return tween; }
		public static T SetEase<T>(this T tween, Ease ease) where T : Tweener { tween.ease = ease; return tween; }
		public static T SetLoops<T>(this T tween, int loops) where T : Tween { tween.loops = loops; return tween; }
		public static T SetId<T>(this T tween, object id) where T : Tween { tween.id = id; return tween; }
		public static T OnComplete<T>(this T tween, Action action) where T : Tween { tween.onComplete = action; return tween; }
	}
}
