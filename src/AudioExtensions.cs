/*
 * Extension helpers that compute audio clip timings and convert between linear gain and decibels.
 */
using System;
using UnityEngine;

public static class AudioExtensions
{
    public static double lengthDouble(this AudioClip clip)
    {
        return (double)clip.samples / clip.frequency;
    }
    
	public static double endTime(this AudioSource source)
    {
        // Works in samples and ignores pitch, giving the DSP-clock time at which the rest of the
        // clip would end at normal speed.
        var restSamples = source.clip.samples - source.timeSamples;
        var restSeconds = (double) restSamples / source.clip.frequency;
        return AudioSettings.dspTime + restSeconds;
    }

    public static float Duration(this AudioSource source)
    {
        // Scaled by pitch: a 4 s clip at pitch 2 lasts 2 s.
        return source.clip.length / source.pitch;
    }

    public static float RestDuration(this AudioSource source)
    {
        return (source.clip.length - source.time) / source.pitch;
    }

    public static float LinearToDecibel(this float linear)
    {
        // lower limit of safety
        return linear == 0 ? -80 : (float)(20 * Math.Log10(linear));
    }
    public static float LinearToDecibel(this float linear, float factor)
    {
        // lower limit of safety
        return linear == 0 ? -80 : (float)(factor * Math.Log10(linear));
    }

    public static float DecibelToLinear(this float dB)
    {
        // Inverse of the 20·log10 form: -6 dB gives about 0.501.
        return (float)Math.Pow(10, dB / 20);
    }
}
