/*
 * Constant vibration whose band values are clamped and which plays for a set real-time duration.
 * Play arms it with a sentinel end time. Each Update writes the values into the caller's
 * VibrationValue, starts the timer on its first call, and clears the value and stops once the end
 * time passes. Update returns false only when the vibration is not playing.
 */
using UnityEngine;

namespace Platform
{
	public class VibrationFixed : IVibration
	{
		protected readonly float frequencyLow;
		protected readonly float amplitudeLow;
		protected readonly float frequencyHigh;
		protected readonly float amplitudeHigh;

		protected readonly float duration;

		public VibrationFixed(float freqLow, float ampLow, float freqHigh, float ampHigh, float duration)
		{
			// The low band is limited to 40-640 and the high band to 80-1280, with amplitudes 0-1;
			// freqLow 20 becomes 40.
			frequencyLow = Mathf.Clamp(freqLow, 40f, 640f);
			amplitudeLow = Mathf.Clamp01(ampLow);

			frequencyHigh = Mathf.Clamp(freqHigh, 80f, 1280f);
			amplitudeHigh = Mathf.Clamp01(ampHigh);

			this.duration = duration;
		}

		public virtual IVibration Clone()
		{
			return new VibrationFixed(frequencyLow, amplitudeLow, frequencyHigh, amplitudeHigh, duration);
		}

		protected virtual void Apply(ref VibrationValue vibrationValue)
		{
			vibrationValue.frequencyLow = frequencyLow;
			vibrationValue.amplitudeLow = amplitudeLow;
			vibrationValue.frequencyHigh = frequencyHigh;
			vibrationValue.amplitudeHigh = amplitudeHigh;
		}

		bool isPlaying;
		float endTimeStamp = 0;

		public void Play()
		{
			isPlaying = true;
			// -1 delays the start of the timer until the next Update, not Play itself.
			endTimeStamp = -1;
		}

		public bool Update(ref VibrationValue vibrationValue)
		{
			if (!isPlaying)
				return false;

			if (endTimeStamp < Time.realtimeSinceStartup)
			{
				// -1 is below any real time, so the first Update after Play lands here; at time 10
				// with duration 0.3 the end is 10.3.
				if (endTimeStamp < 0)
				{
					endTimeStamp = Time.realtimeSinceStartup + duration;

					Apply(ref vibrationValue);
				}
				else
				{
					// This ending call still returns true, so the caller sends the cleared value
					// once.
					vibrationValue.Clear();
					Stop();
				}
			}
			else
			{
				Apply(ref vibrationValue);
			}

			return true;
		}

		public void Stop()
		{
			isPlaying = false;
		}

		/// <summary>
		/// Subclasses read this during Apply, once the end time is set; it is negative after the
		/// end passes.
		/// </summary>
		protected float TimeLeft => endTimeStamp - Time.realtimeSinceStartup;
	}
}
