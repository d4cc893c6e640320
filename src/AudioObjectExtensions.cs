/*
 * Gives any GameObject an AudioObject on demand and plays or stops it through that component.
 */
using UnityEngine;

public static class AudioObjectExtensions
{
    public static AudioObject StartAudio(this GameObject gameObject, bool onlyOnce = false)
    {
        var audioObject = gameObject.GetComponent<AudioObject>();
        if (audioObject == null)
        {
            // Adding an AudioObject also brings its required AudioSource when none exists.
            audioObject = gameObject.AddComponent<AudioObject>();
        }
        // With onlyOnce set, Play runs only when nothing is playing yet; otherwise it restarts
        // every time.
        if (!onlyOnce || !audioObject.isPlaying)
        {
            audioObject.Play();
        }
        return audioObject;
    }

    public static AudioObject EndAudio(this GameObject gameObject)
    {
        var audioObject = gameObject.GetComponent<AudioObject>();
        if (audioObject == null)
        {
            audioObject = gameObject.AddComponent<AudioObject>();
        }
        audioObject.Stop();
        return audioObject;
    }
}
