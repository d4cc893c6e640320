/*
 * Achievement asset whose id is normalized in the editor to upper case with underscores; Unlock
 * reports it to the achievement service from Locator.
 */
using UnityEngine;

namespace Platform
{
	[CreateAssetMenu]
	public class Achievement : ScriptableObject, IAchievement
	{
		[SerializeField]
		string id;

		public string Id { get { return id; } }

		void OnValidate()
		{
			// make the id all caps, no spaces
			this.id = this.id.Trim().ToUpper().Replace(' ', '_');
		}

		public void Unlock()
		{
			Locator.Achievements.SetAchieved(this);
		}
	}
}
