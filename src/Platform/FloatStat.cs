/*
 * Float stat that sums every added amount and submits itself to the achievement service from
 * Locator.
 */
using UnityEngine;

namespace Platform
{
	[CreateAssetMenu]
	public class FloatStat: Stat<float>
	{
		protected override void AddValue (float add)
		{
			value += add;
		}

		public override void Submit ()
		{
			Locator.Achievements.Submit (this);
		}
	}
}
