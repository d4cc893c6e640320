using UnityEngine;

/// <summary>
/// Base of the scene's single controllers. Instance is the live component, found lazily (also in
/// edit mode) and found again once the old one is destroyed; null when the scene has none.
/// </summary>
public class SingletonBehavior<T> : MonoBehaviour where T : MonoBehaviour {

	private static T instance;

	public static T Instance {
		get {
			if (instance == null) {
				instance = FindObjectOfType<T>();
			}
			return instance;
		}
	}
}
