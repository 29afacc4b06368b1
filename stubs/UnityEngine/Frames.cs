// Stand-in for the Unity engine's player loop and scene manager: the frame driver the host and tests call
// (fixed 1/30 s frames), scene registry and loading, prefabs, messages found by name, Invoke, coroutines,
// Destroy at the end of the frame and Instantiate's deep copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Frames
	{
		public const float DeltaTime = 1f / 30f;

		// raised every frame after Update, with deltaTime (the tween library runs here)
		public static event Action<float> Tweens;

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Component> components = new List<Component>();	// creation order
		internal static readonly List<Object> pendingDestroys = new List<Object>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static bool building;
		internal static double now;
		internal static int loadedLevel = -1;
		internal static string loadedLevelName = "";

		static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
		static int pendingLoad = -1;
		static readonly List<AsyncOperation> pendingOps = new List<AsyncOperation>();

		internal sealed class Invocation
		{
			internal readonly MonoBehaviour target;
			internal readonly string method;
			internal double at;
			internal readonly float rate;	// < 0: once
			internal Invocation(MonoBehaviour target, string method, double at, float rate) { this.target = target; this.method = method; this.at = at; this.rate = rate; }
		}

		public static void RegisterScene(string name, Action build) { scenes.Add(new KeyValuePair<string, Action>(name, build)); }

		public static void Start(string firstScene)
		{
			int index = SceneIndex(firstScene);
			if (index < 0) throw new ArgumentException("Scene '" + firstScene + "' is not registered");
			LoadNow(index, false);
		}

		public static void Run(float seconds)
		{
			int frames = (int)Math.Ceiling(seconds / DeltaTime - 1e-3);
			for (int i = 0; i < frames; i++) Step();
		}

		public static GameObject MakePrefab(GameObject root)
		{
			root.prefab = true;
			foreach (Transform child in root.transform) MakePrefab(child.gameObject);
			return root;
		}

		// OnApplicationQuit to every running behaviour (the host calls it on `quit`)
		public static void Quit()
		{
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour mb && Runs(mb)) Call(mb, "OnApplicationQuit", null);
		}

		/// <summary>
		/// Step never sends FixedUpdate, which Unity calls on its fixed physics step before Update.
		/// </summary>
		public static void Step()
		{
			now += DeltaTime;
			Input.NextFrame();
			Component[] snapshot = components.ToArray();
			foreach (Component c in snapshot)
				if (c is MonoBehaviour mb && !mb.started && Runs(mb)) { mb.started = true; Call(mb, "Start", null); }
			foreach (Component c in snapshot)
				if (c is Rigidbody rb && rb.Alive && rb.gameObject.activeInHierarchy && !rb.gameObject.prefab) rb.Fall(DeltaTime);
			foreach (Component c in snapshot)
				if (c is MonoBehaviour mb && mb.started && Runs(mb)) Call(mb, "Update", null);
			try { if (Tweens != null) Tweens(DeltaTime); }
			catch (Exception e) { Report(e); }
			foreach (Invocation inv in invokes.ToArray())
			{
				if (!invokes.Contains(inv)) continue;
				if (!inv.target.Alive) { invokes.Remove(inv); continue; }
				if (inv.at > now + 1e-6 || !Runs(inv.target)) continue;
				if (inv.rate < 0) invokes.Remove(inv); else inv.at += inv.rate;
				if (!Call(inv.target, inv.method, null))
					Debug.LogError("Trying to Invoke method: " + inv.target.GetType().Name + "." + inv.method + " couldn't be called.");
			}
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (!coroutines.Contains(co)) continue;
				if (!co.owner.Alive || !co.owner.gameObject.activeInHierarchy) { coroutines.Remove(co); continue; }
				// A disabled owner pauses its coroutine here. In Unity, disabling a behaviour
				// leaves its coroutines running, and only deactivating or destroying its object
				// stops them.
				if (co.resumeAt > now + 1e-6 || !co.owner.enabled) continue;
				StepCoroutine(co);
			}
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour mb && mb.started && Runs(mb)) Call(mb, "LateUpdate", null);
			while (pendingDestroys.Count > 0)
			{
				Object[] list = pendingDestroys.ToArray();
				pendingDestroys.Clear();
				foreach (Object o in list) DestroyNow(o);
			}
			if (pendingLoad >= 0)
			{
				int index = pendingLoad;
				pendingLoad = -1;
				LoadNow(index, true);
			}
		}

		internal static AsyncOperation RequestLoad(string name)
		{
			int index = SceneIndex(name);
			if (index < 0)
			{
				Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return null;
			}
			pendingLoad = index;
			AsyncOperation op = new AsyncOperation();
			pendingOps.Add(op);
			return op;
		}

		static int SceneIndex(string name) { return scenes.FindIndex(s => s.Key == name); }

		static void LoadNow(int index, bool levelWasLoaded)
		{
			foreach (GameObject go in objects.ToArray())
				if (go.Alive && !go.prefab && !go.kept && go.transform.parent == null) DestroyNow(go);
			loadedLevel = index;
			loadedLevelName = scenes[index].Key;
			building = true;
			try { scenes[index].Value(); }
			catch (Exception e) { Report(e); }
			finally { building = false; }
			foreach (Component c in components.ToArray())
				if (!c.awoken && c.Alive && !c.gameObject.prefab && c.gameObject.activeInHierarchy) Awaken(c);
			if (levelWasLoaded)
				foreach (Component c in components.ToArray())
					if (c is MonoBehaviour mb && Runs(mb)) Call(mb, "OnLevelWasLoaded", new object[] { index });
			foreach (AsyncOperation op in pendingOps) op.done = true;
			pendingOps.Clear();
		}

		internal static bool Runs(MonoBehaviour mb)
		{
			return mb.awoken && mb.Alive && mb.enabled && !mb.gameObject.prefab && mb.gameObject.activeInHierarchy;
		}

		// ---- components and messages ----

		internal static Component Attach(GameObject go, Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.go = go;
			go.comps.Add(c);
			components.Add(c);
			return c;
		}

		/// <summary>
		/// Only Awake is sent here, while Unity follows Awake with OnEnable for each enabled
		/// behaviour.
		/// </summary>
		internal static void Awaken(Component c)
		{
			if (c.awoken) return;
			c.awoken = true;
			if (c is MonoBehaviour) Call(c, "Awake", null);
			else if (c is AudioSource source && source.playOnAwake && source.clip != null) source.Play();
		}

		// Awake for components that were waiting for their object to become active
		internal static void AwakenActivated(GameObject go)
		{
			if (building || go.prefab || !go.activeInHierarchy) return;
			foreach (Component c in go.comps.ToArray()) if (c.Alive) Awaken(c);
			foreach (Transform child in go.transform) AwakenActivated(child.gameObject);
		}

		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

		// the method of that name on the class or the nearest base class declaring one, at any access level
		static MethodInfo FindMethod(Type type, string name, int argCount)
		{
			var key = (type, name, argCount);
			MethodInfo found;
			if (methods.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (m.Name != name) continue;
					int n = m.GetParameters().Length;
					if (n == argCount) { found = m; break; }
					if (n == 0 && found == null) found = m;
				}
			}
			methods[key] = found;
			return found;
		}

		internal static bool Call(Component target, string name, object[] args)
		{
			MethodInfo m = FindMethod(target.GetType(), name, args == null ? 0 : args.Length);
			if (m == null) return false;
			try { m.Invoke(target, m.GetParameters().Length == 0 ? null : args); }
			catch (TargetInvocationException e) { Report(e.InnerException); }
			return true;
		}

		internal static void Send(GameObject go, string name, object[] args)
		{
			bool received = false;
			foreach (Component c in go.comps.ToArray())
				if (c is MonoBehaviour && c.Alive) received |= Call(c, name, args);
			if (!received) Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		// an exception inside a message is logged and the frame goes on, as in the engine
		internal static void Report(Exception e)
		{
			Console.WriteLine("ERROR: " + e.GetType().Name + ": " + e.Message);
			Console.Error.WriteLine(e);
		}

		internal static void StepCoroutine(Coroutine co)
		{
			bool more;
			try { more = co.routine.MoveNext(); }
			catch (Exception e) { Report(e); more = false; }
			if (!more) { coroutines.Remove(co); return; }
			co.resumeAt = now + DeltaTime / 2;	// null, WWW: the next frame
		}

		// ---- destroy ----

		internal static void DestroyNow(Object o)
		{
			GameObject go = o as GameObject;
			if (go != null)
			{
				if (go.destroyed) return;
				List<GameObject> tree = new List<GameObject>();
				Collect(go, tree);
				// Only OnDestroy is sent here, while Unity first sends OnDisable to the enabled
				// behaviours of active objects.
				foreach (GameObject g in tree)
					foreach (Component c in g.comps.ToArray())
						if (c.awoken && !c.destroyed && c is MonoBehaviour) Call(c, "OnDestroy", null);
				go.transform.Detach();
				foreach (GameObject g in tree)
				{
					g.destroyed = true;
					objects.Remove(g);
					foreach (Component c in g.comps) { c.destroyed = true; components.Remove(c); }
				}
				return;
			}
			Component comp = o as Component;
			// A Transform is skipped silently here, whereas Unity logs an error and keeps it.
			if (comp == null || comp.destroyed || comp is Transform) return;
			if (comp.awoken && comp is MonoBehaviour) Call(comp, "OnDestroy", null);
			comp.destroyed = true;
			comp.gameObject.comps.Remove(comp);
			components.Remove(comp);
		}

		static void Collect(GameObject go, List<GameObject> tree)
		{
			tree.Add(go);
			foreach (Transform child in go.transform.children) Collect(child.gameObject, tree);
		}

		// ---- serialization: Instantiate's copy and AddComponent's empty lists ----

		static bool Serialized(FieldInfo f)
		{
			// A public field marked NonSerialized still counts here, though Unity's serializer
			// skips it.
			return !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), false))
				&& !typeof(Delegate).IsAssignableFrom(f.FieldType);
		}

		static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for (Type t = type; t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (Serialized(f)) yield return f;
		}

		// null List/array fields become empty, as the engine's serializer leaves them
		internal static void FillSerializedDefaults(Component c)
		{
			foreach (FieldInfo f in SerializedFields(c.GetType()))
			{
				if (f.GetValue(c) != null) continue;
				if (f.FieldType.IsArray) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
				else if (IsList(f.FieldType)) f.SetValue(c, Activator.CreateInstance(f.FieldType));
			}
		}

		static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

		internal static Object Instantiate(Object original)
		{
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null) throw new ArgumentException("The Object you want to instantiate is null.");
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<Component> originals = new List<Component>();
			GameObject copy = CloneTree(source, null, map, originals);
			copy.name = source.name + "(Clone)";
			copy.transform.lp = source.transform.position;
			copy.transform.lr = source.transform.rotation;
			foreach (Component c in originals)
			{
				Component d = (Component)map[c];
				foreach (FieldInfo f in SerializedFields(c.GetType()))
				{
					object value;
					if (TryCopy(f.GetValue(c), map, out value)) f.SetValue(d, value);
				}
				FillSerializedDefaults(d);
			}
			if (!building) AwakenActivated(copy);
			return map[original];
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<Component> originals)
		{
			GameObject go = new GameObject(source.name);
			go.layer = source.layer;
			go.tag = source.tag;
			go.activeSelf = source.activeSelf;
			map[source] = go;
			map[source.transform] = go.transform;
			Transform t = go.transform;
			t.parent = parent;
			t.lp = source.transform.lp;
			t.lr = source.transform.lr;
			t.ls = source.transform.ls;
			foreach (Component c in source.comps)
			{
				if (c is Transform) continue;
				map[c] = Attach(go, c.GetType());
				originals.Add(c);
			}
			foreach (Transform child in source.transform.children) CloneTree(child.gameObject, t, map, originals);
			return go;
		}

		static bool TryCopy(object value, Dictionary<Object, Object> map, out object copy)
		{
			copy = value;
			if (value == null) return true;
			Object o = value as Object;
			if (!ReferenceEquals(o, null)) { Object mapped; if (map.TryGetValue(o, out mapped)) copy = mapped; return true; }
			Type t = value.GetType();
			if (t.IsValueType || value is string) return true;
			if (value is Array array)
			{
				Array a = Array.CreateInstance(t.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) { object e; TryCopy(array.GetValue(i), map, out e); a.SetValue(e, i); }
				copy = a;
				return true;
			}
			if (IsList(t))
			{
				IList list = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)value) { object e; TryCopy(item, map, out e); list.Add(e); }
				copy = list;
				return true;
			}
			// Custom classes marked Serializable also end up here, so the clone keeps its own
			// initializer; Unity's serializer deep-copies them instead.
			return false;	// not serialized by the engine: the copy keeps its own initializer
		}
	}
}
