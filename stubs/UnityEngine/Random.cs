// Plain stand-in for the Unity engine (UnityEngine.Random), written for this project's scripts; not Unity's code.
namespace UnityEngine {
	public static class Random {
		static System.Random rng = new System.Random(0);

		public static void InitState(int seed) { rng = new System.Random(seed); }

		// 0..1, both ends included.
		public static float value => rng.Next(0x1000001) / 16777216f;

		public static float Range(float min, float max) => min + (max - min) * value;
		// max excluded; when max < min the result lies in (max, min].
		public static int Range(int min, int max) => min == max ? min : min < max ? rng.Next(min, max) : min - rng.Next(0, min - max);

		public static Vector2 insideUnitCircle {
			get {
				float a = value * Mathf.PI * 2, r = Mathf.Sqrt(value);
				return new Vector2(Mathf.Cos(a) * r, Mathf.Sin(a) * r);
			}
		}
		public static Vector3 onUnitSphere {
			get {
				float z = Range(-1f, 1f), a = value * Mathf.PI * 2, r = Mathf.Sqrt(1 - z * z);
				return new Vector3(Mathf.Cos(a) * r, Mathf.Sin(a) * r, z);
			}
		}
		public static Vector3 insideUnitSphere => onUnitSphere * Mathf.Pow(value, 1f / 3);
	}
}
