// Stand-in for the Unity engine's built-in components: Camera, Collider, BoxCollider, Renderer, Rigidbody, Light,
// and for its physics queries: Physics.Raycast against oriented box colliders, Ray, RaycastHit, LayerMask.
using System;

namespace UnityEngine
{
	// orthographic: rays run along the camera's forward axis
	public class Camera : Behaviour
	{
		public float orthographicSize = 5;		// half the view height in world units
		public int cullingMask = -1;

		// first enabled camera on an active object tagged "MainCamera"
		public static Camera main
		{
			get
			{
				foreach (Camera cam in (Camera[])FindObjectsOfType(typeof(Camera)))
					if (cam.enabled && cam.gameObject.tag == "MainCamera") return cam;
				return null;
			}
		}
		public static Camera mainCamera { get { return main; } }

		float UnitsPerPixel { get { return 2 * orthographicSize / Screen.height; } }

		public Ray ScreenPointToRay(Vector3 p)
		{
			Transform t = transform;
			float dx = p.x - Screen.width / 2f, dy = p.y - Screen.height / 2f;
			return new Ray(t.position + t.right * (dx * UnitsPerPixel) + t.up * (dy * UnitsPerPixel), t.forward);
		}

		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			Transform t = transform;
			Vector3 d = w - t.position;
			float x = Vector3.Dot(d, t.right), y = Vector3.Dot(d, t.up), z = Vector3.Dot(d, t.forward);
			return new Vector3(Screen.width / 2f + x / UnitsPerPixel, Screen.height / 2f + y / UnitsPerPixel, z);
		}
	}

	public class Renderer : Component
	{
		[SerializeField] bool m_Enabled = true;
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
	}

	public class Collider : Component
	{
		[SerializeField] bool m_Enabled = true;
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		// distance along the ray (unit direction) to the box, or -1; a ray starting inside does not hit
		internal float Intersect(Vector3 origin, Vector3 direction)
		{
			Transform t = transform;
			Vector3 scale = t.lossyScale;
			if (scale.x == 0 || scale.y == 0 || scale.z == 0) return -1;
			Vector3 o = t.InverseTransformPoint(origin) - center;
			Vector3 d = t.InverseTransformVector(direction);
			float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z };
			float[] hs = { Math.Abs(size.x) / 2, Math.Abs(size.y) / 2, Math.Abs(size.z) / 2 };
			if (Math.Abs(o.x) <= hs[0] && Math.Abs(o.y) <= hs[1] && Math.Abs(o.z) <= hs[2]) return -1;
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(ds[i]) < 1e-9f)
				{
					if (Math.Abs(os[i]) > hs[i]) return -1;
					continue;
				}
				float t1 = (-hs[i] - os[i]) / ds[i], t2 = (hs[i] - os[i]) / ds[i];
				tmin = Math.Max(tmin, Math.Min(t1, t2));
				tmax = Math.Min(tmax, Math.Max(t1, t2));
			}
			return tmin <= tmax && tmin >= 0 ? tmin : -1;
		}
	}

	// falls under gravity; nothing else collides here
	public class Rigidbody : Component
	{
		Vector3 velocity;

		internal void Fall(float dt)
		{
			velocity += new Vector3(0, -9.81f, 0) * dt;
			transform.position += velocity * dt;
		}
	}

	public class Light : Behaviour { }

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public Transform transform;
	}

	public struct LayerMask
	{
		int mask;
		public int value { get { return mask; } }
		public static implicit operator int(LayerMask m) { return m.mask; }
		public static implicit operator LayerMask(int i) { LayerMask m = new LayerMask(); m.mask = i; return m; }

		// the project's one named user layer
		public static int NameToLayer(string name) { return name == "Interface" ? 8 : -1; }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);	// every layer but "Ignore Raycast"

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance)
		{
			return Raycast(new Ray(origin, direction), out hit, distance, DefaultRaycastLayers);
		}

		public static bool Raycast(Ray ray, out RaycastHit hit) { return Raycast(ray, out hit, Mathf.Infinity, DefaultRaycastLayers); }

		// nearest enabled box collider of an active object within distance and layer mask
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance, int layerMask)
		{
			hit = new RaycastHit();
			float best = float.PositiveInfinity;
			foreach (Component c in Frames.components)
			{
				BoxCollider box = c as BoxCollider;
				if (box == null || !box.enabled || !box.Alive || box.gameObject.prefab || !box.gameObject.activeInHierarchy) continue;
				if ((layerMask & (1 << box.gameObject.layer)) == 0) continue;
				float d = box.Intersect(ray.origin, ray.direction);
				if (d < 0 || d > distance || d >= best) continue;
				best = d;
				hit.transform = box.transform;
				hit.point = ray.origin + ray.direction * d;
			}
			return hit.transform != null;
		}
	}
}
