// Small working replacement of the GoKit tween library (tweens and chains), written from its callers; not the library's code.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class AbstractGoTween {
	internal GoUpdateType updateType;
	internal bool isPlaying;
	Action<AbstractGoTween> onComplete;

	// One iteration, and all iterations (infinite for an endless tween).
	public float duration { get; protected set; }
	public float totalDuration { get; protected set; }
	public float totalElapsedTime { get; protected set; }

	public void play() {
		isPlaying = true;
	}

	// Called once when the tween reaches its end; null clears it.
	public void setOnCompleteHandler(Action<AbstractGoTween> onComplete) {
		this.onComplete = onComplete;
	}

	// Unregisters the tween for good; its complete handler never fires.
	public void destroy() {
		onComplete = null;
		isPlaying = false;
		Go.removeTween(this);
	}

	// Jumps to the end (an endless tween to the end of its current iteration) and ends the tween.
	public void complete() {
		var end = totalDuration;
		if (float.IsInfinity(end)) {
			end = duration > 0 ? (Mathf.Floor(totalElapsedTime / duration) + 1) * duration : 0;
		}
		goTo(end, true);
		Finish();
	}

	// Moves the playhead to time, clamped to 0..totalDuration, and applies the values there at once.
	public abstract void goTo(float time, bool skipDelay = true);

	// One step by Go; true once the end is reached.
	internal virtual bool update(float dt) {
		goTo(totalElapsedTime + dt, true);
		return totalElapsedTime >= totalDuration;
	}

	internal void Finish() {
		isPlaying = false;
		Go.removeTween(this);
		var handler = onComplete;
		onComplete = null;
		if (handler != null) {
			handler(this);
		}
	}
}

// Tweens the properties of a transform; each takes its start value when the tween first runs.
public class GoTween : AbstractGoTween {
	readonly Transform target;
	readonly GoTweenConfig.Property[] properties;
	readonly Vector3[] fromV, toV;
	readonly Quaternion[] fromQ, toQ;
	readonly GoEaseType easeType;
	readonly bool pingPong;
	bool started;

	public GoTween(Transform target, float duration, GoTweenConfig config) {
		this.target = target;
		this.duration = duration;
		properties = config.properties.ToArray();
		fromV = new Vector3[properties.Length];
		toV = new Vector3[properties.Length];
		fromQ = new Quaternion[properties.Length];
		toQ = new Quaternion[properties.Length];
		easeType = config.easeType;
		updateType = config.updateType;
		pingPong = config.loopType == GoLoopType.PingPong;
		totalDuration = config.iterations < 0 ? float.PositiveInfinity : duration * config.iterations;
	}

	internal override bool update(float dt) {
		if (target == null) { // the target was destroyed
			destroy();
			return false;
		}
		return base.update(dt);
	}

	public override void goTo(float time, bool skipDelay = true) {
		totalElapsedTime = Mathf.Clamp(time, 0, totalDuration);
		if (target == null) { return; }
		if (!started) {
			started = true;
			for (int i = 0; i < properties.Length; i++) {
				var p = properties[i];
				if (p.kind == GoTweenConfig.Kind.Rotation) {
					fromQ[i] = target.rotation;
					toQ[i] = p.rotation;
				} else {
					fromV[i] = p.kind == GoTweenConfig.Kind.Position ? target.position : target.localScale;
					toV[i] = p.isRelative ? fromV[i] + p.value : p.value;
				}
			}
		}

		int iteration = 0;
		float f = 1;
		if (duration > 0) {
			iteration = (int)Mathf.Floor(totalElapsedTime / duration);
			f = totalElapsedTime / duration - iteration;
			if (totalElapsedTime >= totalDuration && iteration > 0 && f <= 0) { // the very end
				iteration--;
				f = 1;
			}
		}
		if (pingPong && iteration % 2 == 1) {
			f = 1 - f;
		}
		var e = GoTweenConfig.Ease(easeType, f);

		for (int i = 0; i < properties.Length; i++) {
			switch (properties[i].kind) {
			case GoTweenConfig.Kind.Position:
				target.position = Vector3.LerpUnclamped(fromV[i], toV[i], e);
				break;
			case GoTweenConfig.Kind.Rotation:
				target.rotation = Quaternion.SlerpUnclamped(fromQ[i], toQ[i], e);
				break;
			case GoTweenConfig.Kind.Scale:
				target.localScale = Vector3.LerpUnclamped(fromV[i], toV[i], e);
				break;
			}
		}
	}
}

// Plays tweens one after another. An appended tween is taken out of Go's own updating: the chain drives it.
public class GoTweenChain : AbstractGoTween {
	readonly List<AbstractGoTween> items = new List<AbstractGoTween>();
	int finished; // items already set to their end, in order

	public GoTweenChain append(AbstractGoTween tween) {
		Go.removeTween(tween);
		items.Add(tween);
		totalDuration += tween.totalDuration;
		duration = totalDuration;
		return this;
	}

	// Items passed on the way are finished in order at their end values, then the current one is set.
	public override void goTo(float time, bool skipDelay = true) {
		totalElapsedTime = Mathf.Clamp(time, 0, totalDuration);
		float start = 0;
		for (int i = 0; i < items.Count; i++) {
			var item = items[i];
			var end = start + item.totalDuration;
			if (totalElapsedTime < end) {
				item.goTo(totalElapsedTime - start, true);
				break;
			}
			if (i >= finished) {
				item.goTo(item.totalDuration, true);
				finished = i + 1;
			}
			start = end;
		}
	}
}
