using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The game's levels in order: scene names and the colours of the fades into and out of each.
/// The index of a level is its number in LevelLoader.LevelNumber and GameState.currentLevel.
/// </summary>
[CreateAssetMenu]
public class LevelList : ScriptableObject {

	[Serializable]
	public class Level {
		public string sceneName;
		public Color fadeInColor = Color.black;
		public Color fadeOutColor = Color.black;
	}

	public Level[] levels;

	/// <summary>
	/// Null for an index outside the list (synced data may name a level this build lacks).
	/// </summary>
	public string GetLevelName(int index) {
		return index >= 0 && index < levels.Length ? levels[index].sceneName : null;
	}

	/// <summary>
	/// Records the level as the current one and loads its scene; the active scene is loaded again
	/// only when reload is set. A name not in the list does nothing.
	/// </summary>
	public void LoadLevel(string levelName, bool reload) {
		int index = Array.FindIndex(levels, level => level.sceneName == levelName);
		if (index < 0) {
			return;
		}
		LevelLoader.LevelNumber = index;
		GameState.LevelStarted(index);
		if (reload || SceneManager.GetActiveScene().name != levelName) {
			SceneManager.LoadScene(levelName);
		}
	}

	public Color GetLevelFadeInColor() {
		return levels[LevelLoader.LevelNumber].fadeInColor;
	}

	public Color GetLevelFadeOutColor() {
		return levels[LevelLoader.LevelNumber].fadeOutColor;
	}
}
