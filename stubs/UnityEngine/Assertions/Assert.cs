// Plain stand-in for the Unity engine (UnityEngine.Assertions.Assert), written for this project's scripts; not Unity's code.
namespace UnityEngine.Assertions {
	// A failed assertion logs an error.
	public static class Assert {
		public static void IsTrue(bool condition, string message = null) {
			if (!condition) Debug.LogError("Assertion failed. " + message);
		}

		public static void IsNotNull<T>(T value, string message = null) where T : class {
			IsTrue(value is Object o ? o != null : value != null, message);
		}
	}
}
