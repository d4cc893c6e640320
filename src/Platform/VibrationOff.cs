/*
 * Vibration that clears the value on the first Update after Play and then stops, so Update returns
 * true exactly once per Play.
 */
namespace Platform
{
	public class VibrationOff : IVibration
	{
		public IVibration Clone()
		{
			return new VibrationOff();
		}

		bool isPlaying;

		public void Play()
		{
			isPlaying = true;
		}

		public bool Update(ref VibrationValue vibrationValue)
		{
			if (!isPlaying)
				return false;

			vibrationValue.Clear();
			Stop();

			return true;
		}

		public void Stop()
		{
			isPlaying = false;
		}
	}
}
