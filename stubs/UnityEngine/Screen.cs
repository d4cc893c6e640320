// Plain stand-in for the Unity engine (UnityEngine.Screen, Resolution, QualitySettings), written for this project's scripts; not Unity's code.
using System.Collections.Generic;

namespace UnityEngine {
	public struct Resolution {
		public int width { get; set; }
		public int height { get; set; }
		public int refreshRate { get; set; }

		public override string ToString() => width + " x " + height + " @ " + refreshRate + "Hz";
	}

	// The screen is 1920x1080 until SetResolution; the host's Reset puts it back.
	public static class Screen {
		static Screen() { EngineLoop.Reset += () => SetResolution(1920, 1080, true); }

		public static int width { get; private set; } = 1920;
		public static int height { get; private set; } = 1080;
		public static bool fullScreen { get; set; } = true;

		public static void SetResolution(int width, int height, bool fullscreen) {
			Screen.width = width;
			Screen.height = height;
			fullScreen = fullscreen;
		}

		public static Resolution currentResolution => new Resolution { width = width, height = height, refreshRate = 60 };

		// The common 16:9 sizes and the current one, smallest first.
		public static Resolution[] resolutions {
			get {
				var list = new List<Resolution>();
				foreach (int w in new[] { 1280, 1920, 2560, 3840 })
					list.Add(new Resolution { width = w, height = w * 9 / 16, refreshRate = 60 });
				if (!list.Exists(r => r.width == width && r.height == height))
					list.Add(currentResolution);
				list.Sort((a, b) => a.width != b.width ? a.width.CompareTo(b.width) : a.height.CompareTo(b.height));
				return list.ToArray();
			}
		}
	}

	public static class QualitySettings {
		static QualitySettings() { EngineLoop.Reset += () => { vSyncCount = 1; antiAliasing = 0; }; }

		public static int vSyncCount { get; set; } = 1;
		public static int antiAliasing { get; set; }
	}
}
