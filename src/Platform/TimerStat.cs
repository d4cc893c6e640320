/*
 * Times the spans between StartTimer and StopTimer and adds each elapsed span, measured in
 * Time.time seconds, to a FloatStat.
 */
using UnityEngine;

namespace Platform
{
	public class TimerStat : MonoBehaviour
	{
		public FloatStat stat;
		public bool startResetsTimer;
		public bool stopOnDisable;

		/// <summary>
		/// A value of -1 marks the timer as stopped.
		/// </summary>
		float startTime = -1;

		bool TimerStarted { get { return startTime >= 0; } }

		public void OnDisable ()
		{
			if (stopOnDisable) {
				StopTimer ();
			}
		}

		public void StartTimer ()
		{
			// While the timer is running, StartTimer keeps the original start unless
			// startResetsTimer is set.
			if (startResetsTimer || !TimerStarted) {
				startTime = Time.time;
			}
		}

		public void StopTimer ()
		{
			if (TimerStarted) {
				// Starting at 10 and stopping at 12.5 adds 2.5.
				var elapsed = Time.time - startTime;
				stat.Add (elapsed);
				startTime = -1;
			}
		}

		public void Submit ()
		{
			stat.Submit ();
		}
	}
}
