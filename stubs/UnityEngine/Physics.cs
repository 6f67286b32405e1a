// Stand-in for the Unity 4 engine (UnityEngine), part 4: 2D trigger physics, the orthographic
// camera, the screen and touch input. Colliders are circles and axis-aligned boxes on the XY plane.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public abstract class Collider2D : Behaviour
	{
		internal Vector2 scale { get { Vector3 s = transform.lossyScale; return new Vector2(Math.Abs(s.x), Math.Abs(s.y)); } }

		public abstract Bounds bounds { get; }

		internal abstract bool Contains(Vector2 point);

		/// <summary>
		/// A box overlaps when the box point nearest to a circle's centre (or a box) lies inside.
		/// </summary>
		internal virtual bool Overlaps(Bounds box)
		{
			Bounds b = bounds;
			return b.min.x <= box.max.x && box.min.x <= b.max.x && b.min.y <= box.max.y && box.min.y <= b.max.y;
		}

		internal bool Overlaps(Collider2D other)
		{
			CircleCollider2D a = this as CircleCollider2D, b = other as CircleCollider2D;
			if (a != null && b != null)
				return Vector3.Distance((Vector2)a.transform.position, (Vector2)b.transform.position) <= a.worldRadius + b.worldRadius;
			return a == null ? other.Overlaps(bounds) : Overlaps(other.bounds);
		}
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;

		internal float worldRadius { get { return radius * Math.Max(scale.x, scale.y); } }

		public override Bounds bounds { get { return new Bounds(transform.position, new Vector3(2 * worldRadius, 2 * worldRadius)); } }

		internal override bool Contains(Vector2 point) { return (point - (Vector2)transform.position).magnitude <= worldRadius + 1e-4f; }

		internal override bool Overlaps(Bounds box)
		{
			Vector3 c = transform.position;
			return Contains(new Vector2(Math.Max(box.min.x, Math.Min(c.x, box.max.x)), Math.Max(box.min.y, Math.Min(c.y, box.max.y))));
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);

		public override Bounds bounds { get { return new Bounds(transform.position, new Vector3(size.x * scale.x, size.y * scale.y)); } }

		internal override bool Contains(Vector2 point)
		{
			Bounds b = bounds;
			return point.x >= b.min.x && point.x <= b.max.x && point.y >= b.min.y && point.y <= b.max.y;
		}
	}

	/// <summary>
	/// A 3D collider, kept for its enabled flag.
	/// </summary>
	public class BoxCollider : Component
	{
		public bool enabled = true;
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public struct LayerMask
	{
		public int value;
		public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
	}

	public static class Physics2D
	{
		internal static readonly HashSet<Tuple<Collider2D, Collider2D>> touching = new HashSet<Tuple<Collider2D, Collider2D>>();

		static List<Collider2D> Colliders()
		{
			return Engine.Active().SelectMany(go => go.components).OfType<Collider2D>().Where(c => c.enabled).ToList();
		}

		/// <summary>
		/// The collider under the point on the masked layers; where several are, the lowest z.
		/// </summary>
		public static Collider2D OverlapPoint(Vector2 point, int layerMask)
		{
			return Colliders().Where(c => (layerMask & 1 << c.gameObject.layer) != 0 && c.Contains(point)).OrderBy(c => c.transform.position.z).FirstOrDefault();
		}

		/// <summary>
		/// Only the zero-direction cast is kept: every collider overlapping the box.
		/// </summary>
		public static RaycastHit2D[] BoxCastAll(Vector2 origin, Vector2 size, float angle, Vector2 direction)
		{
			// The angle and direction are ignored and the box stays axis-aligned, unlike Unity,
			// which rotates the box and sweeps it along the direction.
			var box = new Bounds(origin, size);
			return Colliders().Where(c => c.Overlaps(box)).Select(c => new RaycastHit2D { collider = c }).ToArray();
		}

		/// <summary>
		/// Each fixed step, two overlapping colliders send OnTriggerEnter2D to both objects the first
		/// step and OnTriggerStay2D after.
		/// </summary>
		internal static void Step()
		{
			List<Collider2D> all = Colliders();
			var now = new HashSet<Tuple<Collider2D, Collider2D>>();
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++)
					if (all[i].transform.root != all[j].transform.root && all[i].Overlaps(all[j]))
						now.Add(Tuple.Create(all[i], all[j]));
			foreach (var pair in now) {
				string message = touching.Contains(pair) ? "OnTriggerStay2D" : "OnTriggerEnter2D";
				Send(pair.Item1, pair.Item2, message);
				Send(pair.Item2, pair.Item1, message);
			}
			// A pair that stops overlapping just drops out and gets no OnTriggerExit2D, which
			// Unity sends; Unity also needs a Rigidbody2D and a trigger collider in the pair,
			// which are not checked here.
			touching.Clear();
			touching.UnionWith(now);
		}

		static void Send(Collider2D to, Collider2D other, string message)
		{
			if (to.gameObject.activeInHierarchy && other.gameObject.activeInHierarchy)
				foreach (MonoBehaviour m in to.gameObject.components.OfType<MonoBehaviour>().Where(m => m.live).ToList())
					Engine.Send(m, message, other);
		}
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5;

		public static Camera main
		{
			get { return Engine.Active().Where(go => go.tag == "MainCamera").Select(go => go.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled); }
		}

		float halfWidth { get { return orthographicSize * Screen.width / Screen.height; } }

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x / Screen.width * 2 - 1) * halfWidth, c.y + (p.y / Screen.height * 2 - 1) * orthographicSize, c.z + p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3(((p.x - c.x) / halfWidth + 1) / 2 * Screen.width, ((p.y - c.y) / orthographicSize + 1) / 2 * Screen.height, p.z - c.z);
		}
	}

	public static class Screen
	{
		/// <summary>
		/// Plain assignable fields with fixed defaults, unlike Unity, where these are read-only and
		/// come from the real display.
		/// </summary>
		public static int width = 480;
		public static int height = 800;
		public static float dpi;
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
		public int fingerId;
	}

	public static class Input
	{
		public static int touchCount { get { return Engine.touches.Length; } }
		public static Touch GetTouch(int index) { return Engine.touches[index]; }
	}
}
