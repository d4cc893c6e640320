// Plain stand-in for the Unity engine (UnityEngine.LayerMask and SendMessageOptions), written for this project's scripts; not Unity's code.

namespace UnityEngine {
	public struct LayerMask {
		// Unity's built-in layers; any other name gets the next free index from 8 when first met.
		static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null,
			null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null,
			null, null, null, null, null, null, null, null };

		int mask;

		public int value { get { return mask; } set { mask = value; } }

		public static implicit operator int(LayerMask m) { return m.mask; }
		public static implicit operator LayerMask(int v) { return new LayerMask { mask = v }; }

		public static int NameToLayer(string layerName) {
			if (string.IsNullOrEmpty(layerName)) return -1;
			int i = System.Array.IndexOf(names, layerName);
			if (i < 0) i = System.Array.IndexOf(names, null, 8);
			if (i >= 8) names[i] = layerName;
			return i;
		}

		public static string LayerToName(int layer) { return layer >= 0 && layer < 32 ? names[layer] ?? "" : ""; }

		public static int GetMask(params string[] layerNames) {
			int m = 0;
			foreach (var n in layerNames) {
				int i = NameToLayer(n);
				if (i >= 0) m |= 1 << i;
			}
			return m;
		}
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
