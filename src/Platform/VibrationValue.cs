/*
 * Two-band vibration value of amplitudes and frequencies that callers fill, clear and fold into
 * one number per band.
 */
using UnityEngine;

namespace Platform
{
	public struct VibrationValue
	{
		public float amplitudeLow;
		public float frequencyLow;
		public float amplitudeHigh;
		public float frequencyHigh;

		public void Clear()
		{
			amplitudeLow = 0;
			frequencyLow = 0;
			amplitudeHigh = 0;
			frequencyHigh = 0;
		}

		public void Squish(out float low, out float high)
		{
			// Each band becomes frequency times amplitude; 160 at amplitude 0.5 gives 80.
			low = frequencyLow * amplitudeLow;
			high = frequencyHigh * amplitudeHigh;
		}

		public void Squish(out int low, out int high)
		{
			// Same product, rounded to the nearest integer; 150 * 0.333 gives 49.95, stored as 50.
			low = Mathf.RoundToInt(frequencyLow * amplitudeLow);
			high = Mathf.RoundToInt(frequencyHigh * amplitudeHigh);
		}
	}
}
