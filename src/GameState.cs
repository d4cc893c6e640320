using System;
using System.IO;
using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// The player's progress and settings. One state is loaded lazily from a JSON file through
/// Platform.Locator.File (no file, null or "" gives the defaults) and written back on every change.
/// </summary>
[Serializable]
public class GameState {

	public const string FileName = "GameState.json";
	/// <summary>
	/// Volumes run from 0 to this many steps, the bar count of the settings rows.
	/// </summary>
	const float VolumeSteps = 10f;
	const string MusicParameter = "MusicVolume";
	const string SFXParameter = "SFXVolume";

	/// <summary>
	/// The part of the state that is synced between devices.
	/// </summary>
	[Serializable]
	public struct SyncedData {
		public int levelProgress;
		public int currentLevel;
		public long ticks;
	}

	/// <summary>
	/// Number of levels completed in order, which is also the index of the first open level.
	/// </summary>
	public int levelProgress;
	public int currentLevel;
	/// <summary>
	/// UTC ticks of the last change of progress or level; the sync dates the local side by it.
	/// </summary>
	public long ticks;
	[SerializeField] int musicVolume = 8;
	[SerializeField] int sfxVolume = 8;
	[SerializeField] bool hapticFeedback = true;

	static GameState current;
	static AudioMixer mixer;

	static string SavePath {
		get { return Path.Combine(Platform.Locator.File.SavePath, FileName); }
	}

	public static GameState GetCurrentGameState() {
		if (current == null) {
			string json = Platform.Locator.File.Exists(SavePath) ? Platform.Locator.File.ReadFile(SavePath) : null;
			current = string.IsNullOrEmpty(json) ? new GameState() : JsonUtility.FromJson<GameState>(json);
		}
		return current;
	}

	public static void Save() {
		Platform.Locator.File.WriteFile(SavePath, JsonUtility.ToJson(GetCurrentGameState()));
	}

	/// <summary>
	/// Keeps the mixer so the volumes apply now and on every later change.
	/// </summary>
	public static void Initialize(AudioMixer audioMixer) {
		mixer = audioMixer;
		ApplyVolumes();
	}

	static void ApplyVolumes() {
		if (mixer != null) {
			mixer.SetFloat(MusicParameter, (MusicVolume / VolumeSteps).LinearToDecibel());
			mixer.SetFloat(SFXParameter, (SFXVolume / VolumeSteps).LinearToDecibel());
		}
	}

	public static int MusicVolume {
		get { return GetCurrentGameState().musicVolume; }
		set {
			GetCurrentGameState().musicVolume = value;
			ApplyVolumes();
			Save();
		}
	}

	public static int SFXVolume {
		get { return GetCurrentGameState().sfxVolume; }
		set {
			GetCurrentGameState().sfxVolume = value;
			ApplyVolumes();
			Save();
		}
	}

	public static bool HapticFeedback {
		get { return GetCurrentGameState().hapticFeedback; }
		set {
			GetCurrentGameState().hapticFeedback = value;
			Save();
		}
	}

	public static void LevelStarted(int level) {
		GetCurrentGameState().currentLevel = level;
		SaveChange();
	}

	/// <summary>
	/// Opens the level after the current one.
	/// </summary>
	public static void LevelCompleted() {
		GameState state = GetCurrentGameState();
		state.levelProgress = Math.Max(state.levelProgress, state.currentLevel + 1);
		SaveChange();
	}

	static void SaveChange() {
		GetCurrentGameState().ticks = DateTime.UtcNow.Ticks;
		Save();
	}
}
