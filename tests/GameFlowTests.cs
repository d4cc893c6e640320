/*
 * Drives GameController and the components around it through their public calls. It reads back
 * flags, events, Time.timeScale, Locator services, the active scene and the save files. Runs begin
 * with NewRun, which clears GameState's cached state so the next read loads from the save folder;
 * this lets a test save, start a new run and check what was stored. Synced records are written as
 * JSON beside the save, and a focus event plus a short wait let the controller read them. Settings
 * rows are built with Row and pressed with Click, which goes through Button's own click handling.
 */
using System;
using System.IO;
using System.Reflection;
using Platform;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Game flow: the controller's flags and pause, level end and saved progress, the sync on
/// focus, interaction checks, the PC settings rows, PickLevelColor and AspectRatioDelay.
/// </summary>
public class GameFlowTests : EngineTest {
	/// <summary>
	/// The middle pixel of the 1920 × 1080 screen that the resolution row starts from, used as the
	/// pointer for interaction checks.
	/// </summary>
	static readonly Vector2 Centre = new Vector2(960, 540);

	static GameController Controller(LevelList list = null) {
		var gc = new GameObject("GameController").AddComponent<GameController>();
		// levelList is private, so Scene.Set writes it. A null list is passed when a test needs no
		// levels.
		Scene.Set(gc, "levelList", list);
		return gc;
	}

	static LevelList Levels(params string[] names) {
		var list = ScriptableObject.CreateInstance<LevelList>();
		// Each level is known only by its scene name, and its index in the array is the level
		// number the asserts use.
		list.levels = Array.ConvertAll(names, n => new LevelList.Level { sceneName = n });
		return list;
	}

	// GameState keeps its loaded state for the whole process; dropping it starts a new run that
	// reads the save file (the engine's Reset empties the save folder).
	static GameState NewRun() {
		typeof(GameState).GetField("current", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		return GameState.GetCurrentGameState();
	}

	static string SyncedPath { get { return Path.Combine(Locator.File.SavePath, GameStateSyncManager.FileName); } }

	static void WriteSynced(int progress, int level, long ticks) {
		// ticks is the record's time. Tests set it above or below the local state's ticks to make
		// the record newer or older.
		var data = new GameState.SyncedData { levelProgress = progress, currentLevel = level, ticks = ticks };
		Locator.File.WriteFile(SyncedPath, JsonUtility.ToJson(data));
	}

	static string ActiveScene { get { return SceneManager.GetActiveScene().name; } }

	static GameObject Box(string layer, float z) {
		var go = new GameObject(layer);
		// The object's name and layer match. Its z sets how near it lies to a camera at z −10: a
		// smaller z is nearer.
		go.layer = LayerMask.NameToLayer(layer);
		go.transform.position = new Vector3(0, 0, z);
		go.AddComponent<BoxCollider>();
		return go;
	}

	// One settings row wired as the panel's inspector does: content text, bar prefab, two buttons.
	static PCSettings Row(PCSettings.Type type) {
		var row = new GameObject("Row").AddComponent<PCSettings>();
		row.type = type;
		row.content = new GameObject("Content", typeof(Text));
		row.volumeLinePrefab = new GameObject("Line", typeof(Text));
		row.buttonLeft = new GameObject("Left", typeof(Button)).GetComponent<Button>();
		row.buttonRight = new GameObject("Right", typeof(Button)).GetComponent<Button>();
		// One frame runs before the row is returned, so the row has shown its first value and set
		// its buttons before any click.
		EngineHost.Step();
		return row;
	}

	// A left click as the EventSystem hands it to the button.
	static void Click(Button button, int times = 1) {
		for (int i = 0; i < times; i++) {
			// Button.OnPointerClick ignores a button that is not interactable, so clicks past the
			// end of a range change nothing; the counts in the settings tests rely on this.
			button.OnPointerClick(new PointerEventData(null) { button = PointerEventData.InputButton.Left });
		}
	}

	static AspectRatioDelay Delay(UnityAction finished) {
		var delay = new GameObject("Delay").AddComponent<AspectRatioDelay>();
		// Only the listener is added here. The delay runs by itself from the start, as the first
		// delay test shows.
		delay.delayFinished.AddListener(finished);
		return delay;
	}

	// ---- Shaping and input flags

	[Fact]
	public void OverlappingShapingKeepsMovementOffAndLockInputMasksBothFlags() {
		var gc = Controller();
		int started = 0, done = 0;
		gc.shapingStarted.AddListener(() => started++);
		gc.shapingDone.AddListener(() => done++);
		// Two starts and one done leave shaping on. started fires once, on the first start, and
		// AllowMovement set to true still reads false until the second done brings the count to
		// zero and fires done.
		gc.AnnounceShaping();
		gc.AnnounceShaping();
		gc.AnnounceShapingDone();
		gc.AllowMovement = true;
		Assert.True(gc.IsShaping);
		Assert.False(gc.AllowMovement);
		Assert.Equal((1, 0), (started, done));
		gc.AnnounceShapingDone();
		Assert.True(gc.AllowMovement);
		Assert.Equal((1, 1), (started, done));
		// LockInput hides both AllowMovement and AllowTerraforming while set and gives both back
		// when cleared. DisablePuzzleInput and EnablePuzzleInput do the same.
		gc.LockInput = true;
		Assert.False(gc.AllowMovement || gc.AllowTerraforming);
		gc.LockInput = false;
		Assert.True(gc.AllowMovement && gc.AllowTerraforming);
		gc.DisablePuzzleInput();
		Assert.False(gc.AllowMovement || gc.AllowTerraforming);
		gc.EnablePuzzleInput();
		Assert.True(gc.AllowMovement && gc.AllowTerraforming);
	}

	[Fact]
	public void ShapingDoneWithoutAStartWarnsAndRaisesNothing() {
		var gc = Controller();
		int done = 0;
		gc.shapingDone.AddListener(() => done++);
		// A done with no matching start raises no event and logs a warning instead.
		gc.AnnounceShapingDone();
		Assert.Equal(0, done);
		Assert.Contains(EngineHost.Logs, l => l.StartsWith("Warning: Shaping done called more often"));
	}

	[Theory]
	[InlineData("AnnounceSnapChanged", "snapChanged")]
	[InlineData("AnnouceCameraChanged", "cameraMoveDone")]
	[InlineData("AnnounceCharacterChanged", "characterChanged")]
	[InlineData("AnnounceShowOutlines", "showOutlines")]
	[InlineData("AnnounceHideOutlines", "hideOutlines")]
	[InlineData("LevelAborted", "levelAborted")]
	public void AnnouncementsRaiseTheirEvent(string method, string eventField) {
		var gc = Controller();
		int raised = 0;
		Scene.Get<UnityEvent>(gc, eventField).AddListener(() => raised++);
		// Each method is looked up by its exact name and invoked with no arguments. It must raise
		// its paired UnityEvent, read by field name, exactly once.
		typeof(GameController).GetMethod(method).Invoke(gc, null);
		Assert.Equal(1, raised);
	}

	// ---- Pause

	[Fact]
	public void TwoPauseSourcesKeepTheGamePausedUntilBothRelease() {
		var gc = Controller();
		var onPause = new GameObject("Pause Menu").AddComponent<OnPause>();
		int paused = 0, resumed = 0;
		onPause.onPause.AddListener(() => paused++);
		onPause.onResume.AddListener(() => resumed++);
		// One frame runs before pausing. Locator.Input is read at this point so it can be compared
		// with the input the pause swaps in.
		EngineHost.Step();
		var gameInput = Locator.Input;
		var menu = new GameObject("Menu");
		var popup = new GameObject("Popup");
		gc.PauseGame(menu, true);
		gc.PauseGame(popup, true);
		// Pausing again from menu adds nothing: onPause has fired once for the first source, time
		// stands still and input is locked.
		gc.PauseGame(menu, true);
		Assert.Equal((0f, true, 1), (Time.timeScale, gc.LockInput, paused));
		Assert.NotSame(gameInput, Locator.Input);
		// Releasing one of the two sources keeps the game paused. Only the second release restores
		// time, unlocks input, fires onResume once and gives back the original input.
		gc.PauseGame(menu, false);
		Assert.Equal((0f, true, 0), (Time.timeScale, gc.GamePaused, resumed));
		gc.PauseGame(popup, false);
		Assert.Equal((1f, false, false, 1), (Time.timeScale, gc.GamePaused, gc.LockInput, resumed));
		Assert.Same(gameInput, Locator.Input);
	}

	[Fact]
	public void PauseKeepsAnEarlierLockAndADestroyedControllerResumesTime() {
		var gc = Controller();
		gc.LockInput = true;
		// Input was locked before the pause, and the release leaves it locked. Releasing an object
		// that never paused changes nothing.
		gc.PauseGame(gc, true);
		gc.PauseGame(new GameObject("Never paused"), false);
		Assert.True(gc.GamePaused);
		gc.PauseGame(gc, false);
		Assert.True(gc.LockInput);
		gc.PauseGame(gc, true);
		// A controller destroyed while paused lets time run at scale 1 again after the next frame.
		UnityEngine.Object.Destroy(gc.gameObject);
		EngineHost.Step();
		Assert.Equal(1f, Time.timeScale);
	}

	// ---- Level end and saved progress

	[Fact]
	public void FinishedLevelIsAnnouncedThenSavedForTheNextRun() {
		NewRun();
		var list = Levels("Meadow", "Hills", "Coast");
		var gc = Controller(list);
		list.LoadLevel("Hills", false);
		int progressSeen = -1;
		// The listener reads the progress while levelFinished is being raised. It is still 0, so
		// the progress is saved after the event.
		gc.levelFinished.AddListener(() => progressSeen = GameState.GetCurrentGameState().levelProgress);
		gc.LevelFinished();
		Assert.Equal(0, progressSeen);
		// Finishing level 1 stores progress 2, one past its index, with current level 1.
		var saved = NewRun();
		Assert.Equal((2, 1), (saved.levelProgress, saved.currentLevel));
	}

	[Fact]
	public void FinishingAnEarlierLevelKeepsTheProgress() {
		NewRun();
		var list = Levels("Meadow", "Hills");
		var gc = Controller(list);
		list.LoadLevel("Hills", false);
		gc.LevelFinished();
		list.LoadLevel("Meadow", false);
		// Finishing Meadow, index 0, after Hills does not lower the stored progress of 2.
		gc.LevelFinished();
		Assert.Equal(2, NewRun().levelProgress);
	}

	[Fact]
	public void VolumesAndHapticsAreSavedAndTheNextStartAppliesThem() {
		NewRun();
		// A fresh save starts with volume 8 for both music and effects, and haptics on.
		Assert.Equal((8, 8, true), (GameState.MusicVolume, GameState.SFXVolume, GameState.HapticFeedback));
		GameState.MusicVolume = 5;
		GameState.SFXVolume = 0;
		GameState.HapticFeedback = false;
		NewRun();
		var gc = Controller();
		gc.mainMix = new AudioMixer();
		EngineHost.Step();
		float music, sfx;
		gc.mainMix.GetFloat("MusicVolume", out music);
		gc.mainMix.GetFloat("SFXVolume", out sfx);
		// Volume 5 of 10 gives 20 × log10(5 / 10) ≈ −6.02 dB on the mixer, and volume 0 gives the
		// −80 dB floor.
		Assert.Equal(-6.02f, music, 2);
		Assert.Equal(-80f, sfx);
		// The first frame applies the saved settings: the mixer receives both volumes and the
		// haptic player is switched off.
		Assert.False(iOSHapticFeedback.Instance.useHaptic);
	}

	// ---- Sync on focus

	[Fact]
	public void FocusLoadsTheLevelOfANewerSyncedRecordAndOtherwiseKeepsItsOwn() {
		NewRun();
		var list = Levels("Meadow", "Hills", "Coast");
		Controller(list);
		list.LoadLevel("Meadow", false);
		// With no synced record yet, focus keeps the level, and 0.6 s later a synced file exists.
		EngineHost.SendApplicationFocus(true);
		EngineHost.RunFor(0.6f);
		Assert.Equal("Meadow", ActiveScene);
		Assert.True(Locator.File.Exists(SyncedPath));
		// Played further on another device after this one's last save, though before the focus.
		WriteSynced(3, 2, GameState.GetCurrentGameState().ticks + 1);
		EngineHost.SendApplicationFocus(true);
		// The newer record's level loads only after a wait: the scene is still Meadow at 0.4 s and
		// Coast, index 2, by 0.6 s. Its progress 3 and level 2 are then saved.
		EngineHost.RunFor(0.4f);
		Assert.Equal("Meadow", ActiveScene);
		EngineHost.RunFor(0.2f);
		Assert.Equal(("Coast", 2), (ActiveScene, LevelLoader.LevelNumber));
		var saved = NewRun();
		Assert.Equal((3, 2), (saved.levelProgress, saved.currentLevel));
	}

	[Fact]
	public void OlderSyncedRecordKeepsTheLevelButGivesItsLargerProgressAlsoWhilePaused() {
		NewRun();
		var list = Levels("Meadow", "Hills", "Coast");
		var gc = Controller(list);
		list.LoadLevel("Meadow", false);
		// ticks 1 is older than any local save, so the level stays. The record's larger progress
		// of 3 is kept anyway, and the file is rewritten with progress 3 and the local level 0.
		// The pause shows this merge still happens while paused.
		WriteSynced(3, 2, 1);
		gc.PauseGame(gc, true);
		EngineHost.SendApplicationFocus(true);
		EngineHost.RunFor(0.6f);
		Assert.Equal("Meadow", ActiveScene);
		var stored = JsonUtility.FromJson<GameState.SyncedData>(Locator.File.ReadFile(SyncedPath));
		Assert.Equal((3, 0), (stored.levelProgress, stored.currentLevel));
		Assert.Equal(3, NewRun().levelProgress);
	}

	[Fact]
	public void SyncedLevelMissingFromTheListKeepsTheLevel() {
		NewRun();
		var list = Levels("Meadow", "Hills");
		Controller(list);
		list.LoadLevel("Hills", false);
		// An hour ahead makes the record newer, but level 7 lies past the two-level list, so
		// Hills, number 1, stays loaded.
		WriteSynced(0, 7, DateTime.UtcNow.Ticks + TimeSpan.TicksPerHour);
		EngineHost.SendApplicationFocus(true);
		EngineHost.RunFor(0.6f);
		Assert.Equal(("Hills", 1), (ActiveScene, LevelLoader.LevelNumber));
	}

	[Fact]
	public void UnreadableSyncedRecordIsLoggedAndKeepsTheLevel() {
		NewRun();
		var list = Levels("Meadow", "Hills");
		Controller(list);
		list.LoadLevel("Meadow", false);
		// A record that is not valid JSON leaves the level in place. Exactly one line is logged,
		// and it is not the save success message.
		Locator.File.WriteFile(SyncedPath, "{");
		EngineHost.SendApplicationFocus(true);
		EngineHost.RunFor(0.6f);
		Assert.Equal("Meadow", ActiveScene);
		Assert.Single(EngineHost.Logs);
		Assert.DoesNotContain("Save successful", EngineHost.Logs[0]);
	}

	// ---- Interaction checks

	[Fact]
	public void CanInteractOverAnInteractiveObjectUnlessAHillOrABlockIsInTheWay() {
		Scene.MainCamera(new Vector3(0, 0, -10));
		var gc = Controller();
		// The camera looks along +z from −10, so boxes at z −5 and z −2 lie in front of the
		// interactive box at 0. The pixel (10, 10) misses every box.
		var target = Box("Interactive", 0);
		Assert.True(gc.CanInteract(Centre));
		Assert.False(gc.CanInteract(new Vector2(10, 10)));
		var hill = Box("Hill", -5);
		Assert.False(gc.CanInteract(Centre));
		hill.SetActive(false);
		Box("Interaction Block", -2);
		Assert.False(gc.CanInteract(Centre));
		// IsCharacter is false for the plain box and true once handed its Character component.
		Assert.False(gc.IsCharacter(target));
		Assert.True(gc.IsCharacter(target.AddComponent<Character>()));
	}

	[Theory]
	[InlineData("Draggable", true, false)]
	[InlineData("Boat", true, true)]
	[InlineData("Default", false, false)]
	public void DragAndInteractionFollowTheObjectsLayer(string layer, bool drag, bool interact) {
		Scene.MainCamera(new Vector3(0, 0, -10));
		var gc = Controller();
		Box(layer, 0);
		// The layer decides both answers: Draggable can only be dragged, Boat can be dragged and
		// interacted with, and Default allows neither.
		Assert.Equal((drag, interact), (gc.CanDrag(Centre), gc.CanInteract(Centre)));
	}

	// ---- PC settings

	[Fact]
	public void MusicRowMovesBarsAndVolumeAndResolutionRowWalksTheScreenSizes() {
		NewRun();
		var music = Row(PCSettings.Type.Music);
		int changes = 0;
		music.changed.AddListener(row => changes++);
		// Music starts at 8. Three right clicks reach 10, and the third finds the button off;
		// eleven left clicks reach 0 with the last ignored; one right click gives 1. Ignored
		// clicks raise nothing, so changed fires 2 + 10 + 1 = 13 times.
		Click(music.buttonRight, 3);
		Assert.Equal(10, GameState.MusicVolume);
		Assert.False(music.buttonRight.interactable);
		Click(music.buttonLeft, 11);
		Assert.Equal(0, GameState.MusicVolume);
		Assert.False(music.buttonLeft.interactable);
		Click(music.buttonRight);
		Assert.Equal((1, 13), (GameState.MusicVolume, changes));
		var bars = music.content.transform;
		// Ten bars are drawn. At volume 1 the first is full (alpha 1) and the rest are dimmed to
		// 0.3.
		Assert.Equal(10, bars.childCount);
		Assert.Equal(1f, bars.GetChild(0).GetComponent<Text>().color.a);
		Assert.Equal(0.3f, bars.GetChild(1).GetComponent<Text>().color.a);

		var resolution = Row(PCSettings.Type.Resolution);
		var text = resolution.content.GetComponent<Text>();
		Assert.Equal("1920 x 1080", text.text);
		// Five sizes are walked. From 1920 × 1080, three right clicks reach 3840 × 2160 at the
		// end, and four left clicks reach 1280 × 720 at the start, so 1920 × 1080 is the second
		// entry.
		Click(resolution.buttonRight, 3);
		Assert.Equal("3840 x 2160", text.text);
		Assert.False(resolution.buttonRight.interactable);
		Resolution chosen = default;
		// The listener is added after the right clicks, so it holds the size from the last left
		// click.
		resolution.changed.AddListener(row => chosen = row.resolution);
		Click(resolution.buttonLeft, 4);
		Assert.Equal((1280, 720), (chosen.width, chosen.height));
		Assert.False(resolution.buttonLeft.interactable);
	}

	[Fact]
	public void SoundEffectsRowSetsOnlyTheEffectsVolume() {
		NewRun();
		// One left click takes the effects volume from 8 to 7 and leaves music at 8.
		Click(Row(PCSettings.Type.SoundEffects).buttonLeft);
		Assert.Equal((7, 8), (GameState.SFXVolume, GameState.MusicVolume));
	}

	[Theory]
	[InlineData(PCSettings.Type.Fullscreen)]
	[InlineData(PCSettings.Type.VSync)]
	public void OnOffRowsToggleOnEitherButton(PCSettings.Type type) {
		var row = Row(type);
		var text = row.content.GetComponent<Text>();
		Assert.Equal("On", text.text);
		// Either button flips the value, and the row's vSync or fullScreen field follows the text.
		Click(row.buttonLeft);
		Assert.Equal("Off", text.text);
		Assert.False(type == PCSettings.Type.VSync ? row.vSync : row.fullScreen);
		Click(row.buttonRight);
		Assert.Equal("On", text.text);
	}

	[Fact]
	public void AntiAliasingRowStartsAtTheQualitySettingAndStopsAtOff() {
		QualitySettings.antiAliasing = 4;
		var row = Row(PCSettings.Type.AntiAliasing);
		var text = row.content.GetComponent<Text>();
		Assert.Equal("4", text.text);
		// From 4, three left clicks reach Off, stored as 0, and the left button turns off there.
		Click(row.buttonLeft, 3);
		Assert.Equal(("Off", 0), (text.text, row.antiAliasing));
		Assert.False(row.buttonLeft.interactable);
	}

	// ---- PickLevelColor

	[Fact]
	public void FadeImagesTakeTheLevelsColoursWithTheirAlpha() {
		var list = Levels("Meadow", "Hills");
		// Level 1's fade-in colour has alpha 0.2, yet the colorIn image ends up fully opaque red,
		// and the image left in the default mode takes blue with alpha 0. The mode, not the level
		// colour, sets the alpha.
		list.levels[1].fadeInColor = new Color(1, 0, 0, 0.2f);
		list.levels[1].fadeOutColor = Color.blue;
		Controller(list);
		list.LoadLevel("Hills", false);
		var fadeIn = new GameObject("Fade In", typeof(Image)).AddComponent<PickLevelColor>();
		fadeIn.inOrOut = PickLevelColor.LevelColorMode.colorIn;
		var fadeOut = new GameObject("Fade Out", typeof(Image)).AddComponent<PickLevelColor>();
		EngineHost.Step();
		Assert.Equal(Color.red, fadeIn.GetComponent<Image>().color);
		Assert.Equal(new Color(0, 0, 1, 0), fadeOut.GetComponent<Image>().color);
	}

	[Fact]
	public void WithoutAControllerTheImageKeepsItsColourWithTheAlphaSet() {
		var image = new GameObject("Fade", typeof(Image)).GetComponent<Image>();
		image.color = new Color(0.2f, 0.4f, 0.6f, 0.5f);
		image.gameObject.AddComponent<PickLevelColor>();
		// With no controller the colour stays, and only the alpha is set to 0 for the default
		// mode.
		EngineHost.Step();
		Assert.Equal(new Color(0.2f, 0.4f, 0.6f, 0), image.color);
	}

	// ---- AspectRatioDelay

	[Fact]
	public void DelayFinishesAfterTheWideScreenDelayAndCancelStopsIt() {
		int finished = 0;
		var delay = Delay(() => finished++);
		// At the default 1920 × 1080, the delay that started on its own ends between 1.4 and 1.6
		// s. A later StartDelay cancelled after 1 s never finishes.
		EngineHost.RunFor(1.4f);
		Assert.Equal(0, finished);
		EngineHost.RunFor(0.2f);
		Assert.Equal(1, finished);
		delay.StartDelay();
		EngineHost.RunFor(1f);
		delay.CancelDelay();
		EngineHost.RunFor(1f);
		Assert.Equal(1, finished);
	}

	[Theory]
	[InlineData(2560, 1080, 1.8f)]
	[InlineData(2160, 1080, 1.5f)]
	[InlineData(1024, 768, 0f)]
	public void DelayIsPickedByTheAspectRatio(int width, int height, float expected) {
		// The 2560 × 1080 screen waits 1.8 s, 2160 × 1080 waits 1.5 s, and 1024 × 768 finishes at
		// once. The range allows for one late frame.
		Screen.SetResolution(width, height, true);
		float finishedAt = -1;
		Delay(() => finishedAt = Time.time);
		EngineHost.RunFor(2.5f);
		Assert.InRange(finishedAt, expected - 0.01f, expected + 0.05f);
	}

	[Fact]
	public void StartDelayRestartsAPendingWait() {
		int finished = 0;
		var delay = Delay(() => finished++);
		EngineHost.RunFor(1f);
		// Restarting at 1 s pushes the end from 1.5 s to 2.5 s: nothing has fired at 2 s, and it
		// has finished by 2.6 s.
		delay.StartDelay();
		EngineHost.RunFor(1f);
		Assert.Equal(0, finished);
		EngineHost.RunFor(0.6f);
		Assert.Equal(1, finished);
	}
}
