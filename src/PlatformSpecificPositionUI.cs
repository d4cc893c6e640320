/*
 * When the criteria say not to keep, moves the rect transform to the assigned anchored position.
 */
using UnityEngine;

public class PlatformSpecificPositionUI : PlatformSpecific
{
	public RectTransform rectTransform;

	public Vector2 position;

	protected override void Apply(bool keep)
	{
		if (!keep && rectTransform != null)
		{
			rectTransform.anchoredPosition = this.position;
		}
	}
}
