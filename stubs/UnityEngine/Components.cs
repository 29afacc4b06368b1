// Stand-in for the Unity engine's built-in components: Camera, Collider, BoxCollider, Renderer, Rigidbody, Light,
// and for its physics queries: Physics.Raycast against oriented box colliders, Ray, RaycastHit, LayerMask.
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public bool orthographic = true;		// orthographic unless told otherwise
		public float orthographicSize = 5;		// half the view height in world units
		public float fieldOfView = 60;			// vertical, degrees (perspective cameras)
		public int cullingMask = -1;

		// first enabled camera on an active object tagged "MainCamera"
		public static Camera main
		{
			get
			{
				foreach (Camera cam in (Camera[])FindObjectsOfType(typeof(Camera)))
					if (cam.enabled && cam.tag == "MainCamera") return cam;
				return null;
			}
		}
		public static Camera mainCamera { get { return main; } }

		float UnitsPerPixel { get { return 2 * orthographicSize / Screen.height; } }
		float TanHalfFov { get { return (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2); } }

		public Ray ScreenPointToRay(Vector3 p)
		{
			Transform t = transform;
			float dx = p.x - Screen.width / 2f, dy = p.y - Screen.height / 2f;
			if (orthographic)
				return new Ray(t.position + t.right * (dx * UnitsPerPixel) + t.up * (dy * UnitsPerPixel), t.forward);
			float k = TanHalfFov / (Screen.height / 2f);
			return new Ray(t.position, t.forward + t.right * (dx * k) + t.up * (dy * k));
		}

		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			Transform t = transform;
			Vector3 d = w - t.position;
			float x = Vector3.Dot(d, t.right), y = Vector3.Dot(d, t.up), z = Vector3.Dot(d, t.forward);
			float perPixel = orthographic ? UnitsPerPixel : z * TanHalfFov / (Screen.height / 2f);
			return new Vector3(Screen.width / 2f + x / perPixel, Screen.height / 2f + y / perPixel, z);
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
		public Vector3 velocity;
		public bool useGravity = true;
		public bool isKinematic;

		internal void Fall(float dt)
		{
			if (isKinematic) return;
			if (useGravity) velocity += new Vector3(0, -9.81f, 0) * dt;
			transform.position += velocity * dt;
		}
	}

	public class Light : Behaviour
	{
		public Color color = Color.white;
		public float intensity = 1;
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
		public Vector3 GetPoint(float distance) { return origin + direction * distance; }
		public override string ToString() { return "Origin: " + origin + ", Dir: " + direction; }
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
		public Collider collider;
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public struct LayerMask
	{
		int mask;
		public int value { get { return mask; } set { mask = value; } }
		public static implicit operator int(LayerMask m) { return m.mask; }
		public static implicit operator LayerMask(int i) { LayerMask m = new LayerMask(); m.mask = i; return m; }

		public static int NameToLayer(string name)
		{
			switch (name)
			{
				case "Default": return 0;
				case "TransparentFX": return 1;
				case "Ignore Raycast": return 2;
				case "Water": return 4;
				case "UI": return 5;
				case "Interface": return 8;
				default: return -1;
			}
		}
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
			Vector3 dir = ray.direction.normalized;
			foreach (Component c in Frames.components)
			{
				BoxCollider box = c as BoxCollider;
				if (box == null || !box.enabled || !box.Alive || box.gameObject.prefab || !box.gameObject.activeInHierarchy) continue;
				if ((layerMask & (1 << box.gameObject.layer)) == 0) continue;
				float d = box.Intersect(ray.origin, dir);
				if (d < 0 || d > distance || d >= best) continue;
				best = d;
				hit.collider = box;
				hit.distance = d;
				hit.point = ray.origin + dir * d;
			}
			return hit.collider != null;
		}
	}
}
