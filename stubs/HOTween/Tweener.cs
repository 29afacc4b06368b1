// Stand-in replacement for the HOTween tween library: a tween on one object (Tweener) and a chain of
// tweens played one after another (Sequence). Members are found by reflection and moved over game time.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Holoville.HOTween.Plugins.Core;

namespace Holoville.HOTween
{
	public class Tweener : ITweenItem
	{
		internal readonly object target;
		readonly float duration;
		readonly TweenParms parms;
		readonly bool isFrom;
		readonly List<Member> members = new List<Member>();
		readonly List<ABSTweenPlugin> plugins = new List<ABSTweenPlugin>();
		float time;
		bool started, done;
		internal bool killed;

		internal Tweener(object p_target, float p_duration, TweenParms p_parms, bool p_isFrom)
		{
			target = p_target;
			duration = p_duration;
			parms = p_parms;
			isFrom = p_isFrom;
			foreach (KeyValuePair<string, object> prop in parms.props)
			{
				Member m = Member.Find(target, prop.Key);
				if (m == null)
				{
					Debug.LogWarning("HOTween: " + target.GetType().Name + " has no field or property " + prop.Key);
					continue;
				}
				members.Add(m);
				plugins.Add(prop.Value as ABSTweenPlugin ?? new PlugValue(prop.Value));
			}
		}

		// Plays again from the start values taken the first time (a looping Sequence).
		internal void Restart()
		{
			time = 0;
			done = false;
		}

		float ITweenItem.Step(float dt)
		{
			if (killed || done)
				return 0;
			// A destroyed target (the engine's fake null) ends the tween silently.
			if (target is UnityEngine.Object && (UnityEngine.Object)target == null)
			{
				killed = true;
				return 0;
			}
			time += dt;
			if (time < parms.delay)
				return -1;
			if (!started)
			{
				started = true;
				for (int i = 0; i < members.Count; i++)
					plugins[i].Begin(Values.ToArray(members[i].Get()), isFrom);
				Fire(parms.onStart);
				if (killed)
					return 0;
			}
			float run = time - parms.delay;
			// A loops value of -1, which HOTween plays without end, gives a single pass here, and
			// every loop replays from start to end, with none of HOTween's Yoyo reversal.
			float total = duration * Math.Max(1, parms.loops);
			if (run >= total)
			{
				done = true;
				Apply(1);
				Fire(parms.onUpdate);
				if (!killed)
					Fire(parms.onComplete);
				return run - total;
			}
			Apply(Curves.Evaluate(parms.easeType, (run % duration) / duration));
			Fire(parms.onUpdate);
			return killed ? 0 : -1;
		}

		void ITweenItem.Kill(object p_target)
		{
			if (ReferenceEquals(target, p_target))
				killed = true;
		}

		void Apply(float e)
		{
			for (int i = 0; i < members.Count; i++)
			{
				float[] v = Values.ToArray(members[i].Get());
				plugins[i].Apply(v, e, target, members[i].name);
				members[i].Set(Values.FromArray(v, members[i].type));
			}
		}

		void Fire(Action callback)
		{
			if (callback != null)
				callback();
		}
	}

	public class Sequence : ITweenItem
	{
		readonly List<Tweener> items = new List<Tweener>();
		readonly int loops;
		int index, loopsDone;

		public Sequence(SequenceParms p_parms)
		{
			// As with a tweener, -1 loops, which HOTween treats as endless, gives one pass here.
			loops = Math.Max(1, p_parms.loops);
		}

		// The tweener stops playing on its own and plays when the sequence reaches it.
		public void Append(Tweener p_twMember)
		{
			HOTween.Remove(p_twMember);
			items.Add(p_twMember);
		}

		public void Play()
		{
			HOTween.Play(this);
		}

		float ITweenItem.Step(float dt)
		{
			while (items.Count > 0)
			{
				if (index >= items.Count)
				{
					if (++loopsDone >= loops)
						return dt;
					index = 0;
					foreach (Tweener t in items)
						t.Restart();
				}
				Tweener cur = items[index];
				float left = ((ITweenItem)cur).Step(dt);
				if (left < 0)
					return -1;
				if (cur.killed)
					items.Remove(cur);
				else
					index++;
				dt = left;
			}
			return dt;
		}

		void ITweenItem.Kill(object p_target)
		{
			for (int i = items.Count - 1; i >= 0; i--)
			{
				if (!ReferenceEquals(items[i].target, p_target))
					continue;
				items[i].killed = true;
				items.RemoveAt(i);
				if (i < index)
					index--;
			}
		}
	}

	// A field or property (any access level, also of base classes) of the tweened object.
	internal class Member
	{
		const BindingFlags FLAGS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		public string name;
		public Type type;
		object target;
		FieldInfo field;
		PropertyInfo property;

		public static Member Find(object p_target, string p_name)
		{
			for (Type t = p_target.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(p_name, FLAGS);
				PropertyInfo p = f == null ? t.GetProperty(p_name, FLAGS) : null;
				if (f != null || p != null)
					return new Member { name = p_name, target = p_target, field = f, property = p, type = f != null ? f.FieldType : p.PropertyType };
			}
			return null;
		}

		public object Get()
		{
			return field != null ? field.GetValue(target) : property.GetValue(target, null);
		}

		public void Set(object v)
		{
			if (field != null)
				field.SetValue(target, v);
			else
				property.SetValue(target, v, null);
		}
	}

	// Tweened values as components: float/int [v], Vector2 [x,y], Vector3 [x,y,z], Color [r,g,b,a].
	internal static class Values
	{
		/// <summary>
		/// Only float, int, Vector2, Vector3 and Color are handled here; HOTween also tweens types
		/// such as Quaternion, Rect and string, which throw an ArgumentException in this stub.
		/// </summary>
		public static float[] ToArray(object v)
		{
			if (v is float) return new float[] { (float)v };
			if (v is int) return new float[] { (int)v };
			if (v is Vector2) { Vector2 a = (Vector2)v; return new float[] { a.x, a.y }; }
			if (v is Vector3) { Vector3 a = (Vector3)v; return new float[] { a.x, a.y, a.z }; }
			if (v is Color) { Color a = (Color)v; return new float[] { a.r, a.g, a.b, a.a }; }
			throw new ArgumentException("HOTween: cannot tween a value of type " + (v == null ? "null" : v.GetType().Name));
		}

		public static object FromArray(float[] a, Type t)
		{
			if (t == typeof(float)) return a[0];
			if (t == typeof(int)) return (int)Math.Round(a[0]);
			if (t == typeof(Vector2)) return new Vector2(a[0], a[1]);
			if (t == typeof(Vector3)) return new Vector3(a[0], a[1], a[2]);
			if (t == typeof(Color)) return new Color(a[0], a[1], a[2], a[3]);
			throw new ArgumentException("HOTween: cannot tween a member of type " + t.Name);
		}
	}
}
