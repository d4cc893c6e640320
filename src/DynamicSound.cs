/*
 * Plays an AudioSource and ramps one of its parameters (volume, pitch, stereo pan or spatial
 * blend) toward mapped targets at speeds limited by attack and release times. Subscription events
 * bound in OnEnable call Play, PlayFull, UpdateFromValue and Stop. These map the input value
 * through mapping, start or end audio through the AudioObject extensions, and set ParameterValue.
 * Setting ParameterValue launches UpdateParameterValue, which steps the parameter once per fixed
 * update. Only one ramp runs at a time; later sets only move its target. Awake must build the
 * parameter delegates and Start the speed limits before any ramp runs.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using Object = UnityEngine.Object;
using static UnityEngine.AudioSettings;

[RequireComponent(typeof(AudioSource))]
public class DynamicSound : MonoBehaviour
{
    /// <summary>
    /// The order matters: the enum value indexes neutralValues.
    /// </summary>
    public enum SoundParameter
    {
        volume, pitch, panStereo, spatialBlend
    }
    [Serializable]
    public struct Events
    {
        public SubscriptionFloat play;
        public Subscription playFull;
        /// <summary>
        /// If set, PlayFull starts audio without touching the parameter; otherwise it ramps to
        /// mapping.to[1].
        /// </summary>
        public bool atCurrentVolume;
        public SubscriptionFloat update;
        public Subscription stop;
    }
    private delegate float ParameterGetter();
    private delegate void ParameterSetter(float value);
    [SerializeField]
    private SoundParameter parameter;
    public MapFloat mapping = new MapFloat(1, 20, 0, 1);
    [SerializeField]
    [Tooltip("The time [s] it takes the parameter to get from Mapping.To[0] to Mapping.To[1]")]
    private float attack;
    [SerializeField]
    [Tooltip("The time [s] it takes the parameter to get from Mapping.To[1] to Mapping.To[0]")]
    private float release;
    [Tooltip("If >= 0 a sound can be started multiple times after it played for replayTimeout [s]")]
    public float replayTimeout = -1;

    /// <summary>
    /// Infinite until Start recomputes them, so any ramp before Start reaches its target in one
    /// step.
    /// </summary>
    private float maxAttackSpeed = float.PositiveInfinity;
    private float maxReleaseSpeed = float.NegativeInfinity;
    private float parameterTargetValue;
    /// <summary>
    /// The time of the last ramp step; UpdateParameterValue sets it to the current time whenever a
    /// new ramp starts, so an idle period is not counted as a step.
    /// </summary>
    private float lastChange = float.NegativeInfinity;
    /// <summary>
    /// A ramp moving in the mapping's direction uses the attack speed, and one moving the other way
    /// uses the release speed.
    /// </summary>
    private int mappingDirection = 1;
    /// <summary>
    /// True while an UpdateParameterValue loop is running; other sets then only replace
    /// parameterTargetValue and exit.
    /// </summary>
    bool inProgress;
    /// <summary>
    /// Starts far in the past so the replay timeout never blocks the first play.
    /// </summary>
    private float lastPlay = float.MinValue;
    Coroutine stopCoroutine;
    private bool IsStopping
    {
        get
        {
            return stopCoroutine != null;
        }
        // Any assignment, true or false, cancels a pending stop; StartSound assigns false to do
        // that.
        set
        {
            if (stopCoroutine != null)
            {
                StopCoroutine(stopCoroutine);
                stopCoroutine = null;
            }
        }
    }

    private AudioSource source;
    private ParameterGetter GetParameterValue;
    private ParameterSetter SetParameterValue;
    /// <summary>
    /// Resting values by SoundParameter index: volume 0, pitch 1, pan 0, spatial blend 1; ramps
    /// start from here and release toward here.
    /// </summary>
    float[] neutralValues = new float[] { 0, 1, 0, 1 };
    [Tooltip("Check to kickstart sound with update event or restart oneshot if done playing")]
    public bool autoPlay;
    public Events events;

    public float Attack
    {
        get
        {
            return attack;
        }

        set
        {
            attack = value;
            // Speed per second over the mapped range: Lower 0, Upper 1 and attack 0.5 give 2 per
            // second; an attack of 0 gives infinity, which means an instant jump.
            maxAttackSpeed = (mapping.Upper - mapping.Lower) / attack;
        }
    }

    public float Release
    {
        get
        {
            return release;
        }

        set
        {
            release = value;
            // Negative by construction: Lower 0, Upper 1 and release 0.5 give -2 per second.
            maxReleaseSpeed = (mapping.Lower - mapping.Upper) / release;
        }
    }
    public SoundParameter Type
    {
        get
        {
            return parameter;
        }

        set
        {
            parameter = value;
            // The delegates let the ramp read and write the chosen AudioSource property without
            // switching on every step.
            switch (parameter)
            {
                case SoundParameter.volume:
                    GetParameterValue = () => { return source.volume; };
                    SetParameterValue = (float volume) => { source.volume = volume; };
                    break;
                case SoundParameter.pitch:
                    GetParameterValue = () => { return source.pitch; };
                    SetParameterValue = (float pitch) => { source.pitch = pitch; };
                    break;
                case SoundParameter.panStereo:
                    GetParameterValue = () => { return source.panStereo; };
                    SetParameterValue = (float panStereo) => { source.panStereo = panStereo; };
                    break;
                case SoundParameter.spatialBlend:
                    GetParameterValue = () => { return source.spatialBlend; };
                    SetParameterValue = (float spatialBlend) => { source.spatialBlend = spatialBlend; };
                    break;
            }
        }
    }

    private float ParameterValue
    {
        set
        {
            // Each set starts a coroutine; while another ramp runs, it only records the new
            // target.
            StartCoroutine(UpdateParameterValue(value));
        }
    }

    private void OnEnable()
    {
        if (events.play == null)
        {
            events.play = new SubscriptionFloat();
        }
        if (events.playFull == null)
        {
            events.playFull = new Subscription();
        }
        if (events.update == null)
        {
            events.update = new SubscriptionFloat();
        }
        if (events.stop == null)
        {
            events.stop = new Subscription();
        }
        // Binding here and clearing in OnDisable means the events reach this component only while
        // it is enabled.
        events.play.Action = Play;
        events.playFull.Action = PlayFull;
        events.update.Action = UpdateFromValue;
        events.stop.Action = Stop;
    }

    private void OnDisable()
    {
        // Deactivation ends the ramp and stop coroutines, so later updates must not wait for them.
        inProgress = false;
        stopCoroutine = null;
        events.play.Action = null;
        events.playFull.Action = null;
        events.update.Action = null;
        events.stop.Action = null;
    }

    void Awake()
    {
        source = GetComponent<AudioSource>();
        //hack. Force re-evaluation of parameter Type
        Type = parameter;
    }

    void Start()
    {
        //hack. Force re-evaluation of attack and release time
        Attack = attack;
        Release = release;

        // Computed once; a mapping changed later keeps the old direction.
        mappingDirection = Math.Sign(mapping.Upper - mapping.Lower);
    }

    public void Play(float from)
    {
        if (CanPlay)
        {
            // The input goes through mapping first; with the default mapping an input of 20 yields
            // a target of 1.
            StartSound(mapping.Map(from));
        }
    }

    public void PlayFull()
    {
        if (CanPlay)
        {
            if (events.atCurrentVolume)
            {
                StartSound();
            }
            else
            {
                StartSound(mapping.to[1]);
            }
        }
    }
    public void UpdateFromValue(float from)
    {
        if (autoPlay && CanPlay)
        {
            // With autoPlay, an update can start a silent sound; otherwise it only moves the ramp
            // target.
            StartSound(mapping.Map(from));
        }
        else
        {
            ParameterValue = mapping.Map(from);
        }
    }
    bool CanPlay
    {
        get
        {
            // A sound that is fading out or silent can always be started again.
            if (IsStopping || !source.isPlaying)
            {
                return true;
            }
            if (replayTimeout >= 0)
            {
                // While playing, a restart needs replayTimeout seconds since the last play: with
                // 0.5, a play 0.3 s after the last one is refused; the default of -1 never allows
                // it.
                return PlayedLast >= replayTimeout;
            }
            return false;
        }
    }

    private float PlayedLast
    {
        get
        {
            // Measured in Time.time, while ramps use fixed time.
            return Time.time - lastPlay;
        }
    }

    public void Stop()
    {
        if (source.isPlaying)
        {
            StopSound();
        }
    }

    void StartSound(float startValue)
    {
        IsStopping = false;
        // Only a silent source with an attack time is reset to its neutral value, so it fades in;
        // a source that is already playing ramps from its current value.
        if (attack > 0 && !source.isPlaying)
        {
            // Setting lastChange first keeps the ramp from counting the idle time before this play
            // as a step.
            lastChange = time;
            SetParameterValue(neutralValues[(int)parameter]);
        }
        ParameterValue = startValue;
        StartSound();
    }

    void StartSound()
    {
        source.gameObject.StartAudio();
        lastPlay = Time.time;
    }

    void StopSound()
    {
        // With a release time the parameter ramps to neutral before audio ends; the IsStopping
        // check keeps a second stop from starting another coroutine.
        if (release > 0)
        {
            if (!IsStopping)
            {
                stopCoroutine = StartCoroutine(WaitForStop());
            }
        }
        else
        {
            source.gameObject.EndAudio();
        }
    }

    IEnumerator WaitForStop()
    {
        lastChange = time;
        // This runs inside StartCoroutine before stopCoroutine is assigned, so the ramp started
        // here still sees IsStopping as false and is not skipped.
        ParameterValue = neutralValues[(int)parameter];
        // Waits, one fixed step at a time, for the release ramp to reach neutral before ending
        // audio.
        while (inProgress)
        {
            yield return Yield;
        }
        source.gameObject.EndAudio();
        stopCoroutine = null;
    }

    IEnumerator UpdateParameterValue(float value)
    {
        // Once a stop is pending, new targets are ignored so they cannot override the release
        // ramp.
        if (IsStopping) { yield break; }
   
        parameterTargetValue = value;

        // A ramp is already running; it picks up the new target on its next step.
        if (inProgress) { yield break; }

        lastChange = time;

        inProgress = true;
        while (true)
        {
            // can't wait for floating update because if it falls out of the scene view updates cease and yield deadlocks.
            yield return Yield;

            var deltaTime = time - lastChange;
            lastChange = time;
            // A step at the same fixed time as lastChange has no elapsed time, so it is skipped.
            if (deltaTime <= 0)
            {
                continue;
            }
            var currentValue = GetParameterValue();
            var valueDiff = parameterTargetValue - currentValue;
            var diffDirection = Math.Sign(valueDiff);

            if (diffDirection == 0) break;

            // Example: mappingDirection 1, current 0 and target 1 give diffDirection 1, so the
            // attack speed applies.
            var maxChangePerSec = mappingDirection == diffDirection ? maxAttackSpeed : maxReleaseSpeed;
            var maxChange = maxChangePerSec * deltaTime;
            // The step is clamped toward the target: at -2 per second and a 0.02 s step, going
            // from 1 to 0 gives Max(-1, -0.04) = -0.04.
            var valueChange = diffDirection < 0 ? Math.Max(valueDiff, maxChange) : Math.Min(valueDiff, maxChange);
            var updatedParameterValue = currentValue + valueChange;
            SetParameterValue(updatedParameterValue);

            // True only when the clamp chose the full remaining difference, meaning the target was
            // reached this step.
            if (valueChange == valueDiff)
            {
                break;
            }
        }
        inProgress = false;
    }

    /// <summary>
    /// Paired with WaitForFixedUpdate so each delta spans whole fixed steps.
    /// </summary>
    private float time => Time.fixedTime;
    private YieldInstruction Yield => new WaitForFixedUpdate();
}
