using System;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Like Subscription, for a UnityEvent that passes a float.
/// </summary>
[Serializable]
public class SubscriptionFloat {
	public UnityEngine.Object source;
	[Tooltip("Name of a UnityEvent<float> field of the source")]
	public string eventName;

	UnityAction<float> action;

	public UnityAction<float> Action {
		get { return action; }
		set {
			var e = Subscription.FindEvent(source, eventName) as UnityEvent<float>;
			if (e != null) {
				if (action != null) { e.RemoveListener(action); }
				if (value != null) { e.AddListener(value); }
			}
			action = value;
		}
	}
}
