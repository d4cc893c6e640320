/*
 * Routes animation events and direct calls to child objects and starts or stops audio on them
 * through the StartAudio and EndAudio extensions. Each Play or Stop variant first resolves a
 * GameObject through one of the GetObject overloads and then hands it to PlayObject or StopObject.
 * Events can name their target by object reference, child name or Sound value. The Animator cached
 * in Start filters out events from clips that are not the prevailing animation.
 */
using System;
using UnityEngine;
using UnityDebugger;
using Object = UnityEngine.Object;

public class AnimationSound : MonoBehaviour
{
    /// <summary>
    /// An animation event's int parameter is cast to this enum, so Step is 1, Switch is 2 and React
    /// is 10; None (0) is never reached from an event because the int must be positive.
    /// </summary>
    public enum Sound
    {
        None, Step, Switch, React = 10
    }
    [Tooltip("Prevent the sound from playing twice")]
    public bool checkPlaying;
    private Animator animator;

    private void Start()
    {
        // Without an Animator this stays null, and PlayEvent and StopEvent then act on every event
        // unfiltered.
        animator = GetComponent<Animator>();
    }

    /// <summary>
    /// The first usable field wins: an object reference, then a non-empty string, then a positive
    /// int; an event with none of these fails the assertion and yields null.
    /// </summary>
    GameObject GetObject(AnimationEvent animationEvent)
    {
        if(animationEvent.objectReferenceParameter != null)
        {
            return GetObject(animationEvent.objectReferenceParameter);
        }
        else if(animationEvent.stringParameter != null && !animationEvent.stringParameter.Equals(String.Empty))
        {
            return GetObject(animationEvent.stringParameter);
        }
        else if(animationEvent.intParameter > 0)
        {
            return GetObject((Sound)animationEvent.intParameter);
        }
        Debugger.AssertNotNull(null, nameof(animationEvent), this);
        return null;
    }

    GameObject GetObject(Object obj)
    {
        var component = obj as Component;
        // Accepts either a Component, whose GameObject is used, or a GameObject itself.
        GameObject gameObject = component != null ? component.gameObject : obj as GameObject;
        Debugger.AssertNotNull(gameObject, "obj (has to be GameObject or Component)", this);
        return gameObject;
    }

    GameObject GetObject(Sound sound)
    {
        if(sound == Sound.None) return null;
        // The child's name is built from the enum name, e.g. Sound.Step looks up the child "Step
        // Sound".
        return GetObject(sound.ToString() + " Sound");
    }

    GameObject GetObject(string child)
    {
        // transform.Find searches the children of this transform by name, not the whole scene.
        var childTransform = transform.Find(child);
        Debugger.AssertNotNull(childTransform, $"child with name {child}", this);
        return childTransform.gameObject;
    }

    public void PlayEvent(AnimationEvent playEvent)
    {
        // Events fired by an animation that is not prevailing on the animator are dropped, so a
        // clip that is blending out does not trigger its sounds.
        if (animator != null && !playEvent.IsPrevailingAnimation(animator))
        {
            return;
        }
        PlayObject(GetObject(playEvent));
    }

    public void Play(Sound sound)
    {
        if (sound == Sound.None) return;

        PlayObject(GetObject(sound));
    }

    public void PlayChild(String child)
    {
        PlayObject(GetObject(child));
    }

    public void PlayObject(GameObject playObject)
    {
        playObject.StartAudio(checkPlaying);
    }

    public void StopEvent(AnimationEvent stopEvent)
    {
        if (animator != null && !stopEvent.IsPrevailingAnimation(animator))
        {
            return;
        }
        StopObject(GetObject(stopEvent));
    }

    public void Stop(Sound sound)
    {
        if (sound == Sound.None) return;

        StopObject(GetObject(sound));
    }


    public void StopChild(String child)
    {
        StopObject(GetObject(child));
    }

    public void StopObject(GameObject stopObject)
    {
        stopObject.EndAudio();
    }
}
