// Plain stand-in for the Unity engine (UnityEngine.Physics, RaycastHit, Collision), written for this project's scripts; not Unity's code.
using System.Collections.Generic;

namespace UnityEngine {
	public struct RaycastHit {
		public Collider collider { get; internal set; }
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Transform transform => collider != null ? collider.transform : null;
	}

	public class Collision {
		public Collider collider { get; internal set; }
	}

	// Rays against enabled colliders' world bounds; triggers from bounds overlap; bodies and springs moved in the
	// fixed step. Nothing collides.
	public static class Physics {
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
		public const int AllLayers = ~0;

		public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);

		// Collider pairs that overlapped at the last fixed step, lower instance id first.
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		static Physics() {
			EngineLoop.FixedStep += Simulate;
			EngineLoop.Reset += () => {
				touching.Clear();
				gravity = new Vector3(0, -9.81f, 0);
			};
		}

		// Touching this runs the static constructor, which hooks the fixed step.
		internal static void Init() { }

		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) {
			var hits = new List<RaycastHit>();
			foreach (var c in Object.FindObjectsOfType<Collider>())
				if (c.Live && (layerMask & 1 << c.gameObject.layer) != 0 && c.Raycast(ray, out RaycastHit hit, maxDistance))
					hits.Add(hit);
			return hits.ToArray();
		}

		// The nearest hit.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) {
			hitInfo = default;
			bool found = false;
			foreach (var hit in RaycastAll(ray, maxDistance, layerMask))
				if (!found || hit.distance < hitInfo.distance) {
					hitInfo = hit;
					found = true;
				}
			return found;
		}

		static void Simulate(float dt) {
			foreach (var j in Object.FindObjectsOfType<SpringJoint>())
				if (j.gameObject.activeInHierarchy) j.Apply(dt);
			foreach (var b in Object.FindObjectsOfType<Rigidbody>())
				if (b.gameObject.activeInHierarchy) b.Integrate(dt);
			UpdateTriggers();
		}

		static bool Alive(Collider c) => c != null && c.Live;

		// Enter when a pair with a trigger starts to overlap, exit when it stops; a pair whose collider was disabled or
		// destroyed is dropped without an exit.
		static void UpdateTriggers() {
			var live = new List<Collider>();
			foreach (var c in Object.FindObjectsOfType<Collider>())
				if (c.Live) live.Add(c);
			var now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < live.Count; i++)
				for (int k = i + 1; k < live.Count; k++) {
					Collider a = live[i], b = live[k];
					if ((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject && a.bounds.Intersects(b.bounds))
						now.Add(a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a));
				}
			var before = touching;
			touching = now;
			foreach (var p in before)
				if (!now.Contains(p) && Alive(p.Item1) && Alive(p.Item2)) Send("OnTriggerExit", p.Item1, p.Item2);
			foreach (var p in now)
				if (!before.Contains(p)) Send("OnTriggerEnter", p.Item1, p.Item2);
		}

		static void Send(string message, Collider a, Collider b) {
			if (Alive(a)) a.gameObject.SendMessage(message, b, SendMessageOptions.DontRequireReceiver);
			if (Alive(b)) b.gameObject.SendMessage(message, a, SendMessageOptions.DontRequireReceiver);
		}
	}

	public class Collider : Component {
		static Collider() { Physics.Init(); }

		public bool enabled = true;
		public bool isTrigger;

		internal bool Live => enabled && gameObject.activeInHierarchy;

		// World bounds; empty while the collider is disabled or its object inactive, as in Unity.
		public Bounds bounds => Live ? WorldBounds() : new Bounds();

		internal virtual Bounds WorldBounds() => new Bounds(transform.position, Vector3.zero);

		// The world box around local bounds through the transform (colliders and renderers).
		internal static Bounds WorldBox(Transform t, Bounds local) {
			Vector3 c = local.center, size = local.size;
			var b = new Bounds(t.TransformPoint(c - size * 0.5f), Vector3.zero);
			for (int i = 1; i < 8; i++)
				b.Encapsulate(t.TransformPoint(c + Vector3.Scale(size, new Vector3((i & 1) - 0.5f, (i >> 1 & 1) - 0.5f, (i >> 2 & 1) - 0.5f))));
			return b;
		}

		// Slab test against the world bounds. A ray starting inside does not hit, as in Unity.
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) {
			hitInfo = default;
			if (!Live) return false;
			Bounds b = WorldBounds();
			float near = 0, far = maxDistance;
			int axis = -1;
			for (int i = 0; i < 3; i++) {
				float o = ray.origin[i], d = ray.direction[i];
				if (d == 0) {
					if (o < b.min[i] || o > b.max[i]) return false;
					continue;
				}
				float t1 = (b.min[i] - o) / d, t2 = (b.max[i] - o) / d;
				if (t1 > t2) (t1, t2) = (t2, t1);
				if (t1 > near) { near = t1; axis = i; }
				if (t2 < far) far = t2;
				if (near > far) return false;
			}
			if (axis < 0) return false;
			var normal = Vector3.zero;
			normal[axis] = ray.direction[axis] > 0 ? -1 : 1;
			hitInfo = new RaycastHit { collider = this, point = ray.GetPoint(near), normal = normal, distance = near };
			return true;
		}
	}

	public class BoxCollider : Collider {
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal override Bounds WorldBounds() => WorldBox(transform, new Bounds(center, size));
	}

	public class MeshCollider : Collider {
		public Mesh sharedMesh;

		internal override Bounds WorldBounds() => sharedMesh != null ? WorldBox(transform, sharedMesh.bounds) : base.WorldBounds();
	}
}
