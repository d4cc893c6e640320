// Plain stand-in for the Unity engine (UnityEngine.SceneManagement), written for this project's scripts; not Unity's code.
using UnityEngine.Events;

namespace UnityEngine.SceneManagement {
	public enum LoadSceneMode { Single, Additive }

	public struct Scene {
		public string name { get; internal set; }
		public int buildIndex { get; internal set; }
	}

	// No scene files exist here: loading records the active scene and raises sceneLoaded; the objects stay.
	public static class SceneManager {
		static Scene active = new Scene { name = "", buildIndex = 0 };

		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

		public static Scene GetActiveScene() { return active; }

		public static void LoadScene(string sceneName) { Load(new Scene { name = sceneName, buildIndex = -1 }); }
		public static void LoadScene(int sceneBuildIndex) { Load(new Scene { name = "", buildIndex = sceneBuildIndex }); }

		internal static void Load(Scene scene) {
			active = scene;
			if (sceneLoaded != null) sceneLoaded(scene, LoadSceneMode.Single);
		}

		internal static void Reset() {
			active = new Scene { name = "", buildIndex = 0 };
			sceneLoaded = null;
		}
	}
}
