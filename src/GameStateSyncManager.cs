using System;
using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>
/// Syncs progress with the last synced record, a JSON file kept through Platform.Locator.File
/// (which a platform may share between devices).
/// </summary>
public static class GameStateSyncManager {

	public const string FileName = "SyncedData.json";

	/// <summary>
	/// After delay seconds of real time (so it also runs while paused), on runner: the newer of the
	/// local data, dated by the local state's last save, and the stored record wins, with the larger
	/// levelProgress. The result is stored, kept in GameState and handed to onSuccess; a failure
	/// calls onError with its message instead.
	/// </summary>
	public static void DelayedSyncData(GameState.SyncedData data, Action<GameState.SyncedData> onSuccess, Action<string> onError, MonoBehaviour runner, float delay) {
		data.ticks = GameState.GetCurrentGameState().ticks;
		runner.StartCoroutine(Sync(data, onSuccess, onError, delay));
	}

	static IEnumerator Sync(GameState.SyncedData data, Action<GameState.SyncedData> onSuccess, Action<string> onError, float delay) {
		yield return new WaitForSecondsRealtime(delay);
		string error = null;
		try {
			data = Merge(data);
		} catch (Exception e) {
			error = e.Message;
		}
		if (error == null) {
			onSuccess(data);
		} else {
			onError(error);
		}
	}

	static GameState.SyncedData Merge(GameState.SyncedData local) {
		var file = Platform.Locator.File;
		string path = Path.Combine(file.SavePath, FileName);
		string json = file.Exists(path) ? file.ReadFile(path) : null;
		GameState.SyncedData merged = local;
		if (!string.IsNullOrEmpty(json)) {
			GameState.SyncedData stored = JsonUtility.FromJson<GameState.SyncedData>(json);
			if (stored.ticks > local.ticks) {
				merged = stored;
			}
			merged.levelProgress = Math.Max(stored.levelProgress, local.levelProgress);
		}
		file.WriteFile(path, JsonUtility.ToJson(merged));

		GameState state = GameState.GetCurrentGameState();
		if (state.levelProgress < merged.levelProgress) {
			state.levelProgress = merged.levelProgress;
			GameState.Save();
		}
		return merged;
	}
}
