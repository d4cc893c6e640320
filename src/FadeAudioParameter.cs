/*
 * Fades the mixer parameter handled by the SetAudioParameter base over duration seconds along
 * curve. Apply, FadeTo and FadeFrom all go through Fade, which starts the DoFade coroutine. While
 * a fade runs, Fade ignores new requests. ResetParameter stops a running fade before the base
 * resets the value.
 */
using System.Collections;
using UnityEngine;

public class FadeAudioParameter : SetAudioParameter
{
    public float duration = 1;
    public AnimationCurve curve = AnimationCurve.Linear(0, 0, 1.0F, 1);
    /// <summary>
    /// Fades in linear amplitude instead of decibels: -80 to 0 dB at the curve's midpoint gives
    /// about -6 dB, not -40.
    /// </summary>
    public bool linearizeDB = false;

    private Coroutine fading;

    public override void Apply()
    {
        Fade(Parameter, targetParameter);
    }

    public void FadeTo(float value)
    {
        Fade(Parameter, value);
    }

    public void FadeFrom(float value)
    {
        Fade(value, Parameter);
    }

    public void Fade(float from, float to)
    {
        // A request made while a fade runs is dropped, not queued.
        if (mixer != null && fading == null)
        {
            fading = StartCoroutine(DoFade(from, to));
        }
    }

    public override void ResetParameter()
    {
        if (fading != null)
        {
            // Stopped first so the coroutine cannot overwrite the reset value on its next frame.
            StopCoroutine(fading);
            fading = null;
        }
        base.ResetParameter();
    }

    void OnDisable()
    {
        // Deactivation ends the fade's coroutine; it is let go so that later fades can start.
        fading = null;
    }

    IEnumerator DoFade(float startValue, float targetValue)
    {
        if (linearizeDB)
        {
            startValue = startValue.DecibelToLinear();
            targetValue = targetValue.DecibelToLinear();
        }

        var timeRunning = 0.0F;
        do
        {
            // The curve is sampled by elapsed fraction, 0 at the start and just under 1 on the
            // last frame.
            var factor = curve.Evaluate(timeRunning / duration);
            var value = Mathf.Lerp(startValue, targetValue, factor);
            Parameter = linearizeDB ? value.LinearToDecibel() : value;
            // Waits one frame; Time.deltaTime then advances the clock.
            yield return 0;
            timeRunning += Time.deltaTime;
        } while (timeRunning < duration);

        // The last frame can stop short of the curve's end, so the exact target is written here.
        Parameter = linearizeDB ? targetValue.LinearToDecibel() : targetValue;
        fading = null;
    }
}
