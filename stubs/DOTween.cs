// Stand-in for DOTween (DG.Tweening): transform tweens, punches, sequences, eases, OnComplete and
// DOComplete. Running tweens advance once a frame on scaled time (Engine.OnFrame, Time.deltaTime).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	/// <summary>
	/// Only four eases exist in this stub, while DOTween's Ease enum has many more.
	/// </summary>
	public enum Ease { Linear, InSine, OutSine, OutQuad }

	public abstract class Tween
	{
		internal Transform target;
		internal float duration, elapsed;
		internal Ease ease = Ease.OutQuad;
		internal TweenCallback onComplete;
		internal bool playing = true, done, started;

		// Moves to time t (0..duration); returns true once the end is reached.
		internal abstract bool Goto(float t);

		internal bool TargetGone { get { return !ReferenceEquals(target, null) && target == null; } }

		internal void Finish()
		{
			if (done) return;
			Goto(duration);
			done = true;
			if (onComplete == null) return;
			try { onComplete(); }
			catch (Exception e) { Engine.Errors.Add(e); Console.Error.WriteLine("[error] " + e); }
		}

		internal static float Evaluate(Ease ease, float t)
		{
			switch (ease)
			{
				case Ease.Linear: return t;
				case Ease.InSine: return 1f - Mathf.Cos(t * Mathf.PI / 2f);
				case Ease.OutSine: return Mathf.Sin(t * Mathf.PI / 2f);
				default: return t * (2f - t);
			}
		}
	}

	public class Tweener : Tween
	{
		Func<Vector3> getter;
		Action<Vector3> setter;
		Vector3 start, end;
		bool snapping, punch;
		int vibrato;
		float elasticity;

		internal Tweener(Transform target, Func<Vector3> getter, Action<Vector3> setter, Vector3 end, float duration, bool snapping)
		{
			this.target = target;
			this.getter = getter;
			this.setter = setter;
			this.end = end;
			this.duration = duration;
			this.snapping = snapping;
			DOTween.Add(this);
		}

		internal static Tweener Punch(Transform target, Func<Vector3> getter, Action<Vector3> setter, Vector3 punch, float duration, int vibrato, float elasticity)
		{
			Tweener t = new Tweener(target, getter, setter, punch, duration, false);
			t.punch = true;
			t.vibrato = Math.Max(1, vibrato);
			t.elasticity = Mathf.Clamp01(elasticity);
			t.ease = Ease.Linear;
			return t;
		}

		internal override bool Goto(float t)
		{
			if (!started) { start = getter(); started = true; }
			float p = duration > 0f ? Mathf.Clamp01(t / duration) : 1f;
			Vector3 v;
			if (punch)
			{
				// vibrato swings, each smaller than the last; swings back are scaled by elasticity.
				float swings = p * vibrato;
				int k = Math.Min((int)swings, vibrato);
				float size = (1f - (float)k / vibrato) * Mathf.Sin((swings - k) * Mathf.PI) * (k % 2 == 1 ? -elasticity : 1f);
				v = p >= 1f ? start : start + end * size;
			}
			else
			{
				v = start + (end - start) * Evaluate(ease, p);
				if (snapping) v = new Vector3(Mathf.RoundToInt(v.x), Mathf.RoundToInt(v.y), Mathf.RoundToInt(v.z));
			}
			setter(v);
			return p >= 1f;
		}
	}

	public class Sequence : Tween
	{
		List<KeyValuePair<float, Tween>> items = new List<KeyValuePair<float, Tween>>();

		internal Sequence() { DOTween.Add(this); }

		public Sequence Append(Tween t) { return Insert(duration, t); }

		public Sequence Insert(float atPosition, Tween t)
		{
			DOTween.running.Remove(t);
			items.Add(new KeyValuePair<float, Tween>(atPosition, t));
			duration = Math.Max(duration, atPosition + t.duration);
			return this;
		}

		internal bool AnyTargetGone { get { return items.Exists(i => i.Value.TargetGone); } }

		internal override bool Goto(float t)
		{
			foreach (KeyValuePair<float, Tween> item in items.ToArray())
			{
				Tween tw = item.Value;
				if (tw.done || t < item.Key) continue;
				if (t - item.Key >= tw.duration) tw.Finish();
				else tw.Goto(t - item.Key);
			}
			return t >= duration;
		}
	}

	public static class DOTween
	{
		internal static List<Tween> running = new List<Tween>();

		public static Sequence Sequence() { return new Sequence(); }

		internal static void Add(Tween t)
		{
			running.Add(t);
			Engine.OnFrame -= Step;
			Engine.OnFrame += Step;
		}

		static void Step()
		{
			foreach (Tween t in running.ToArray())
			{
				if (!running.Contains(t)) continue;
				if (t.TargetGone || (t is Sequence s && s.AnyTargetGone)) { running.Remove(t); continue; }
				if (!t.playing) continue;
				t.elapsed += Time.deltaTime;
				if (t.Goto(Math.Min(t.elapsed, t.duration))) { running.Remove(t); t.Finish(); }
			}
		}

		internal static int Complete(Transform target)
		{
			List<Tween> found = running.FindAll(t => ReferenceEquals(t.target, target));
			foreach (Tween t in found) { running.Remove(t); t.Finish(); }
			return found.Count;
		}
	}

	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
		public static T Play<T>(this T t) where T : Tween { t.playing = true; return t; }
	}

	public static class ShortcutExtensions
	{
		public static Tweener DOMove(this Transform t, Vector3 endValue, float duration)
		{
			return new Tweener(t, () => t.position, v => t.position = v, endValue, duration, false);
		}

		public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration, bool snapping = false)
		{
			return new Tweener(t, () => t.localPosition, v => t.localPosition = v, endValue, duration, snapping);
		}

		public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration)
		{
			return new Tweener(t, () => new Vector3(t.localPosition.x, 0, 0),
				v => t.localPosition = new Vector3(v.x, t.localPosition.y, t.localPosition.z), new Vector3(endValue, 0, 0), duration, false);
		}

		public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration, bool snapping = false)
		{
			return new Tweener(t, () => new Vector3(0, t.localPosition.y, 0),
				v => t.localPosition = new Vector3(t.localPosition.x, v.y, t.localPosition.z), new Vector3(0, endValue, 0), duration, snapping);
		}

		public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
		{
			return new Tweener(t, () => t.localScale, v => t.localScale = v, endValue, duration, false);
		}

		public static Tweener DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato, float elasticity)
		{
			return Tweener.Punch(t, () => t.localScale, v => t.localScale = v, punch, duration, vibrato, elasticity);
		}

		public static Tweener DOPunchRotation(this Transform t, Vector3 punch, float duration, int vibrato, float elasticity)
		{
			return Tweener.Punch(t, () => t.localEulerAngles, v => t.localEulerAngles = v, punch, duration, vibrato, elasticity);
		}

		public static int DOComplete(this Transform t) { return DOTween.Complete(t); }
	}
}
