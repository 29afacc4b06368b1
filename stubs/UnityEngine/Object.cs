// Stand-in for the Unity engine's object model: Object (fake null, Destroy, Instantiate, Find), GameObject,
// Component, Behaviour, MonoBehaviour and the serialization attributes.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	// the engine's error for a destroyed object's members: the game catches it; nothing here throws it
	public class MissingReferenceException : Exception { }

	public class Object
	{
		string _name = "";
		internal bool destroyed;

		public string name { get { return GetName(); } set { SetName(value); } }
		internal virtual string GetName() { return _name; }
		internal virtual void SetName(string value) { _name = value; }
		internal virtual bool Alive { get { return !destroyed; } }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = ReferenceEquals(a, null) || !a.Alive;
			bool bNull = ReferenceEquals(b, null) || !b.Alive;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }

		public override string ToString() { return Alive ? name + " (" + GetType().FullName + ")" : "null"; }

		public static void Destroy(Object obj) { if (!ReferenceEquals(obj, null)) Frames.pendingDestroys.Add(obj); }
		public static void DestroyImmediate(Object obj) { if (!ReferenceEquals(obj, null)) Frames.DestroyNow(obj); }

		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.kept = true;
		}

		public static Object Instantiate(Object original) { return Frames.Instantiate(original); }

		public static Object FindObjectOfType(Type type)
		{
			Array found = FindObjectsOfType(type);
			return found.Length > 0 ? (Object)found.GetValue(0) : null;
		}

		// live objects only: never prefabs, never destroyed, never inactive; the array is of the asked type
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			if (type.IsAssignableFrom(typeof(GameObject)))
				foreach (GameObject go in Frames.objects)
					if (go.Alive && !go.prefab && go.activeInHierarchy) found.Add(go);
			foreach (Component c in Frames.components)
				if (type.IsInstanceOfType(c) && c.Alive && !c.gameObject.prefab && c.gameObject.activeInHierarchy) found.Add(c);
			Type element = typeof(Object).IsAssignableFrom(type) ? type : typeof(Object);
			Array result = Array.CreateInstance(element, found.Count);
			for (int i = 0; i < found.Count; i++) result.SetValue(found[i], i);
			return (Object[])result;
		}
	}

	public enum PrimitiveType { Cube }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> comps = new List<Component>();
		internal bool activeSelf = true;
		internal bool prefab, kept;
		/// <summary>
		/// Any int is accepted here, while Unity allows only layers 0 to 31 and reports an error
		/// for others.
		/// </summary>
		public int layer;
		/// <summary>
		/// A plain field here takes any string, while Unity's tag property throws when the tag is
		/// not defined in the project's tag list.
		/// </summary>
		public string tag = "Untagged";
		public Transform transform { get; private set; }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			Frames.objects.Add(this);
			transform = (Transform)Frames.Attach(this, typeof(Transform));
		}

		public GameObject gameObject { get { return this; } }

		// self-active flag (the engine's old `active`); messages also need every parent active
		public bool active
		{
			get { return activeSelf; }
			set { activeSelf = value; if (value) Frames.AwakenActivated(this); }
		}

		public void SetActiveRecursively(bool state)
		{
			activeSelf = state;
			foreach (Transform child in transform) child.gameObject.SetActiveRecursively(state);
			if (state) Frames.AwakenActivated(this);
		}

		internal bool activeInHierarchy
		{
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			Component c = Frames.Attach(this, type);
			Frames.FillSerializedDefaults(c);
			if (!Frames.building && !prefab && activeInHierarchy) Frames.Awaken(c);
			return c;
		}

		/// <summary>
		/// Only Component types can be asked for here; Unity's generic GetComponent also takes
		/// interface types.
		/// </summary>
		public T GetComponent<T>() where T : Component
		{
			foreach (Component c in comps) if (c is T) return (T)c;
			return null;
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public void SendMessage(string methodName) { Frames.Send(this, methodName, null); }
		public void SendMessage(string methodName, object value) { Frames.Send(this, methodName, new object[] { value }); }

		public static GameObject Find(string name)
		{
			// Names are matched whole here, while Unity's GameObject.Find treats a '/' in the name
			// as a path through the hierarchy.
			foreach (GameObject go in Frames.objects)
				if (go.name == name && go.Alive && !go.prefab && go.activeInHierarchy) return go;
			return null;
		}

		// the cube: a 1x1x1 box collider and a renderer
		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			// Unity's cube also carries a MeshFilter, which is not added here.
			GameObject go = new GameObject(type.ToString());
			go.AddComponent<BoxCollider>();
			go.AddComponent<Renderer>();
			return go;
		}
	}

	public class Component : Object
	{
		internal GameObject go;
		internal bool awoken;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		internal override string GetName() { return go.name; }
		internal override void SetName(string value) { go.name = value; }
		internal override bool Alive { get { return !destroyed && go != null && !go.destroyed; } }

		public T GetComponent<T>() where T : Component { return go.GetComponent<T>(); }
		public Collider collider { get { return go.GetComponent<Collider>(); } }
	}

	public class Behaviour : Component
	{
		[SerializeField] bool m_Enabled = true;
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public void Invoke(string methodName, float time) { Frames.invokes.Add(new Frames.Invocation(this, methodName, Frames.now + time, -1)); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { Frames.invokes.Add(new Frames.Invocation(this, methodName, Frames.now + time, repeatRate)); }
		public void CancelInvoke() { Frames.invokes.RemoveAll(i => i.target == this); }
		public void CancelInvoke(string methodName) { Frames.invokes.RemoveAll(i => i.target == this && i.method == methodName); }

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine co = new Coroutine(this, routine);
			Frames.coroutines.Add(co);
			Frames.StepCoroutine(co);
			return co;
		}
	}

	public sealed class Coroutine
	{
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		internal double resumeAt;
		internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; this.routine = routine; }
	}
}
