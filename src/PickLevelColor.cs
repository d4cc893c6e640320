/*
 * At start, tints the attached Image with the level's fade-in colour at full alpha or its fade-out
 * colour at zero alpha, depending on inOrOut. Without a GameController instance, the Image keeps
 * its own RGB and only the alpha changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class PickLevelColor : MonoBehaviour {

	public enum LevelColorMode {
		colorIn,
		colorOut
	}

	public LevelColorMode inOrOut = LevelColorMode.colorOut;

	void Start () {
		Image levelColorImage = GetComponent<Image>();
		if (levelColorImage != null) {
			Color color = levelColorImage.color;

			if (inOrOut == LevelColorMode.colorIn) {
				if (GameController.Instance != null) {
					color = GameController.LevelList.GetLevelFadeInColor();
				}
				color.a = 1f;
			} else {
				if (GameController.Instance != null) {
					color = GameController.LevelList.GetLevelFadeOutColor();
				}
				color.a = 0.0f;
			}

			levelColorImage.color = color;
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
