// Plain stand-in for the Unity engine (UnityEngine.Rigidbody, ForceMode), written for this project's scripts; not Unity's code.
namespace UnityEngine {
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	// Moved in the fixed step by its velocity, gravity and drag; nothing collides. It sleeps once its energy has
	// stayed below Unity's default sleep threshold for 0.4 s; a new velocity or drag, or a joint connecting it, wakes it.
	public class Rigidbody : Component {
		const float SleepThreshold = 0.005f, SleepDelay = 0.4f;

		static Rigidbody() { Physics.Init(); }

		public float mass = 1;
		float linearDrag;
		public float angularDrag = 0.05f;
		public bool useGravity = true;
		public bool isKinematic;
		public bool freezeRotation;
		internal Vector3 v, w;
		float restTime;

		public float drag { get => linearDrag; set { linearDrag = value; WakeUp(); } }
		public Vector3 velocity { get => v; set { v = value; WakeUp(); } }
		public Vector3 angularVelocity { get => w; set { w = value; WakeUp(); } }

		public bool IsSleeping() => restTime >= SleepDelay;
		public void WakeUp() => restTime = 0;

		Vector3 Change(Vector3 f, ForceMode mode) {
			switch (mode) {
				case ForceMode.Force: return f * Time.fixedDeltaTime / mass;
				case ForceMode.Acceleration: return f * Time.fixedDeltaTime;
				case ForceMode.Impulse: return f / mass;
				default: return f;
			}
		}

		public void AddForce(Vector3 force) => AddForce(force, ForceMode.Force);
		public void AddForce(Vector3 force, ForceMode mode) {
			if (!isKinematic) velocity += Change(force, mode);
		}

		// Inertia is taken as the mass.
		public void AddTorque(Vector3 torque) => AddTorque(torque, ForceMode.Force);
		public void AddTorque(Vector3 torque, ForceMode mode) {
			if (!isKinematic && !freezeRotation) angularVelocity += Change(torque, mode);
		}

		public void MovePosition(Vector3 position) {
			transform.position = position;
			WakeUp();
		}

		internal void Integrate(float dt) {
			if (!isKinematic) {
				if (useGravity) v += Physics.gravity * dt;
				v *= 1 / (1 + drag * dt);
				w = freezeRotation ? Vector3.zero : w * (1 / (1 + angularDrag * dt));
			}
			restTime = 0.5f * (v.sqrMagnitude + w.sqrMagnitude) < SleepThreshold ? restTime + dt : 0;
			if (IsSleeping()) {
				v = w = Vector3.zero;
				return;
			}
			if (isKinematic) return;
			transform.position += v * dt;
			if (w != Vector3.zero)
				transform.rotation = Quaternion.AngleAxis(w.magnitude * dt * Mathf.Rad2Deg, w) * transform.rotation;
		}
	}
}
