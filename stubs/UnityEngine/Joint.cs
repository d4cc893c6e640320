// Plain stand-in for the Unity engine (UnityEngine.Joint, SpringJoint, ConfigurableJoint), written for this project's scripts; not Unity's code.
namespace UnityEngine {
	public struct SoftJointLimit {
		public float limit;
	}

	[RequireComponent(typeof(Rigidbody))]
	public class Joint : Component {
		Rigidbody body;
		public Vector3 anchor;
		public Vector3 connectedAnchor;
		public bool autoConfigureConnectedAnchor = true;
		public float breakForce = float.PositiveInfinity;
		public float breakTorque = float.PositiveInfinity;
		bool broken;

		// Connecting wakes the body. With autoConfigureConnectedAnchor the connected anchor is placed where this joint's anchor is now.
		public Rigidbody connectedBody {
			get => body;
			set {
				body = value;
				if (body != null) body.WakeUp();
				if (autoConfigureConnectedAnchor) {
					var p = transform.TransformPoint(anchor);
					connectedAnchor = body != null ? body.transform.InverseTransformPoint(p) : p;
				}
			}
		}

		// A force above breakForce breaks the joint: OnJointBreak goes to its GameObject and the joint is destroyed.
		internal bool Break(float force) {
			if (broken || force <= breakForce) return broken;
			broken = true;
			gameObject.SendMessage("OnJointBreak", force, SendMessageOptions.DontRequireReceiver);
			Destroy(this);
			return true;
		}
	}

	// Pulls the two anchor points together like a damped spring once their distance leaves min..maxDistance.
	public class SpringJoint : Joint {
		public float spring = 10;
		public float damper = 0.2f;
		public float minDistance;
		public float maxDistance;

		internal void Apply(float dt) {
			var own = GetComponent<Rigidbody>();
			var other = connectedBody;
			var from = transform.TransformPoint(anchor);
			var d = (other != null ? other.transform.TransformPoint(connectedAnchor) : connectedAnchor) - from;
			float length = d.magnitude;
			float stretch = length > maxDistance ? length - maxDistance : length < minDistance ? length - minDistance : 0;
			if (stretch == 0 || length == 0) return;
			var dir = d / length;
			var relative = (other != null ? other.v : Vector3.zero) - (own != null ? own.v : Vector3.zero);
			float force = spring * stretch + damper * Vector3.Dot(relative, dir);
			if (Break(Mathf.Abs(force))) return;
			Push(other, -dir * force, dt);
			Push(own, dir * force, dt);
		}

		// Changes the velocity without waking the body; the sleep test sees the change.
		static void Push(Rigidbody body, Vector3 force, float dt) {
			if (body != null && !body.isKinematic) body.v += force / body.mass * dt;
		}
	}

	public class ConfigurableJoint : Joint {
		public SoftJointLimit linearLimit;
	}
}
