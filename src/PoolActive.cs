using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps a list of the enabled components of type T.
/// </summary>
public abstract class PoolActive<T> : MonoBehaviour where T : PoolActive<T> {
	static readonly List<T> active = new List<T>();

	protected virtual void OnEnable() {
		active.Add((T) this);
	}

	protected virtual void OnDisable() {
		active.Remove((T) this);
	}

	/// <summary>
	/// All enabled instances; the live list, to be read only.
	/// </summary>
	public static ICollection<T> GetObjects() {
		return active;
	}

	/// <summary>
	/// A new list of the enabled instances that are of type U.
	/// </summary>
	public static ICollection<T> GetObjects<U>() where U : T {
		return active.FindAll(o => o is U);
	}
}
