// Stand-in replacement for the HOTween tween library: tween and sequence settings, and the ease curves.
using System;
using System.Collections.Generic;
using Holoville.HOTween.Core;

namespace Holoville.HOTween
{
	public class TweenParms
	{
		internal readonly List<KeyValuePair<string, object>> props = new List<KeyValuePair<string, object>>();
		internal EaseType easeType = EaseType.EaseOutQuad;
		internal float delay;
		internal int loops = 1;
		internal Action onStart, onUpdate, onComplete;

		// value: a float, int, Vector2, Vector3 or Color, or a plugin (ABSTweenPlugin).
		public TweenParms Prop(string p_propName, object p_endVal)
		{
			props.Add(new KeyValuePair<string, object>(p_propName, p_endVal));
			return this;
		}

		public TweenParms Ease(EaseType p_easeType)
		{
			easeType = p_easeType;
			return this;
		}

		public TweenParms Delay(float p_delay)
		{
			delay = p_delay;
			return this;
		}

		/// <summary>
		/// Only a loop count can be given here; HOTween's TweenParms also has a Loops overload that
		/// takes a LoopType, which this stub does not offer.
		/// </summary>
		public TweenParms Loops(int p_loops)
		{
			loops = p_loops;
			return this;
		}

		public TweenParms OnStart(TweenDelegate.TweenCallbackWParms p_function, params object[] p_funcParms)
		{
			onStart = Wrap(p_function, p_funcParms);
			return this;
		}

		public TweenParms OnUpdate(TweenDelegate.TweenCallbackWParms p_function, params object[] p_funcParms)
		{
			onUpdate = Wrap(p_function, p_funcParms);
			return this;
		}

		public TweenParms OnComplete(TweenDelegate.TweenCallback p_function)
		{
			onComplete = Wrap(p_function);
			return this;
		}

		public TweenParms OnComplete(TweenDelegate.TweenCallbackWParms p_function, params object[] p_funcParms)
		{
			onComplete = Wrap(p_function, p_funcParms);
			return this;
		}

		static Action Wrap(TweenDelegate.TweenCallback f)
		{
			return () => f();
		}

		static Action Wrap(TweenDelegate.TweenCallbackWParms f, object[] parms)
		{
			return () => f(new TweenEvent(parms != null && parms.Length > 0 ? parms : null));
		}
	}

	/// <summary>
	/// Only the loop count can be set in this stub, while HOTween's SequenceParms also takes
	/// callbacks and other settings.
	/// </summary>
	public class SequenceParms
	{
		internal int loops = 1;

		public SequenceParms Loops(int p_loops)
		{
			loops = p_loops;
			return this;
		}
	}

	// Every ease the game names.
	public enum EaseType
	{
		Linear,
		EaseOutQuad,
		EaseOutCubic,
		EaseOutQuint,
		EaseInOutCubic,
		EaseInCirc,
		EaseOutCirc,
		EaseInOutCirc,
		EaseOutExpo,
		EaseInBack,
		EaseOutBack,
		EaseOutElastic,
		EaseOutBounce
	}

	internal static class Curves
	{
		const float BACK = 1.70158f;

		// t is the time fraction 0..1; the result is the value fraction (may overshoot for back/elastic).
		public static float Evaluate(EaseType ease, float t)
		{
			switch (ease)
			{
				case EaseType.Linear: return t;
				case EaseType.EaseOutQuad: return 1 - (1 - t) * (1 - t);
				case EaseType.EaseOutCubic: return 1 - Pow(1 - t, 3);
				case EaseType.EaseOutQuint: return 1 - Pow(1 - t, 5);
				case EaseType.EaseInOutCubic: return t < 0.5f ? 4 * t * t * t : 1 - Pow(2 - 2 * t, 3) / 2;
				case EaseType.EaseInCirc: return 1 - Sqrt(1 - t * t);
				case EaseType.EaseOutCirc: return Sqrt(1 - (t - 1) * (t - 1));
				case EaseType.EaseInOutCirc:
					return t < 0.5f ? (1 - Sqrt(1 - 4 * t * t)) / 2 : (1 + Sqrt(1 - (2 - 2 * t) * (2 - 2 * t))) / 2;
				case EaseType.EaseOutExpo: return t >= 1 ? 1 : 1 - Pow(2, -10 * t);
				case EaseType.EaseInBack: return t * t * ((BACK + 1) * t - BACK);
				case EaseType.EaseOutBack: { float u = t - 1; return 1 + u * u * ((BACK + 1) * u + BACK); }
				case EaseType.EaseOutElastic:
					if (t <= 0 || t >= 1) return t <= 0 ? 0 : 1;
					return Pow(2, -10 * t) * (float)Math.Sin((10 * t - 0.75f) * (2 * Math.PI / 3)) + 1;
				case EaseType.EaseOutBounce: return Bounce(t);
			}
			return t;
		}

		// Falls to the end value and bounces off it three times, each bounce lower.
		static float Bounce(float t)
		{
			const float k = 7.5625f, d = 2.75f;
			if (t < 1 / d) return k * t * t;
			if (t < 2 / d) { t -= 1.5f / d; return k * t * t + 0.75f; }
			if (t < 2.5f / d) { t -= 2.25f / d; return k * t * t + 0.9375f; }
			t -= 2.625f / d;
			return k * t * t + 0.984375f;
		}

		static float Pow(float a, float b) { return (float)Math.Pow(a, b); }
		static float Sqrt(float a) { return (float)Math.Sqrt(Math.Max(0, a)); }
	}
}
