// The stand-in's own host API, not Unity API: tests and the example drive scenes through it
// (frames, reset, input, application messages, Animator state).
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public static class EngineHost {
		// One frame: Start for new components, fixed steps, Update, coroutines, Invokes, LateUpdate, then Destroy.
		public static void Step(float dt = 1f / 60f) { Lifecycle.Step(dt); }

		public static void RunFor(float seconds, float dt = 1f / 60f) {
			for (double end = Time.realD + seconds - 1e-6; Time.realD < end;) Step(dt);
		}

		// Steps until the condition holds (true) or the timeout in unscaled seconds runs out (false).
		public static bool RunUntil(Func<bool> condition, float timeout, float dt = 1f / 60f) {
			for (double end = Time.realD + timeout; !condition(); Step(dt))
				if (Time.realD >= end) return false;
			return true;
		}

		// Tears the scene down (OnDisable, OnDestroy), then resets time, input, logs and settings.
		public static void Reset() {
			Lifecycle.TearDown();
			Time.Reset();
			Input.Reset();
			Application.Reset();
			SceneManagement.SceneManager.Reset();
			Debug.lines.Clear();
			UnityDebugger.Debugger.LogLevel = UnityDebugger.LogLevel.All; // GameController.Start turns it off
			EngineLoop.RaiseReset();
		}

		// Raises SceneManager.sceneLoaded for the active scene, as a scene's loading does after Awake and OnEnable.
		public static void LoadScene() { SceneManagement.SceneManager.Load(SceneManagement.SceneManager.GetActiveScene()); }

		public static IReadOnlyList<string> Logs { get { return Debug.lines; } }

		public static SystemLanguage SystemLanguage {
			get { return Application.language; }
			set { Application.language = value; }
		}

		public static DeviceType DeviceType {
			get { return SystemInfo.type; }
			set { SystemInfo.type = value; }
		}

		// Input: positions and axes apply at once; presses and releases are seen from the next Step.
		public static void SetMousePosition(Vector2 position) { Input.mouse = new Vector3(position.x, position.y, 0); }
		public static void PressMouse(int button) { PressKey(KeyCode.Mouse0 + button); }
		public static void ReleaseMouse(int button) { ReleaseKey(KeyCode.Mouse0 + button); }

		public static void PressKey(KeyCode key) { SetKey(key, true); }
		public static void ReleaseKey(KeyCode key) { SetKey(key, false); }

		public static void SetKey(KeyCode key, bool down) {
			if (down ? Input.fedKeys.Add(key) : Input.fedKeys.Remove(key)) (down ? Input.downQueue : Input.upQueue).Add(key);
		}

		// Touches as the next Step reports them; afterwards a held touch reads Stationary and an ended one is gone.
		public static void SetTouches(params Touch[] touches) { Input.fedTouches = new List<Touch>(touches); }

		public static void SetAxis(string axisName, float value) { Input.axes[axisName] = value; }
		public static void SetJoystickNames(params string[] names) { Input.joysticks = names; }
		public static bool MousePresent { set { Input.hasMouse = value; } }
		public static bool TouchSupported { set { Input.hasTouch = value; } }

		public static void SendApplicationFocus(bool focus) { Lifecycle.SendToAll("OnApplicationFocus", focus); }

		// OnApplicationQuit to every active object, then the teardown (OnDisable, OnDestroy).
		public static void SendApplicationQuit() {
			Lifecycle.SendToAll("OnApplicationQuit", null);
			Lifecycle.TearDown();
		}

		public static void SetAnimatorState(Animator animator, string stateName) { animator.HostSetState(stateName); }

		// Makes a shader name known to Shader.Find, as a project's shader assets would.
		public static Shader RegisterShader(string name) { return Shader.Register(name); }

		// How many times Graphics.Blit wrote the texture.
		public static int BlitCount(RenderTexture texture) { return texture.blitCount; }
	}
}
