// Stand-in replacement for the HOTween tween library: the plugins (one axis of a Vector3, integer steps,
// a path through points). PlugVector3X/Y live in Holoville.HOTween because TimeController uses them
// with only `using Holoville.HOTween;`.
using System;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween.Plugins.Core;

namespace Holoville.HOTween.Plugins.Core
{
	// Base of every plugin: works on a value split into components (see Values).
	public abstract class ABSTweenPlugin
	{
		internal float[] startVal, endVal;

		// The tween's end value, given the member's value when the tween starts.
		internal abstract float[] Goal(float[] current);

		internal virtual void Begin(float[] current, bool isFrom)
		{
			float[] goal = Goal(current);
			startVal = isFrom ? goal : current;
			endVal = isFrom ? current : goal;
		}

		// Writes into v (the member's current components) the value at eased fraction e.
		internal virtual void Apply(float[] v, float e, object target, string propName)
		{
			for (int i = 0; i < v.Length && i < startVal.Length; i++)
				v[i] = startVal[i] + (endVal[i] - startVal[i]) * e;
		}
	}

	// A plain end value given to TweenParms.Prop.
	internal class PlugValue : ABSTweenPlugin
	{
		readonly object value;

		public PlugValue(object p_endVal)
		{
			value = p_endVal;
		}

		internal override float[] Goal(float[] current)
		{
			return Values.ToArray(value);
		}
	}

	// Moves only one component of a Vector3; the others keep whatever they are (other tweens may move them).
	public abstract class PlugVector3Axis : ABSTweenPlugin
	{
		readonly int axis;
		readonly float value;

		protected PlugVector3Axis(int p_axis, float p_endVal)
		{
			axis = p_axis;
			value = p_endVal;
		}

		internal override float[] Goal(float[] current)
		{
			float[] goal = (float[])current.Clone();
			goal[axis] = value;
			return goal;
		}

		internal override void Apply(float[] v, float e, object target, string propName)
		{
			v[axis] = startVal[axis] + (endVal[axis] - startVal[axis]) * e;
		}
	}
}

namespace Holoville.HOTween
{
	public class PlugVector3X : PlugVector3Axis
	{
		public PlugVector3X(float p_endVal) : base(0, p_endVal) { }
	}

	public class PlugVector3Y : PlugVector3Axis
	{
		public PlugVector3Y(float p_endVal) : base(1, p_endVal) { }
	}
}

namespace Holoville.HOTween.Plugins
{
	public class PlugVector3Z : PlugVector3Axis
	{
		public PlugVector3Z(float p_endVal) : base(2, p_endVal) { }
	}

	// Moves in whole steps; works on int or float members.
	public class PlugInt : ABSTweenPlugin
	{
		readonly float value;

		public PlugInt(float p_endVal)
		{
			value = p_endVal;
		}

		internal override float[] Goal(float[] current)
		{
			return new float[] { value };
		}

		internal override void Apply(float[] v, float e, object target, string propName)
		{
			base.Apply(v, e, target, propName);
			v[0] = (float)Math.Round(v[0]);
		}
	}

	// Moves a Vector3 along straight lines from its value at the start through each point, at even speed
	// along the whole path. With OrientToPath a Transform target faces the direction of motion.
	public class PlugVector3Path : ABSTweenPlugin
	{
		readonly Vector3[] points;
		bool orient;
		List<Vector3> path;
		float[] lengths;
		float total;

		public PlugVector3Path(Vector3[] p_path)
		{
			points = p_path;
		}

		public PlugVector3Path OrientToPath()
		{
			orient = true;
			return this;
		}

		internal override float[] Goal(float[] current)
		{
			return Values.ToArray(points[points.Length - 1]);
		}

		internal override void Begin(float[] current, bool isFrom)
		{
			base.Begin(current, isFrom);
			path = new List<Vector3>();
			path.Add(new Vector3(current[0], current[1], current[2]));
			path.AddRange(points);
			if (isFrom)
				path.Reverse();
			lengths = new float[path.Count - 1];
			total = 0;
			for (int i = 0; i < lengths.Length; i++)
			{
				lengths[i] = Vector3.Distance(path[i], path[i + 1]);
				total += lengths[i];
			}
		}

		internal override void Apply(float[] v, float e, object target, string propName)
		{
			if (lengths.Length == 0)
				return;
			// Find the segment at distance e * total (overshooting eases stay on the first/last segment).
			float d = e * total;
			int seg = 0;
			while (seg < lengths.Length - 1 && d > lengths[seg])
			{
				d -= lengths[seg];
				seg++;
			}
			Vector3 dir = path[seg + 1] - path[seg];
			Vector3 pos = lengths[seg] > 0 ? path[seg] + dir * (d / lengths[seg]) : path[seg + 1];
			v[0] = pos.x;
			v[1] = pos.y;
			v[2] = pos.z;
			Transform t = target as Transform;
			if (orient && t != null && dir.sqrMagnitude > 1e-10f)
			{
				if (propName == "localPosition")
					t.localRotation = Quaternion.LookRotation(dir);
				else
					t.rotation = Quaternion.LookRotation(dir);
			}
		}
	}
}
