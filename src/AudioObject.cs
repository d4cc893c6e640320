using UnityEngine;
using UnityDebugger;

/// <summary>
/// Forwards play and stop to the first enabled playable component, in the order MusicAligned,
/// TransitionedLoop, SoundPool, DuplicateAudioSource. Otherwise it drives the plain AudioSource.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class AudioObject : MonoBehaviour, IPlayableAudio
{
	IPlayableAudio _managed;
	AudioSource _source;

	bool initialized = false;

	IPlayableAudio managed {
		get { if(!initialized) Initialize(); return _managed; }
	}
	public bool IsManaged {
		get { return managed != null; }
	}

	AudioSource source {
		get { if(!initialized) Initialize(); return _source; }
	}

	/// <summary>
	/// Resolves lazily on first access and only once. A component enabled later is not picked up.
	/// </summary>
	void Initialize() {
		if (CheckUsable(GetComponent<MusicAligned>()))
		{ }
		else if (CheckUsable(GetComponent<TransitionedLoop>()))
		{ }
		else if(CheckUsable(GetComponent<SoundPool>()))
		{ }
		else if(CheckUsable(GetComponent<DuplicateAudioSource>()))
		{ }
		else if (CheckUsable(GetComponent<AudioSource>()))
		{ }
		else Debugger.LogError("Can't find managable IPlayableAudio component", gameObject);

		initialized = true;
	}

	bool CheckUsable(IPlayableAudio playableAudio)
	{
		// Missing and disabled candidates are skipped so the next one in order is tried. The check
		// goes through Object, since the editor hands out a fake null for a missing component.
		if(playableAudio as Object == null || !playableAudio.enabled) return false;

		_managed = playableAudio;
		return true;
	}

	bool CheckUsable(AudioSource audioSource)
	{
		_source = audioSource;
		return _source != null;
	}

	public void Play()
    {
		if (IsManaged)
		{
            managed.Play();
        }
		else if (source.isActiveAndEnabled)
		{
			source.Play();
        }
    }

	public void Stop()
    {
        if (IsManaged)
        {
            managed.Stop();
        }
        else
        {
            source.Stop();
        }
    }

    public bool isPlaying
    {
        get { return IsManaged ? managed.isPlaying : source.isPlaying; }
    }

	public float timeLeft
    {
		// An unmanaged source that is not playing reports 0.
		get { return IsManaged ? managed.timeLeft : source.isPlaying ? source.RestDuration() : 0; }
    }

    bool IPlayableAudio.enabled => enabled;
}
