using System;
using UnityEngine;

/// <summary>
/// Starts and stops the AudioSource beside it on the next boundary of a beat grid on the DSP clock,
/// so every MusicAligned sound keeps time with the music laid on the same grid.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class MusicAligned : MonoBehaviour, IPlayableAudio {
	[Tooltip("Length [s] of the beat or bar that starts and stops fall on")]
	public float interval = 1;
	AudioSource source;
	// DSP times of the pending start and stop; negative when none is pending.
	double startAt = -1, stopAt = -1;

	void Awake() {
		source = GetComponent<AudioSource>();
	}

	double NextBoundary => Math.Ceiling(AudioSettings.dspTime / interval) * interval;

	public void Play() {
		startAt = NextBoundary;
		stopAt = -1;
	}

	public void Stop() {
		// A start still waiting for its boundary is called off.
		if (startAt >= 0) {
			startAt = -1;
		} else if (source.isPlaying) {
			stopAt = NextBoundary;
		}
	}

	void Update() {
		var now = AudioSettings.dspTime;
		if (startAt >= 0 && now >= startAt) {
			startAt = -1;
			source.Play();
		}
		if (stopAt >= 0 && now >= stopAt) {
			stopAt = -1;
			source.Stop();
		}
	}

	public bool isPlaying => startAt >= 0 || source.isPlaying;

	public float timeLeft {
		get {
			var now = AudioSettings.dspTime;
			if (startAt >= 0) return (float)(startAt - now) + source.Duration();
			if (!source.isPlaying) return 0;
			return stopAt >= 0 ? Mathf.Min((float)(stopAt - now), source.RestDuration()) : source.RestDuration();
		}
	}
}
