/*
 * Fixed vibration whose amplitudes fade over the end of its duration. Apply first writes the fixed
 * values, then scales the low and high amplitudes by a factor taken from the time left, each band
 * with its own fade length.
 */
using UnityEngine;

namespace Platform
{
	public class VibrationFaded : VibrationFixed
	{
		private readonly float fadeDurationLow;
		private readonly float fadeDurationHigh;

		/// <summary>
		/// Uses one fade length for both bands.
		/// </summary>
		public VibrationFaded(float freqLow, float ampLow, float freqHigh, float ampHigh, float duration, float fadeDuration) : base(freqLow, ampLow, freqHigh, ampHigh, duration)
		{
			this.fadeDurationLow = fadeDuration;
			this.fadeDurationHigh = fadeDuration;
		}

		public VibrationFaded(float freqLow, float ampLow, float freqHigh, float ampHigh, float duration, float fadeDurationLow, float fadeDurationHigh) : base(freqLow, ampLow, freqHigh, ampHigh, duration)
		{
			this.fadeDurationLow = fadeDurationLow;
			this.fadeDurationHigh = fadeDurationHigh;
		}

		public override IVibration Clone()
		{
			// Passes both fade lengths, so the copy fades exactly like this instance.
			return new VibrationFaded(frequencyLow, amplitudeLow, frequencyHigh, amplitudeHigh, duration, fadeDurationLow, fadeDurationHigh);
		}

		protected override void Apply(ref VibrationValue vibrationValue)
		{
			base.Apply(ref vibrationValue);

			// The factor comes from TimeLeft measured against the range 0 to the low band's fade
			// length.
			float ampFactorLow = Mapping.Normalize(TimeLeft, 0, fadeDurationLow, true);
			// Equal fade lengths reuse the low factor and skip a second Normalize call.
			float ampFactorHigh = fadeDurationLow == fadeDurationHigh ? ampFactorLow : Mapping.Normalize(TimeLeft, 0, fadeDurationHigh, true);

			vibrationValue.amplitudeLow *= ampFactorLow;
			vibrationValue.amplitudeHigh *= ampFactorHigh;
		}

	}
}
