// Plain stand-in for the Unity engine (UnityEngine.Camera), written for this project's scripts; not Unity's code.
namespace UnityEngine {
	public enum TransparencySortMode { Default, Perspective, Orthographic, CustomAxis }

	public class Camera : Behaviour {
		public float fieldOfView = 60;
		public bool orthographic;
		public float orthographicSize = 5;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000;
		public TransparencySortMode transparencySortMode;

		// The first enabled camera on an active object tagged "MainCamera".
		public static Camera main {
			get {
				foreach (var go in GameObject.FindGameObjectsWithTag("MainCamera")) {
					var cam = go.GetComponent<Camera>();
					if (cam != null && cam.isActiveAndEnabled)
						return cam;
				}
				return null;
			}
		}

		public int pixelWidth => Screen.width;
		public int pixelHeight => Screen.height;
		public Rect pixelRect => new Rect(0, 0, Screen.width, Screen.height);
		public float aspect => (float)Screen.width / Screen.height;

		// Half the view's height at depth 1 (perspective) or in world units (orthographic).
		float HalfHeight(float depth) => orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * depth;

		public Vector3 WorldToViewportPoint(Vector3 position) {
			var p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float h = HalfHeight(p.z);
			return new Vector3(0.5f + 0.5f * p.x / (h * aspect), 0.5f + 0.5f * p.y / h, p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position) {
			var v = WorldToViewportPoint(position);
			return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position) {
			float h = HalfHeight(position.z);
			var p = new Vector3((position.x - 0.5f) * 2 * h * aspect, (position.y - 0.5f) * 2 * h, position.z);
			return transform.position + transform.rotation * p;
		}

		public Vector3 ScreenToWorldPoint(Vector3 position) {
			return ViewportToWorldPoint(new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z));
		}

		// Starts on the near plane; perspective rays leave the camera's position, orthographic ones run along its forward.
		public Ray ScreenPointToRay(Vector3 position) {
			position.z = nearClipPlane;
			var origin = ScreenToWorldPoint(position);
			return new Ray(origin, orthographic ? transform.forward : origin - transform.position);
		}
	}
}
