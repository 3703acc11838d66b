// Stand-in for Unity's colliders and ray casts: no simulation; a ray hits the nearest enabled, active collider whose world bounds it crosses.
using System;

namespace UnityEngine
{
	public struct Ray
	{
		Vector3 m_Direction;

		public Vector3 origin;

		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; m_Direction = direction.normalized; }

		public Vector3 direction { get { return m_Direction; } set { m_Direction = value.normalized; } }

		public Vector3 GetPoint(float distance) { return origin + m_Direction * distance; }
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;
		public float distance;
	}

	/// <summary>An axis-aligned box in world space.</summary>
	public struct Bounds
	{
		public Vector3 center;
		public Vector3 extents;

		public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }

		public Vector3 min { get { return center - extents; } }
		public Vector3 max { get { return center + extents; } }

		/// <summary>The slab test: whether the ray enters the box, and at what distance.</summary>
		public bool IntersectRay(Ray ray, out float distance)
		{
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			Vector3 a = min, b = max, o = ray.origin, d = ray.direction;
			float[] oa = { o.x, o.y, o.z }, da = { d.x, d.y, d.z }, lo = { a.x, a.y, a.z }, hi = { b.x, b.y, b.z };
			distance = 0f;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(da[i]) < 1e-8f)
				{
					if (oa[i] < lo[i] || oa[i] > hi[i]) return false;
					continue;
				}
				float t1 = (lo[i] - oa[i]) / da[i], t2 = (hi[i] - oa[i]) / da[i];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
			}
			if (far < near || far < 0f) return false;
			distance = Math.Max(near, 0f);
			return true;
		}
	}

	public class Collider : Component
	{
		bool m_Enabled = true;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

		internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }

		internal virtual Vector3 LocalSize { get { return Vector3.zero; } }

		/// <summary>The world box around the collider's local box, as its transform places it.</summary>
		public Bounds bounds
		{
			get
			{
				Vector3 c = LocalCenter, h = LocalSize * 0.5f;
				Vector3 lo = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), hi = -lo;
				for (int i = 0; i < 8; i++)
				{
					Vector3 p = transform.TransformPoint(c + new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z));
					lo = new Vector3(Math.Min(lo.x, p.x), Math.Min(lo.y, p.y), Math.Min(lo.z, p.z));
					hi = new Vector3(Math.Max(hi.x, p.x), Math.Max(hi.y, p.y), Math.Max(hi.z, p.z));
				}
				return new Bounds((lo + hi) * 0.5f, hi - lo);
			}
		}

		/// <summary>
		/// Internal here, and it tests only the world box from bounds. A rotated box or a capsule
		/// is therefore hit near its box's corners, where Unity's public Collider.Raycast tests the
		/// real shape and would miss.
		/// </summary>
		internal bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			float d;
			hitInfo = new RaycastHit();
			if (!bounds.IntersectRay(ray, out d) || d > maxDistance) return false;
			hitInfo = new RaycastHit { collider = this, distance = d, point = ray.GetPoint(d) };
			return true;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		internal override Vector3 LocalCenter { get { return center; } }

		internal override Vector3 LocalSize { get { return size; } }
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;
		public float height = 2f;
		/// <summary>0: x, 1: y, 2: z.</summary>
		public int direction = 1;

		internal override Vector3 LocalCenter { get { return center; } }

		internal override Vector3 LocalSize
		{
			get
			{
				float d = radius * 2f, h = Math.Max(height, d);
				return new Vector3(direction == 0 ? h : d, direction == 1 ? h : d, direction == 2 ? h : d);
			}
		}
	}

	/// <summary>
	/// Empty here: Unity's Collider2D carries 2D physics members such as bounds and OverlapPoint,
	/// and this stub has none of them.
	/// </summary>
	public class Collider2D : Behaviour
	{
	}

	public class BoxCollider2D : Collider2D
	{
	}

	public static class Physics
	{
		const int kIgnoreRaycastLayer = 2;

		/// <summary>The nearest enabled collider on an active object, not on the Ignore Raycast layer, that the ray crosses.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			foreach (GameObject go in PlayerLoop.AllObjects())
			{
				if (!go.activeInHierarchy || go.layer == kIgnoreRaycastLayer) continue;
				foreach (Collider c in go.GetComponents<Collider>())
				{
					RaycastHit hit;
					if (!c.enabled || !c.Raycast(ray, out hit, float.PositiveInfinity)) continue;
					if (!found || hit.distance < hitInfo.distance) hitInfo = hit;
					found = true;
				}
			}
			return found;
		}
	}
}
