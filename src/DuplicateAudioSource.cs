/*
 * Plays one AudioSource as two: on the first enable it adds a second AudioSource with cloned
 * values, optionally routed to another mixer group. Play and Stop drive both sources, and the
 * playing state and time left combine them.
 */
using UnityEngine;
using UnityEngine.Audio;

[RequireComponent(typeof(AudioSource))]
public class DuplicateAudioSource : MonoBehaviour, IPlayableAudio
{
    public AudioMixerGroup overrideOutput;
    AudioSource source, duplicate;

    void Awake()
    {
        source = GetComponent<AudioSource>();
    }

    private void OnEnable()
    {
        // The clone is created only once; later enables just copy the original's enabled state
        // onto it.
        if(duplicate == null)
        {
            duplicate = gameObject.AddComponent<AudioSource>().CloneValues(source);
            if(overrideOutput != null)
            {
                duplicate.outputAudioMixerGroup = overrideOutput;
            }
            // The clone gets its values after it is added, so play-on-awake is applied to it here
            // by hand.
            if (duplicate.playOnAwake && duplicate.enabled)
            {
                duplicate.Play();
            }
        }
        else
        {
            duplicate.enabled = source.enabled;
        }
    }
    private void OnDisable()
    {
        duplicate.enabled = false;
    }

    public void Play()
    {
        source.Play();
        duplicate.Play();
        UnityEngine.Debug.Log("Play");
    }
    public void Stop()
    {
        source.Stop();
        duplicate.Stop();
        UnityEngine.Debug.Log("Stop");
    }

    public bool isPlaying => source.isPlaying || duplicate.isPlaying;
	/// <summary>
	/// The longer of the two remaining durations, each scaled by its own pitch.
	/// </summary>
	public float timeLeft => System.Math.Max(source.RestDuration(), duplicate.RestDuration());
    bool IPlayableAudio.enabled => enabled;
}
