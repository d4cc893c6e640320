using System.Reflection;
using UnityEngine;

/// <summary>
/// Builds scene pieces the way the inspector would, for the tests.
/// </summary>
public static class Scene {
	const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

	/// <summary>
	/// Sets a serialized field, private ones and those of base classes too, as the inspector does.
	/// </summary>
	public static void Set(object target, string field, object value) {
		Find(target, field).SetValue(target, value);
	}

	public static T Get<T>(object target, string field) {
		return (T)Find(target, field).GetValue(target);
	}

	static FieldInfo Find(object target, string field) {
		for (var type = target.GetType(); type != null; type = type.BaseType) {
			var info = type.GetField(field, Fields | BindingFlags.DeclaredOnly);
			if (info != null) { return info; }
		}
		throw new System.MissingFieldException(target.GetType().Name, field);
	}

	/// <summary>
	/// A camera tagged MainCamera at the position, looking down +z.
	/// </summary>
	public static Camera MainCamera(Vector3 position, bool orthographic = false) {
		var go = new GameObject("Main Camera");
		go.tag = "MainCamera";
		go.transform.position = position;
		var camera = go.AddComponent<Camera>();
		camera.orthographic = orthographic;
		return camera;
	}

	/// <summary>
	/// A spline with a SplineNode child at each point, straight between them unless curved.
	/// </summary>
	public static Spline Spline(string name, bool curved, params Vector3[] points) {
		var spline = new GameObject(name).AddComponent<Spline>();
		spline.interpolationMode = curved ? global::Spline.InterpolationMode.Hermite : global::Spline.InterpolationMode.Linear;
		for (int i = 0; i < points.Length; i++) {
			var node = new GameObject("Node " + i).AddComponent<SplineNode>();
			node.transform.SetParent(spline.transform);
			node.Position = points[i];
		}
		return spline;
	}
}
