/*
 * Holds input permission flags, raises game-wide events for shaping, camera, character, outlines
 * and level end, and manages pausing. Shaping is counted: the first AnnounceShaping raises
 * shapingStarted and blocks movement, and the call that brings the count back to zero restores
 * movement and raises shapingDone. Pausing is keyed by source object, so the game stays paused
 * until every source that paused it unpauses. On regaining focus it syncs progress and loads the
 * level another device reports as current.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.Audio;
using UnityEngine.Serialization;
using System;

public class GameController : SingletonBehavior<GameController> {

	#region Main flags
	[SerializeField] private bool allowMovement = true;
	[SerializeField] private bool allowTerraforming = true;
	[SerializeField] private bool projectedIntersections = true;
	#endregion

	#region Events
	[SerializeField] private bool enableMenuInput; 
	public UnityEvent shapingStarted;
	[FormerlySerializedAs("shapingFinished")]
	public UnityEvent shapingDone; 
	public UnityEvent showOutlines;
	public UnityEvent hideOutlines;
	public UnityEvent snapChanged;

	public UnityEvent cameraTriggerEntered;
	public UnityEvent cameraMoveStarted;
	public UnityEvent cameraMoveDone;

	public UnityEvent characterChanged;

	public UnityEvent levelFinished;
	public UnityEvent levelAborted;

	public UnityEventBool pauseChanged;
	#endregion

	#region Properties
	public bool LockInput { get; set; }
	public bool AllowMovement {
		// LockInput masks the stored flag only when read, so unlocking brings back the earlier
		// permission.
		get { return allowMovement && !LockInput; }
		set {
			// Requests to allow movement are ignored while shaping; AnnounceShapingDone allows it
			// again once the count reaches zero.
			allowMovement = value && !IsShaping;
		}
	}
	public bool AllowTerraforming { get { return allowTerraforming && !LockInput; } 
		set {
			allowTerraforming = value;
		}
	}
	public bool ProjectedIntersections { get { return projectedIntersections; } set { projectedIntersections = value; } }

	private int numShaping = 0;
	public bool IsShaping { get { return numShaping != 0; } }

	private bool tutorialKeepOutline = false;
	public bool TutorialKeepOutline {
		get { return tutorialKeepOutline; }
		set { tutorialKeepOutline = value; }
	}
	#endregion

	#region Global state
	[SerializeField] private LevelList levelList;
	public AudioMixer mainMix;
	public static LevelList LevelList {
		get { return Instance.levelList; }
	}

	public static bool LevelActive { get; set; }
	public static bool GameShuttingDown { get; private set; }

	#endregion

	#region Lifecycle
	void Awake() {
		LevelActive = true;
		GameShuttingDown = false;
		EnableMenuInput(enableMenuInput);
	}	

	void OnValidate() {
		if (Application.isPlaying) {
			ProjectedIntersections = projectedIntersections;
		}
	}

	void OnApplicationFocus(bool hasFocus) {
		if (hasFocus) {
			GameState gs = GameState.GetCurrentGameState();

			GameState.SyncedData data;
			// The record is built from the current saved state and stamped with UTC ticks; the
			// sync runs after 0.5 s, and errors are only logged.
			data.levelProgress = gs.levelProgress;
			data.currentLevel = gs.currentLevel;
			data.ticks = System.DateTime.UtcNow.Ticks;
			GameStateSyncManager.DelayedSyncData(data, OnSyncSuccessful, delegate (string error) { Debug.Log(error);}, this,0.5f);
		}
	}

	void OnSyncSuccessful(GameState.SyncedData syncedData) {
		Debug.Log("Save successful. Check if we have to reload level");
		if (LevelLoader.LevelNumber != syncedData.currentLevel) {
			
			Debug.Log("currentLevel has changed on other device. Loading new level: " + syncedData.currentLevel + " name: " + levelList.GetLevelName(syncedData.currentLevel));
			levelList.LoadLevel(levelList.GetLevelName(syncedData.currentLevel), false);
		}
	}

	void OnApplicationQuit() {
		LevelActive = false;
		GameShuttingDown = true;
	}

	void Start() {
		UnityDebugger.Debugger.LogLevel = UnityDebugger.LogLevel.None;
		if (mainMix != null) {
			GameState.Initialize(mainMix);
		}
		Application.targetFrameRate = 60;
		if (Cam != null) {
			Cam.transparencySortMode = TransparencySortMode.Orthographic;
		}
		iOSHapticFeedback.Instance.useHaptic = GameState.HapticFeedback;
	}

	void OnDestroy() {
		// Pausing sets timeScale to 0, so it is reset to 1 if the controller is destroyed while
		// paused.
		if (GamePaused) {
			Time.timeScale = 1;
		}
	}
	#endregion
	
	#region Events

	public void AnnounceShaping() {
		bool wasShaping = IsShaping;
		// Events fire only on the change from 0 to 1, so two nested shaping calls raise
		// shapingStarted once.
		numShaping++;
		if (!wasShaping) {
			shapingStarted.Invoke();
			AllowMovement = false;
		}
	}

	public void AnnounceShapingDone() {
		numShaping--;
		// Movement is allowed again before shapingDone is raised, so listeners see it enabled. A
		// negative count still counts as shaping, which is the only way the warning branch is
		// reached.
		if (!IsShaping) {
			AllowMovement = true;
			shapingDone.Invoke();
		} else if (numShaping < 0) {
			UnityDebugger.Debugger.LogWarning("Shaping done called more often than shaping started! numShaping = " + numShaping, this);
		}
	}
	public void AnnounceSnapChanged() { 
		snapChanged.Invoke();
	}

	public void AnnouceCameraChanged() {
		cameraMoveDone.Invoke();
	}

	public void AnnounceCharacterChanged() {
		characterChanged.Invoke();
	}

	public void AnnounceShowOutlines() {
		showOutlines.Invoke();
	}

	public void AnnounceHideOutlines() {
		hideOutlines.Invoke();
	}

	#endregion

	#region Pausing
	private bool inputWasLockedBeforePause;

	private List<UnityEngine.Object> pausingObjects = new List<UnityEngine.Object>(); 

	public bool GamePaused {
		get { return pausingObjects.Count > 0; }
	}

	public void PauseGame(UnityEngine.Object source, bool pause) {
		bool gamePausedBeforePausing = GamePaused;
		bool sourceAlreadyPausing = gamePausedBeforePausing && pausingObjects.Contains(source);
		// Returns when nothing would change, such as pausing a source already listed or unpausing
		// one that is not, so no source is added twice.
		if (pause == sourceAlreadyPausing) {
			return;
		}
		if (pause) {
			pausingObjects.Add(source);
		} else {
			pausingObjects.Remove(source);
		}
		// Time scale, input lock and menu input change only when the overall paused state flips,
		// that is for the first source to pause or the last to unpause.
		if (GamePaused != gamePausedBeforePausing) {
			Time.timeScale = pause ? 0 : 1;
			if (pause) {
				// The lock state is saved and restored on unpause, so pausing does not clear a
				// lock set elsewhere.
				inputWasLockedBeforePause = LockInput; 
				LockInput = true;
			} else {
				LockInput = inputWasLockedBeforePause;
			}
			pauseChanged.Invoke(pause);
			EnableMenuInput(pause);
		}
	}
	#endregion
	
	public void EnableMenuInput(bool enable) {
		Platform.Locator.InputIndex = enable ? 1 : 0;
	}

	public void LevelFinished() {
		levelFinished.Invoke();
		GameState.LevelCompleted();
	}

	public void LevelAborted() {
		levelAborted.Invoke();
	}

	public bool IsCharacter(Component component) {
		return IsCharacter(component.gameObject);
	}
	public bool IsCharacter(GameObject go) {
		return go.GetComponent<Character>() != null;
	}

	public void EnablePuzzleInput() {
		AllowMovement = true;
		AllowTerraforming = true;
	}

	public void DisablePuzzleInput() {
		AllowMovement = false;
		AllowTerraforming = false;
	}

	private bool IsLayerVisible(Vector2 screenPosition, params string[] layerNames) {
		RaycastHit hit;
		int queryLayer = LayerMask.GetMask(layerNames);
		int blockingLayers = LayerMask.GetMask("Hill", "Block");
		// Hill and Block layers are added to the query so that they can hide a queried object; the
		// result is true only when the reported hit is on a queried layer.
		int visibilityQueryLayer = blockingLayers | queryLayer;
		if (Camera.main.IsScreenPositionOverObject(screenPosition, visibilityQueryLayer, out hit)) {
			// Turns the layer index into a mask bit: layer 8 becomes 256.
			var hitLayer = 1 << hit.collider.gameObject.layer;
			return (hitLayer & queryLayer) != 0; 
		}
		return false;
	}

	public bool CanInteract(Vector2 screenPosition) {
		// An Interactive or Boat object must be the visible hit, and an Interaction Block object
		// must not be.
		return IsLayerVisible(screenPosition, "Interactive", "Boat") && !IsLayerVisible(screenPosition, "Interaction Block");
	}

	public bool CanDrag(Vector2 screenPosition) {
		return IsLayerVisible(screenPosition, "Draggable", "Boat");
	}

	public Camera Cam {
		get {
			return Camera.main;
		}
	}
}
