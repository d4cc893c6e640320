using UnityEngine;

/// <summary>
/// Plays one clip of its pool on the AudioSource beside it, picked at random and never the one
/// played just before while there is a choice. An empty pool plays the source's own clip.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class SoundPool : MonoBehaviour, IPlayableAudio {
	public AudioClip[] clips;
	AudioSource source;

	protected virtual AudioClip[] Clips => clips;

	void Awake() {
		source = GetComponent<AudioSource>();
	}

	public void Play() {
		var pool = Clips;
		if (pool.Length > 0) {
			int i = Random.Range(0, pool.Length);
			// The last clip is still on the source; another one is taken in its place.
			if (pool.Length > 1 && pool[i] == source.clip) {
				i = (i + Random.Range(1, pool.Length)) % pool.Length;
			}
			source.clip = pool[i];
		}
		source.Play();
	}

	public void Stop() {
		source.Stop();
	}

	public bool isPlaying => source.isPlaying;
	public float timeLeft => source.isPlaying ? source.RestDuration() : 0;
}
