/*
 * Recomputes the limit rectangle from two marker transforms whenever the subscription fires, first
 * moving the min marker to local x zero.
 */
using UnityEngine;
using UnityEngine.Events;

public class FormableNodeAdaptiveLimits : FormableNode {

	public Transform limitsMin;
	public Transform limitsMax;

	public Subscription updateLimitsOn;

	// Use this for initialization
	protected override void Start () {
		base.Start();
		updateLimitsOn.Action = UpdateLimits;		
	}
	
	void UpdateLimits () {
		Vector3 lpos = limitsMin.localPosition;
		lpos.x = 0;
		limitsMin.localPosition = lpos;
		limits = new Rect(limitsMin.position, limitsMax.position - limitsMin.position);
	}
}
