// Small working replacement of the GoKit tween library (Go), written from its callers; not the library's code.
using System.Collections.Generic;
using UnityEngine;

// Drives the registered tweens: Update ones each frame by the scaled delta time, FixedUpdate ones each fixed
// step. Go makes its own host object on first use, and a new one once that was destroyed (e.g. by a reset).
public class Go : MonoBehaviour {
	static Go instance;
	readonly List<AbstractGoTween> tweens = new List<AbstractGoTween>();

	// Creates, registers and plays a tween; it first moves in the next update.
	public static GoTween to(Transform target, float duration, GoTweenConfig config) {
		var tween = new GoTween(target, duration, config);
		addTween(tween);
		tween.play();
		return tween;
	}

	public static void addTween(AbstractGoTween tween) {
		if (instance == null) {
			instance = new GameObject("GoKit").AddComponent<Go>();
		}
		if (!instance.tweens.Contains(tween)) {
			instance.tweens.Add(tween);
		}
	}

	// Harmless for a tween that is not registered.
	public static void removeTween(AbstractGoTween tween) {
		if (instance != null) {
			instance.tweens.Remove(tween);
		}
	}

	void Update() {
		Run(GoUpdateType.Update, Time.deltaTime);
	}

	void FixedUpdate() {
		Run(GoUpdateType.FixedUpdate, Time.fixedDeltaTime);
	}

	// Works on a copy: a complete handler may add, remove or destroy tweens.
	void Run(GoUpdateType type, float dt) {
		foreach (var tween in tweens.ToArray()) {
			if (tween.updateType == type && tween.isPlaying && tweens.Contains(tween) && tween.update(dt)) {
				tween.Finish();
			}
		}
	}
}
