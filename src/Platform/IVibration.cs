namespace Platform
{
	public interface IVibration
	{
		IVibration Clone();
		void Play();
		/// <summary>
		/// True while the vibration produced a value.
		/// </summary>
		bool Update(ref VibrationValue vibrationValue);
		void Stop();
	}
}
