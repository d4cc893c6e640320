/*
 * Int stat that sums added amounts; Submit throws NotImplementedException, so Add also throws when
 * submitOnAdd is set.
 */
using System;
using UnityEngine;

namespace Platform
{
	[CreateAssetMenu]
	public class IntStat : Stat<int>
	{
		protected override void AddValue (int add)
		{
			value += add;
		}

		public override void Submit () {
			throw new NotImplementedException ("Implement 'IAchievementManager.Submit(IntStat stat)'");
		}
	}
}
