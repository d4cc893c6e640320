// The stand-in's own frame hooks for its other parts (not Unity API); the host raises them while stepping frames.
using System;

namespace UnityEngine {
	internal static class EngineLoop {
		// After each fixed step's FixedUpdate calls; arg = Time.fixedDeltaTime.
		internal static event Action<float> FixedStep;
		// Once per frame before Update; arg = unscaled dt (Time.deltaTime is set already).
		internal static event Action<float> Frame;
		// By EngineHost.Reset after the scene is cleared.
		internal static event Action Reset;

		internal static void RaiseFixedStep(float dt) { if (FixedStep != null) FixedStep(dt); }
		internal static void RaiseFrame(float dt) { if (Frame != null) Frame(dt); }
		internal static void RaiseReset() { if (Reset != null) Reset(); }
	}
}
