/*
 * Plays the AudioSource's clip as controller rumble through the platform locator, and optionally
 * through the AudioSource as well.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class ControllerSound : MonoBehaviour
{
	/// <summary>
	/// The audio clip that is played on a controller.
	/// </summary>
	public AudioSource audioSource;
	public bool playOnWake;
	public bool alsoPlayAudioSource;

    private void OnEnable() {
		// Fires on every enable, not just the first.
		if(playOnWake){
			Play();
		}
    }

    public void Play(){
		Platform.Locator.Rumble.PlayOnController(audioSource);
		if(alsoPlayAudioSource){
			audioSource.Play();
		}
	}
	public void Play(int pointerId){
		// Same as Play, but the pointer id is passed to the rumble call.
		Platform.Locator.Rumble.PlayOnController(pointerId, audioSource);
		if(alsoPlayAudioSource){
			audioSource.Play();
		}
	}
}
