/*
 * When the criteria say not to keep, sets the image's sprite and the rect's size to the assigned
 * values; either target may be left unset.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlatformSpecificImageUI : PlatformSpecific
{
	public Image image;

	public Sprite sprite;

	public RectTransform rectTransform;

	public Vector2 size;

	protected override void Apply(bool keep)
	{
		if (!keep)
		{
			if (image != null)
			{
				image.sprite = this.sprite;
			}
			if (rectTransform != null)
			{
				rectTransform.sizeDelta = this.size;
			}
		}
	}
}
