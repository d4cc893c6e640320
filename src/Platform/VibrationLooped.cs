/*
 * Repeats a cloned vibration a set number of times, or until Stop when built without a count. When
 * the inner Update returns false, it counts down a loop and, unless none are left, restarts the
 * inner vibration and updates it in the same call, so no frame is skipped.
 */
namespace Platform
{
	public class VibrationLooped : IVibration
	{
		private readonly IVibration looped;
		private readonly int numLoops;

		public VibrationLooped(IVibration looped)
		{
			this.looped = looped.Clone();
			// -1 never reaches zero by decrementing, so the loop lasts until Stop.
			this.numLoops = -1;
		}

		public VibrationLooped(IVibration looped, int loops)
		{
			this.looped = looped.Clone();
			this.numLoops = loops;
		}


		private int loopsLeft;

		public void Play()
		{
			looped.Play();
			loopsLeft = numLoops;
		}

		public bool Update(ref VibrationValue vibrationValue)
		{
			// Also true before the first Play, since loopsLeft starts at 0.
			if (loopsLeft == 0)
			{
				vibrationValue.Clear();

				return false;
			}

			if(looped.Update(ref vibrationValue))
			{
				return true;
			}

			loopsLeft--;

			if (loopsLeft == 0)
				return false;

			// Restarting and updating at once means the next loop's first values are written on
			// this same frame.
			looped.Play();

			return looped.Update(ref vibrationValue);
		}

		public void Stop()
		{
			looped.Stop();
			loopsLeft = 0;
		}

		public IVibration Clone()
		{
			return new VibrationLooped(looped, numLoops);
		}
	}
}
