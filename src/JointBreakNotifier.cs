using System;
using UnityEngine;

/// <summary>
/// Passes on the break of a joint on this object, since Unity tells only the joint's own object.
/// </summary>
public class JointBreakNotifier : MonoBehaviour {

	public event Action onJointBreak;

	void OnJointBreak(float breakForce) {
		if (onJointBreak != null) {
			onJointBreak();
		}
	}
}
