/*
 * Float stat that unlocks its achievement once the value reaches unlockThreshold, and can also
 * submit the stat.
 */
using UnityEngine;

namespace Platform
{
	[CreateAssetMenu]
	public class FloatStatAchievement: FloatStat
	{
		public Achievement toUnlock;
		public float unlockThreshold = 1f;
		public bool submitOnThreshold = true;
		public bool alsoSubmitStat = true;

		bool ThresholdReached {
			get {
				return value >= unlockThreshold;
			}
		}

		protected override void AddValue (float add)
		{
			// Captured before adding, so Submit fires only on the crossing: with threshold 1 and
			// value 0.6, adding 0.5 submits, but a later add does not.
			var wasReached = ThresholdReached;
			base.AddValue (add);
			if (submitOnThreshold && !wasReached && ThresholdReached) {
				Submit ();
			}
		}

		public override void Submit ()
		{
			if (alsoSubmitStat) {
				base.Submit ();
			}
			if (ThresholdReached) {
				toUnlock.Unlock ();
			}
		}
	}
}
