// Plain stand-in for the Unity engine (UnityEngine.ScriptableObject), written for this project's scripts; not Unity's code.
using System;

namespace UnityEngine {
	public class ScriptableObject : Object {
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

		public static ScriptableObject CreateInstance(Type type) {
			var so = (ScriptableObject)Activator.CreateInstance(type, true);
			Serializer.ApplyDefaults(so);
			Lifecycle.Register(so);
			return so;
		}
	}
}
