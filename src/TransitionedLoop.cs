using UnityEngine;

/// <summary>
/// Plays intro, then loop until Stop, then outro, on the AudioSource beside it. Without an intro
/// the loop starts at once; without an outro Stop cuts the sound.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class TransitionedLoop : MonoBehaviour, IPlayableAudio {
	public AudioClip intro, loop, outro;
	AudioSource source;
	bool inIntro;

	void Awake() {
		source = GetComponent<AudioSource>();
	}

	void Update() {
		// The loop takes over in the frame the intro has ended.
		if (inIntro && !source.isPlaying) {
			inIntro = false;
			PlayClip(loop, true);
		}
	}

	public void Play() {
		inIntro = intro != null;
		PlayClip(inIntro ? intro : loop, !inIntro);
	}

	public void Stop() {
		inIntro = false;
		if (outro == null || !source.isPlaying) {
			source.Stop();
		} else if (source.clip != outro) {
			PlayClip(outro, false);
		}
	}

	void PlayClip(AudioClip clip, bool looping) {
		source.clip = clip;
		source.loop = looping;
		source.Play();
	}

	public bool isPlaying => inIntro || source.isPlaying;
	public float timeLeft => source.isPlaying ? source.RestDuration() : 0;
}
