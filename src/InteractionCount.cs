using UnityEngine;

/// <summary>
/// Counts the player's interactions with the objects that report to it.
/// </summary>
public class InteractionCount : MonoBehaviour {
	public int Count { get; private set; }

	public void CountInteraction(GameObject source) {
		Count++;
	}
}
