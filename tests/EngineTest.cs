using System;
using UnityEngine;

/// <summary>
/// Resets the engine stand-in before and after each test, so scenes do not leak between tests.
/// </summary>
public abstract class EngineTest : IDisposable {
	protected EngineTest() { EngineHost.Reset(); }
	public void Dispose() {
		// Quitting first tells the level's scripts that the scene is going away, as in the game.
		EngineHost.SendApplicationQuit();
		EngineHost.Reset();
	}
}
