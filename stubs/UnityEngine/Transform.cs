// Stand-in for the Unity engine's Transform: local pose, parenting that keeps the world pose, world/local
// conversions and the child list.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Vector3 lp;
		internal Quaternion lr = Quaternion.identity;
		internal Vector3 ls = Vector3.one;
		Transform par;
		internal readonly List<Transform> children = new List<Transform>();

		public Transform parent
		{
			get { return par; }
			set
			{
				Vector3 wp = position, wsc = lossyScale;
				Quaternion wr = rotation;
				if (par != null) par.children.Remove(this);
				par = value;
				if (par != null) par.children.Add(this);
				position = wp;
				rotation = wr;
				Vector3 ps = par != null ? par.lossyScale : Vector3.one;
				ls = new Vector3(Div(wsc.x, ps.x, ls.x), Div(wsc.y, ps.y, ls.y), Div(wsc.z, ps.z, ls.z));
			}
		}

		// unparent without touching the pose (destroyed objects)
		internal void Detach() { if (par != null) par.children.Remove(this); par = null; }

		public Transform root { get { return par == null ? this : par.root; } }

		public Vector3 localPosition { get { return lp; } set { lp = value; } }
		public Quaternion localRotation { get { return lr; } set { lr = value; } }
		public Vector3 localScale { get { return ls; } set { ls = value; } }
		public Vector3 localEulerAngles { set { lr = Quaternion.Euler(value); } }

		public Vector3 position
		{
			get { return par == null ? lp : par.TransformPoint(lp); }
			set { lp = par == null ? value : par.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return par == null ? lr : par.rotation * lr; }
			set { lr = par == null ? value : Quaternion.Inverse(par.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

		internal Vector3 lossyScale { get { return par == null ? ls : Vector3.Scale(par.lossyScale, ls); } }

		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public void Rotate(Vector3 eulerAngles) { lr = lr * Quaternion.Euler(eulerAngles); }

		// the engine's old overload: turns by `angle` radians about the world axis through the transform's position
		public void RotateAround(Vector3 axis, float angle) { rotation = Quaternion.AngleAxis(angle * Mathf.Rad2Deg, axis) * rotation; }

		public Vector3 TransformPoint(Vector3 p)
		{
			p = lp + lr * Vector3.Scale(ls, p);
			return par == null ? p : par.TransformPoint(p);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (par != null) p = par.InverseTransformPoint(p);
			return Unscale(Quaternion.Inverse(lr) * (p - lp));
		}

		// world vector (direction with length) into local space, scale included
		internal Vector3 InverseTransformVector(Vector3 v)
		{
			if (par != null) v = par.InverseTransformVector(v);
			return Unscale(Quaternion.Inverse(lr) * v);
		}

		Vector3 Unscale(Vector3 v) { return new Vector3(Div(v.x, ls.x, 0), Div(v.y, ls.y, 0), Div(v.z, ls.z, 0)); }
		static float Div(float a, float b, float whenZero) { return b == 0 ? whenZero : a / b; }

		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }

		public Transform Find(string name)
		{
			// Only direct children whose names match whole are found here, while Unity's
			// Transform.Find treats a '/' in the name as a path down through descendants.
			foreach (Transform child in children) if (child.name == name) return child;
			return null;
		}
		public Transform FindChild(string name) { return Find(name); }

		public IEnumerator GetEnumerator() { return new List<Transform>(children).GetEnumerator(); }
	}
}
