/*
 * Enables one component by the criteria result instead of toggling the GameObject.
 */
using UnityEngine;

public class PlatformSpecifigComponent : PlatformSpecific
{
	public MonoBehaviour component;

	protected override void Apply(bool keep)
	{
		component.enabled = keep;
	}
}
