// Stand-in for DOTween (DG.Tweening): not the library, only the members the game calls. A tween
// steps its value once a frame (driven by the stand-in engine's frame) and ends on its target.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public delegate float DOGetter();

	public delegate void DOSetter(float value);

	public enum Ease
	{
		OutQuad,
		Linear
	}

	public enum LoopType
	{
		Restart
	}

	public class Tween
	{
		internal object target;
		internal DOGetter getter;
		internal DOSetter setter;
		internal float startValue, endValue, duration, elapsed;
		internal bool begun;
		internal Ease ease = Ease.OutQuad;
		internal int loops = 1;

		public Tween SetEase(Ease ease)
		{
			this.ease = ease;
			return this;
		}

		/// <summary>-1 loops for ever.</summary>
		public Tween SetLoops(int loops, LoopType loopType)
		{
			this.loops = loops;
			return this;
		}

		/// <summary>False once the tween has ended.</summary>
		internal bool Step()
		{
			if (target is Object o && o == null)
				return false;
			if (!begun)
			{
				begun = true;
				startValue = getter();
			}
			elapsed += Time.deltaTime;
			float t = duration <= 0 ? 1 : Mathf.Clamp01(elapsed / duration);
			float eased = ease == Ease.Linear ? t : t * (2 - t);
			setter(startValue + (endValue - startValue) * eased);
			if (t < 1)
				return true;
			if (loops != -1 && --loops <= 0)
				return false;
			elapsed = 0;
			setter(startValue);
			return true;
		}
	}

	public static class DOTween
	{
		static readonly List<Tween> tweens = new List<Tween>();

		public static void Init()
		{
		}

		public static Tween To(DOGetter getter, DOSetter setter, float endValue, float duration)
		{
			var tween = new Tween { getter = getter, setter = setter, endValue = endValue, duration = duration };
			tweens.Add(tween);
			return tween;
		}

		internal static void Step()
		{
			foreach (Tween tween in tweens.ToArray())
				if (tweens.Contains(tween) && !tween.Step())
					tweens.Remove(tween);
		}

		internal static int Kill(object target)
		{
			return tweens.RemoveAll(t => t.target == target);
		}

		internal static void Clear()
		{
			tweens.Clear();
		}
	}

	public static class ShortcutExtensions
	{
		/// <summary>Scales all three axes from the current x scale to endValue.</summary>
		public static Tween DOScale(this Transform target, float endValue, float duration)
		{
			Tween tween = DOTween.To(() => target.localScale.x, x => target.localScale = new Vector3(x, x, x), endValue, duration);
			tween.target = target;
			return tween;
		}

		public static int DOKill(this Component target)
		{
			return DOTween.Kill(target);
		}
	}
}
