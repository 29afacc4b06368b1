// Stand-in replacement for the HOTween tween library: the static entry point (Init, To, From, Kill),
// the callback event and delegates. Tweens are ticked by the engine stand-in's Frames.Tweens event.
using System.Collections.Generic;
using UnityEngine;

namespace Holoville.HOTween
{
	// Something the tween loop ticks: a Tweener or a Sequence.
	internal interface ITweenItem
	{
		// Advances by dt; returns the time left over when the item has ended, or -1 while it runs.
		float Step(float dt);
		void Kill(object target);
	}

	public static class HOTween
	{
		static readonly List<ITweenItem> active = new List<ITweenItem>();
		static bool bHooked;

		// Hooks the tween loop onto the frames. The tween list is static, so tweens always outlive scene
		// loads (what the flag asks for in the original library).
		public static void Init(bool permanentInstance)
		{
			Hook();
		}

		public static Tweener To(object target, float duration, TweenParms parms)
		{
			return Add(new Tweener(target, duration, parms, false));
		}

		public static Tweener From(object target, float duration, TweenParms parms)
		{
			return Add(new Tweener(target, duration, parms, true));
		}

		// Removes every tween on target, also the ones inside sequences.
		public static void Kill(object target)
		{
			foreach (ITweenItem item in active.ToArray())
				item.Kill(target);
		}

		static Tweener Add(Tweener t)
		{
			Hook();
			active.Add(t);
			return t;
		}

		internal static void Play(ITweenItem item)
		{
			Hook();
			if (!active.Contains(item))
				active.Add(item);
		}

		internal static void Remove(ITweenItem item)
		{
			active.Remove(item);
		}

		static void Hook()
		{
			if (bHooked)
				return;
			bHooked = true;
			Frames.Tweens += Update;
		}

		static void Update(float dt)
		{
			// Callbacks may add or kill tweens: work on a copy; new tweens run from the next frame.
			foreach (ITweenItem item in active.ToArray())
			{
				if (item.Step(dt) >= 0)
					active.Remove(item);
			}
		}
	}

	// What a TweenCallbackWParms receives: the params given with the callback (null when none).
	public class TweenEvent
	{
		public object[] parms;

		internal TweenEvent(object[] p_parms)
		{
			parms = p_parms;
		}
	}
}

namespace Holoville.HOTween.Core
{
	public class TweenDelegate
	{
		public delegate void TweenCallback();
		public delegate void TweenCallbackWParms(TweenEvent p_callbackData);
	}
}
