/*
 * Tests the platform layer against a simulated engine host: file managers, locales and
 * localization, stats and achievements, rumble and vibration, video, input, drag thresholds,
 * platform-specific components and loggers. Each test builds its objects directly or takes them
 * from Locator. It drives time and input through EngineHost with RunFor, Step, PressKey and
 * SetAxis, then checks the returned values and the shared Logs list. Some fields are written with
 * Scene.Set and read with Scene.Get by field name instead of directly. Decorators are checked by
 * the exact lines they log, so the order of calls in each test decides the expected lists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using nn.hid;
using Platform;
using Platform.Android;
using Platform.Native;
using Platform.PS4;
using Platform.Switch;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Video;
using Xunit;
using Act = PlatformSpecific.Action;
using Old = PlatformSpecific.Platforms;

/// <summary>
/// The platform services.
/// </summary>
public class PlatformTests : EngineTest {
	/// <summary>
	/// Captured log lines from the engine host. Assertions index it from 0 and compare whole lists,
	/// so each test relies on it starting empty.
	/// </summary>
	static IReadOnlyList<string> Logs { get { return EngineHost.Logs; } }

	// ---- Files

	[Fact]
	public void FileWrittenThroughLocatorReadsBack() {
		// The locator's file manager roots paths at SavePath. A file that was never written is
		// reported missing, and reading it gives null.
		var file = Locator.File;
		string path = Path.Combine(file.SavePath, "p1.json");
		Assert.False(file.Exists(path));
		Assert.Null(file.ReadFile(path));
		file.WriteFile(path, "{\"level\":3}");
		Assert.True(file.Exists(path));
		Assert.Equal("{\"level\":3}", file.ReadFile(path));
		file.DeleteFile(path);
		Assert.False(file.Exists(path));
	}

	/// <summary>
	/// The native manager treats read and write failures differently from delete. Writing into a
	/// directory that does not exist logs a warning and does not throw, and so does reading it
	/// back, which also returns null. Deleting throws.
	/// </summary>
	[Fact]
	public void NativeFileErrorsAreLoggedOnReadAndWriteButThrowOnDelete() {
		var file = new FileManagerNative();
		// The "missing-dir" segment is never created, so every call here fails on the directory
		// and not on the file.
		string path = Path.Combine(file.SavePath, "missing-dir", "save.json");
		file.WriteFile(path, "x");
		Assert.Null(file.ReadFile(path));
		// The write is logged first and the read second, matching the call order above.
		Assert.StartsWith("Warning: Save Game: ", Logs[0]);
		Assert.StartsWith("Warning: Load Game: ", Logs[1]);
		Assert.Throws<DirectoryNotFoundException>(() => file.DeleteFile(path));
	}

	[Fact]
	public void PlayerPrefsFilesAreKeysAndAMissingOneReadsEmpty() {
		// Here the path is a key, not a file path. A missing key reads as an empty string, where
		// the native and binary managers give null.
		IFileManager file = new FileManagerPlayerPrefs();
		Assert.False(file.Exists("save"));
		Assert.Equal("", file.ReadFile("save"));
		file.WriteFile("save", "data");
		Assert.True(file.Exists("save"));
		Assert.Equal("data", file.ReadFile("save"));
		file.DeleteFile("save");
		Assert.False(file.Exists("save"));
	}

	/// <summary>
	/// In-memory subclass of the binary manager. It overrides only the byte-level read and write,
	/// so the string ReadFile and WriteFile below go through the base class's encoding.
	/// </summary>
	class MemoryFiles : FileManagerBinary {
		public readonly Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();
		public override void Initialize() { }
		public override bool Exists(string path) { return files.ContainsKey(path); }
		protected override void ReadFile(string path, out byte[] data) { files.TryGetValue(path, out data); }
		protected override void WriteFile(string path, byte[] data) { files[path] = data; }
		public override void DeleteFile(string path) { files.Remove(path); }
		public override string SavePath { get { return ""; } }
	}

	[Fact]
	public void BinaryFilesStoreUtf8AndMissingBytesReadNull() {
		var file = new MemoryFiles();
		file.WriteFile("a", "Grüße");
		// "Grüße" has 5 characters, but ü and ß each take two bytes in UTF-8, so 3 + 2×2 = 7 bytes
		// are stored.
		Assert.Equal(7, file.files["a"].Length);
		Assert.Equal("Grüße", file.ReadFile("a"));
		Assert.Null(file.ReadFile("b"));
	}

	[Fact]
	public void FileDecoratorLogsEachCallTaggedWithItsManager() {
		// The decorator logs every call with the inner manager's type name as a tag. Initialize
		// also logs SavePath, which is empty for PlayerPrefs. WriteFile and ReadFile are each
		// followed by a Stats line with the byte count, 3 for "abc". Exists logs its question and
		// then its answer.
		var file = new FileManagerDecorator(new FileManagerPlayerPrefs());
		file.Initialize();
		file.WriteFile("k", "abc");
		file.ReadFile("k");
		file.Exists("k");
		file.DeleteFile("k");
		// With a null inner manager the decorator tags itself FileManagerNull. ReadFile returns
		// null, and the stats line shows <NULL> instead of a count.
		var none = new FileManagerDecorator(null);
		Assert.Null(none.ReadFile("k"));
		string t = "[FileManagerPlayerPrefs] ";
		Assert.Equal(new[] { t + "Initialize", t + "SavePath=''", t + "WriteFile", t + "Stats: 'k': 3 bytes",
			t + "ReadFile", t + "Stats: 'k': 3 bytes", t + "Exists?", t + "Exists: 'k': True", t + "DeleteFile 'k'",
			"[FileManagerNull] ReadFile", "[FileManagerNull] Stats: 'k': <NULL> bytes" }, Logs);
	}

	// ---- Localization

	[Fact]
	public void LocalizeAnswersTheLocaleLanguageOrTheId() {
		// The database is set by field name. The results show US English as the language in
		// effect: "start" gives its en_US text, and the font override comes from the en_US
		// mapping.
		var text = ScriptableObject.CreateInstance<Localization>();
		Scene.Set(text, "database", new[] { new Localization.Entry("start") { en_US = "Start", fr_FR = "Commencer" } });
		text.fontMapping.en_US.scaleFactor = 2;
		Assert.Equal("Start", text.Localize("start"));
		// An id with no entry is answered with the id itself.
		Assert.Equal("quit", text.Localize("quit"));
		Assert.Equal(2, text.GetFontOverride().scaleFactor);
	}

	[Fact]
	public void LocalizeTakesTheFirstEntryAndAnswersTheIdForEmptyText() {
		// Of two entries with the same id, the first wins. Entries with no text for the language
		// answer their id, both the one built through the constructor and the one built with only
		// an id initializer.
		var text = ScriptableObject.CreateInstance<Localization>();
		Scene.Set(text, "database", new[] {
			new Localization.Entry("a") { en_US = "first" }, new Localization.Entry("a") { en_US = "second" },
			new Localization.Entry("empty"), new Localization.Entry { id = "null" } });
		Assert.Equal("first", text.Localize("a"));
		Assert.Equal("empty", text.Localize("empty"));
		Assert.Equal("null", text.Localize("null"));
	}

	[Theory]
	[InlineData(Language.en_GB, LanguageGroup.English)]
	[InlineData(Language.fr_CA, LanguageGroup.French)]
	[InlineData(Language.es_LA, LanguageGroup.Spanish)]
	[InlineData(Language.pt_PT, LanguageGroup.Portuguese)]
	[InlineData(Language.zh_HT, LanguageGroup.Chinese_T)]
	public void LanguageGroupsFoldRegionalVariants(Language language, LanguageGroup group) {
		// LocaleNull simply answers the language it was given, so this checks only the folding of
		// regional variants into one group.
		Assert.Equal(group, new LocaleNull(language).GetLanguageGroup());
	}

	[Theory]
	[InlineData(SystemLanguage.French, Language.fr_FR)]
	[InlineData(SystemLanguage.ChineseTraditional, Language.zh_HT)]
	[InlineData(SystemLanguage.Korean, Language.en_US)]
	public void NativeLocaleMapsTheSystemLanguageOrFallsBackToUsEnglish(SystemLanguage system, Language language) {
		// The host's system language decides what LocaleNative answers. Korean has no mapping, so
		// it falls back to en_US.
		EngineHost.SystemLanguage = system;
		Assert.Equal(language, new LocaleNative().GetLanguage());
	}

	/// <summary>
	/// Test locale whose answer can be changed after a wrapper has been built around it.
	/// </summary>
	class ChangingLocale : ILocale {
		public Language language;
		public Language GetLanguage() { return language; }
	}

	[Fact]
	public void LocaleStaticKeepsItsFirstAnswerAndTheDecoratorLogsEach() {
		var system = new ChangingLocale { language = Language.de_DE };
		// LocaleStatic reads the language when it is built. Switching the source to it_IT
		// afterwards does not change its de_DE answer, and it logs nothing.
		var fixedLocale = new LocaleStatic(system);
		system.language = Language.it_IT;
		Assert.Equal(Language.de_DE, fixedLocale.GetLanguage());
		// The decorator asks the source on every call and logs the answer. With a null source it
		// answers en_US and tags its log LocaleNull.
		Assert.Equal(Language.it_IT, new LocaleDecorator(system).GetLanguage());
		Assert.Equal(Language.en_US, new LocaleDecorator(null).GetLanguage());
		Assert.Equal(new[] { "[ChangingLocale] Got Language 'it_IT'", "[LocaleNull] Got Language 'en_US'" }, Logs);
		// Calling GetLanguageGroup on a null ILocale does not throw, so it must be an extension
		// method. It answers Unknown.
		Assert.Equal(LanguageGroup.Unknown, ((ILocale)null).GetLanguageGroup());
	}

	// ---- Achievements and stats

	static T Asset<T>(string id) where T : ScriptableObject {
		var asset = ScriptableObject.CreateInstance<T>();
		Scene.Set(asset, "id", id);
		return asset;
	}

	[Fact]
	public void TimerStatFeedsAnAchievementThatUnlocksAtItsThreshold() {
		// The timer adds its running time to the stat when it stops. The first 0.5 s stays below
		// the achievement's threshold, so nothing is submitted. After the next 1 s the total 0.5 +
		// 1 = 1.5 crosses it, and the stat and the unlock are both sent.
		var stat = Asset<FloatStatAchievement>("DISTANCE");
		stat.toUnlock = Asset<Achievement>("WALKER");
		var timer = new GameObject("timer").AddComponent<TimerStat>();
		timer.stat = stat;
		timer.StartTimer();
		EngineHost.RunFor(0.5f, 0.25f);
		timer.StopTimer();
		Assert.Empty(Logs);
		timer.StartTimer();
		EngineHost.RunFor(1, 0.25f);
		timer.StopTimer();
		Assert.Equal(1.5f, stat.Value);
		Assert.Equal(new[] { "[AchievementManagerNull] Submit FloatStat 'DISTANCE': 1.5", "[AchievementManagerNull] SetAchieved 'WALKER'" }, Logs);
		timer.StartTimer();
		EngineHost.RunFor(1, 0.25f);
		timer.StopTimer();
		// Once the achievement is unlocked, a third run submits nothing more: the log stays at 2
		// lines.
		Assert.Equal(2, Logs.Count);
	}

	[Fact]
	public void AchievementSubmitsOnlyWhatItsFlagsAllowAndItsThresholdIsInclusive() {
		// submitOnThreshold off means reaching the threshold sends nothing by itself.
		// alsoSubmitStat off means Submit sends only the unlock, never the stat. Submit at 0.5
		// sends nothing, and Submit at a total of exactly 1 unlocks.
		var stat = Asset<FloatStatAchievement>("S");
		stat.toUnlock = Asset<Achievement>("A");
		stat.submitOnThreshold = false;
		stat.alsoSubmitStat = false;
		stat.Add(0.5f);
		stat.Submit();
		stat.Add(0.5f);
		Assert.Empty(Logs);
		stat.Submit();
		Assert.Equal(new[] { "[AchievementManagerNull] SetAchieved 'A'" }, Logs);
	}

	[Fact]
	public void StatsSubmitOnEveryAddWhenAskedAndIntStatsCannotSubmit() {
		// With submitOnAdd each Add sends the new running total: 2, then 2 + 0.5 = 2.5. Reset sets
		// the value back to 0.
		var distance = Asset<FloatStat>("F");
		distance.submitOnAdd = true;
		distance.Add(2);
		distance.Add(0.5f);
		Assert.Equal(new[] { "[AchievementManagerNull] Submit FloatStat 'F': 2", "[AchievementManagerNull] Submit FloatStat 'F': 2.5" }, Logs);
		distance.Reset();
		Assert.Equal(0, distance.Value);
		var count = Asset<IntStat>("I");
		// IntStat.Add returns the new total. Turning on submitOnAdd makes the next Add throw
		// NotImplementedException.
		Assert.Equal(3, count.Add(3));
		count.submitOnAdd = true;
		Assert.Throws<NotImplementedException>(() => count.Add(1));
	}

	[Theory]
	[InlineData(false, 2f)]
	[InlineData(true, 1f)]
	public void RestartingTheTimerKeepsOrResetsItsStart(bool startResetsTimer, float added) {
		var timer = new GameObject("timer").AddComponent<TimerStat>();
		timer.stat = ScriptableObject.CreateInstance<FloatStat>();
		timer.startResetsTimer = startResetsTimer;
		timer.StartTimer();
		EngineHost.RunFor(1, 0.25f);
		timer.StartTimer();
		EngineHost.RunFor(1, 0.25f);
		timer.StopTimer();
		timer.StopTimer();
		Assert.Equal(added, timer.stat.Value);
	}

	[Theory]
	[InlineData(true, 1f)]
	[InlineData(false, 0f)]
	public void DisablingStopsTheTimerOnlyWhenAsked(bool stopOnDisable, float added) {
		var timer = new GameObject("timer").AddComponent<TimerStat>();
		timer.stat = ScriptableObject.CreateInstance<FloatStat>();
		timer.stopOnDisable = stopOnDisable;
		timer.StartTimer();
		EngineHost.RunFor(1, 0.25f);
		timer.enabled = false;
		Assert.Equal(added, timer.stat.Value);
	}

	// ---- Rumble

	[Fact]
	public void RumbleControllersReportNoSupport() {
		// Rumble is unsupported on this host, both through the locator and in the environment's
		// feature flags.
		Assert.False(Locator.Rumble.IsSupported);
		Assert.Equal(NoFeature, Platform.Environment.Features & Feature.Rumble);
		// Like the file decorator, the rumble decorator logs each call tagged with the inner
		// controller's type. An AudioSource with no clip is logged as '<null>', and one with a
		// clip is logged by the clip's name.
		var rumble = new RumbleControllerDecorator(new RumbleControllerAndroid());
		Assert.False(rumble.IsSupported);
		var source = new GameObject("pad").AddComponent<AudioSource>();
		rumble.PlayOnController(source);
		// A 4410-sample mono clip at 44100 Hz, so 0.1 s long. Only its name matters to the log.
		source.clip = AudioClip.Create("thud", 4410, 1, 44100, false);
		rumble.PlayOnController(2, source);
		rumble.StartRumble(RumblePattern.None, 3);
		rumble.RegisterPointerId(1, 4);
		string t = "[RumbleControllerAndroid] ";
		Assert.Equal(new[] { t + "PlayOnController '<null>'", t + "PlayOnController[2] 'thud'", t + "StartRumble[3] 'None'",
			t + "RegisterPointerId 1 -> 4" }, Logs);
		Assert.False(new RumbleControllerDecorator().IsSupported);
	}

	/// <summary>
	/// Flattens a vibration value in band order: low frequency, low amplitude, high frequency, high
	/// amplitude.
	/// </summary>
	static float[] Values(VibrationValue value) {
		return new[] { value.frequencyLow, value.amplitudeLow, value.frequencyHigh, value.amplitudeHigh };
	}

	[Fact]
	public void FixedVibrationClampsLastsItsDurationThenEndsSilent() {
		// The results show clamping: low frequency 10 is raised to 40, amplitude 1.5 is cut to 1,
		// and high frequency 2000 is lowered to 1280. The duration is 0.5 s.
		var vibration = new VibrationFixed(10, 1.5f, 2000, 0.5f, 0.5f);
		var value = new VibrationValue();
		// Update returns false before Play. It returns true while playing, even before any time
		// has passed.
		Assert.False(vibration.Update(ref value));
		vibration.Play();
		Assert.True(vibration.Update(ref value));
		EngineHost.RunFor(0.25f, 0.25f);
		Assert.True(vibration.Update(ref value));
		Assert.Equal(new[] { 40f, 1f, 1280f, 0.5f }, Values(value));
		// At 0.75 s, past the 0.5 s duration, one more Update returns true with all four values
		// zeroed to silence the motor. The next Update returns false.
		EngineHost.RunFor(0.5f, 0.25f);
		Assert.True(vibration.Update(ref value));
		Assert.Equal(new float[4], Values(value));
		Assert.False(vibration.Update(ref value));
	}

	[Fact]
	public void FadedVibrationScalesEachBandOverItsLastSeconds() {
		// The numbers fit a 1 s vibration whose low band fades over its last 0.5 s and whose high
		// band fades over its last 1 s. At the start both scales are 1, so the values are
		// unchanged.
		var vibration = new VibrationFaded(100, 1, 200, 0.8f, 1, 0.5f, 1);
		var value = new VibrationValue();
		vibration.Play();
		vibration.Update(ref value);
		Assert.Equal(new[] { 100f, 1f, 200f, 0.8f }, Values(value));
		EngineHost.RunFor(0.75f, 0.25f);
		vibration.Update(ref value);
		// At 0.75 s, 0.25 s remain. The low amplitude is 1 × 0.25/0.5 = 0.5, and the high
		// amplitude is 0.8 × 0.25/1 = 0.2.
		Assert.Equal(0.5f, value.amplitudeLow, 4);
		Assert.Equal(0.2f, value.amplitudeHigh, 4);
	}

	[Fact]
	public void LoopedVibrationPlaysItsOwnCopyRestartsAtOnceAndStopsAfterItsLoops() {
		// A 0.5 s pulse looped twice. The loop plays its own copy, so the pulse object itself was
		// never played and its Update returns false.
		var pulse = new VibrationFixed(100, 1, 200, 1, 0.5f);
		var loop = new VibrationLooped(pulse, 2);
		var value = new VibrationValue();
		loop.Play();
		Assert.True(loop.Update(ref value));
		Assert.False(pulse.Update(ref value));
		EngineHost.RunFor(0.75f, 0.25f);
		// After the first pass ends, one Update gives the silent end value with amplitude 0. The
		// very next Update has already restarted, with amplitude 1, and there is no gap between
		// passes.
		Assert.True(loop.Update(ref value));
		Assert.Equal(0, value.amplitudeLow);
		Assert.True(loop.Update(ref value));
		Assert.Equal(1, value.amplitudeLow);
		EngineHost.RunFor(0.75f, 0.25f);
		Assert.True(loop.Update(ref value));
		// After the second pass, the silence Update is the last true. The loop then reports done.
		Assert.False(loop.Update(ref value));
		// With no loop count the loop repeats without end. Each 0.75 s step gives a silence update
		// and then a restart, until Stop ends it at once.
		var endless = new VibrationLooped(pulse);
		endless.Play();
		for (int pass = 0; pass < 5; pass++) {
			EngineHost.RunFor(0.75f, 0.25f);
			Assert.True(endless.Update(ref value) && endless.Update(ref value));
		}
		endless.Stop();
		Assert.False(endless.Update(ref value));
	}

	[Fact]
	public void VibrationOffSilencesForOneUpdateAndValuesSquishEachBand() {
		var off = new VibrationOff();
		var value = new VibrationValue { frequencyLow = 160, amplitudeLow = 0.5f, frequencyHigh = 100, amplitudeHigh = 0.557f };
		// Squish multiplies each band's frequency by its amplitude: 160 × 0.5 = 80 and 100 × 0.557
		// = 55.7. The int form rounds, so 55.7 becomes 56 and is not truncated to 55.
		value.Squish(out float low, out float high);
		value.Squish(out int lowRounded, out int highRounded);
		Assert.Equal(80f, low);
		Assert.Equal(55.7f, high, 3);
		Assert.Equal(new[] { 80, 56 }, new[] { lowRounded, highRounded });
		// VibrationOff stays idle until Play. After Play it gives exactly one true Update with all
		// values zeroed, then goes back to false.
		Assert.False(off.Update(ref value));
		off.Play();
		Assert.True(off.Update(ref value));
		Assert.Equal(new float[4], Values(value));
		Assert.False(off.Update(ref value));
	}

	// ---- Video

	[Fact]
	public void VideoPlayerPlatformPlaysThroughTheSceneVideoPlayer() {
		var go = new GameObject("video");
		var unity = go.AddComponent<VideoPlayer>();
		var video = go.AddComponent<VideoPlayerPlatform>();
		video.moviePath = "intro.mp4";
		video.loop = true;
		IVideoPlayer prepared = null;
		// prepareCompleted reports the platform wrapper as its source, not the Unity player. The
		// preparation is asynchronous, so the test waits up to 1 s for it.
		video.prepareCompleted += source => prepared = source;
		video.Prepare();
		EngineHost.RunUntil(() => prepared != null, 1);
		Assert.Same(video, prepared);
		Assert.True(video.isPrepared);
		Assert.Equal("file://" + Application.streamingAssetsPath + "/intro.mp4", unity.url);
		Assert.True(unity.isLooping);
		video.Play();
		// Playback starts only after a frame has stepped, while Stop takes effect at once.
		EngineHost.Step();
		Assert.True(video.isPlaying && unity.isPlaying);
		video.Stop();
		Assert.False(unity.isPlaying);
		Assert.Same(video, VideoPlayerPlatform.Instance);
		// Dispose clears the static Instance and unhooks from the Unity player. A later prepare on
		// the Unity player no longer raises the wrapper's event.
		video.Dispose();
		Assert.Null(VideoPlayerPlatform.Instance);
		prepared = null;
		unity.Prepare();
		EngineHost.RunFor(0.5f);
		Assert.Null(prepared);
	}

	[Fact]
	public void VideoPlayerIsMadeOnFirstUseAndKeepsItsClipWithoutMoviePath() {
		var go = new GameObject("video");
		var video = go.AddComponent<VideoPlayerPlatform>();
		// Stop is called before the GameObject has a VideoPlayer and must not fail. The player
		// added afterwards is the one the wrapper drives.
		video.Stop();
		var unity = go.AddComponent<VideoPlayer>();
		unity.url = "file:///clip.mp4";
		// Without a moviePath, setting isLooping changes only looping and leaves the url already
		// on the Unity player alone.
		video.isLooping = true;
		Assert.Equal("file:///clip.mp4", unity.url);
		Assert.True(unity.isLooping);
	}

	[Fact]
	public void SecondVideoPlayerReplacesTheFirstWithAWarning() {
		new GameObject("first").AddComponent<VideoPlayerPlatform>();
		// A second platform player replaces the static Instance and logs a warning that the old
		// one is still active. OnLevelEnd clears the Instance.
		var second = new GameObject("second").AddComponent<VideoPlayerPlatform>();
		Assert.Equal("Warning: Old VideoPlayer still active!", Logs[Logs.Count - 1]);
		Assert.Same(second, VideoPlayerPlatform.Instance);
		second.OnLevelEnd();
		Assert.Null(VideoPlayerPlatform.Instance);
	}

	[Fact]
	public void VideoDecoratorPassesPrepareOnAsItselfUntilDisposed() {
		// The decorator passes calls to a VideoPlayerNull. That player completes Prepare at once,
		// and the event reaches the handler with the decorator as source. Setting isLooping is
		// passed through without a log line.
		var inner = new VideoPlayerNull();
		var video = new VideoPlayerDecorator(inner);
		IVideoPlayer prepared = null;
		video.prepareCompleted += source => prepared = source;
		video.isLooping = true;
		video.Prepare();
		Assert.Same(video, prepared);
		Assert.True(video.isPrepared && inner.isLooping);
		video.Play();
		// The null player never actually plays, so isPlaying stays false and time stays 0.
		Assert.False(video.isPlaying);
		Assert.Equal(0, video.time);
		video.Dispose();
		prepared = null;
		inner.Prepare();
		Assert.Null(prepared);
		string t = "[VideoPlayerNull] ";
		Assert.Equal(new[] { t + "Instantiated", t + "Prepare", t + "PrepareCompleted", t + "Play", t + "Dispose" }, Logs);
	}

	// ---- Platform input

	[Fact]
	public void KeyboardInputAnswersSpaceAndAxesForPlayerZero() {
		// Slot 0 is keyboard input. Space is button 0 for player 0, and the Horizontal and
		// Vertical axes give its direction.
		Locator.InputIndex = 0;
		var input = Locator.Input;
		EngineHost.PressKey(KeyCode.Space);
		EngineHost.SetAxis("Horizontal", 1);
		EngineHost.SetAxis("Vertical", -1);
		EngineHost.Step();
		Assert.True(input.GetButtonDown(0, 0) && input.GetButton(0, 0));
		Assert.False(input.GetButtonDown(1, 0) || input.GetButton(0, 1));
		var direction = Vector2.zero;
		Assert.True(input.GetDirection(0, ref direction));
		Assert.Equal(new Vector2(1, -1), direction);
		direction = Vector2.zero;
		// For player 1 GetDirection returns false, yet the ref still receives the axis values (1,
		// -1).
		Assert.False(input.GetDirection(1, ref direction));
		Assert.Equal(new Vector2(1, -1), direction);
		EngineHost.ReleaseKey(KeyCode.Space);
		EngineHost.PressKey(KeyCode.Escape);
		EngineHost.Step();
		// Releasing Space gives GetButtonUp. Escape counts as both pause and cancel but not enter.
		// Only player 0 is active.
		Assert.True(input.GetButtonUp(0, 0) && input.PausePressed && input.CancelPressed && input.IsActive(0));
		Assert.False(input.EnterPressed || input.IsActive(1));
	}

	[Fact]
	public void JoystickInputNamesEachPadsButtonsAndAxes() {
		var format = new JoyStickConfig {
			horizontal = "LeftStick{0}Horizontal", vertical = "LeftStick{0}Vertical",
			ActionByNames = new[] { "Joystick{0}Button0", "Joystick{0}Button1" }, dpad = JoyStickConfig.DPad.Create()
		};
		// The {0} in each configured name is the pad index plus one: pad 0 reads
		// LeftStick1Vertical, and Joystick2Button1 belongs to pad 1.
		var input = new PlatformInputJoyStick(KeyCode.Escape, KeyCode.Backspace, KeyCode.Return, format, 2);
		EngineHost.SetJoystickNames("pad one", "pad two");
		EngineHost.PressKey(KeyCode.Joystick2Button1);
		EngineHost.SetAxis("LeftStick1Vertical", 0.5f);
		EngineHost.Step();
		Assert.True(input.IsActive(1));
		Assert.False(input.IsActive(2));
		// Pad 1's button queries answer true with 0 and with 5 as the second argument, while pad 0
		// answers false.
		Assert.True(input.GetButtonDown(1, 0) && input.GetButton(1, 5));
		Assert.False(input.GetButton(0, 0));
		var direction = Vector2.zero;
		Assert.True(input.GetDirection(0, ref direction));
		Assert.Equal(new Vector2(0, 0.5f), direction);
		Assert.False(input.GetDirection(2, ref direction));
	}

	[Fact]
	public void JoystickFallsBackToTheDpadOnlyWhileTheStickRests() {
		// D-pad keys are named by strings, and "leftarrow" in lower case still matches
		// KeyCode.LeftArrow.
		var format = new JoyStickConfig { horizontal = "Stick{0}X", vertical = "Stick{0}Y", dpad = JoyStickConfig.DPad.Create() };
		format.dpad.up = new JoyStickConfig.Key("UpArrow");
		format.dpad.left = new JoyStickConfig.Key("leftarrow");
		format.dpad.right = new JoyStickConfig.Key("RightArrow");
		var input = new PlatformInputJoyStick(KeyCode.Escape, format, 1);
		EngineHost.PressKey(KeyCode.UpArrow);
		EngineHost.PressKey(KeyCode.LeftArrow);
		EngineHost.Step();
		var direction = Vector2.zero;
		input.GetDirection(0, ref direction);
		// With the stick at rest, Up plus Left give the d-pad direction (-1, 1).
		Assert.Equal(new Vector2(-1, 1), direction);
		EngineHost.PressKey(KeyCode.RightArrow);
		EngineHost.SetAxis("Stick1X", 0.25f);
		EngineHost.Step();
		input.GetDirection(0, ref direction);
		// Once the stick's X axis is not zero, the stick alone is used. The result is (0.25, 0)
		// even though Up, Left and Right are still held.
		Assert.Equal(new Vector2(0.25f, 0), direction);
	}

	[Fact]
	public void InputIndexOutOfRangeFallsBackToSlotZero() {
		// Slots 0 and 1 give different inputs. Out-of-range indices, 2 and -1, fall back to slot
		// 0's input.
		Locator.InputIndex = 0;
		var first = Locator.Input;
		Locator.InputIndex = 1;
		Assert.NotSame(first, Locator.Input);
		Locator.InputIndex = 2;
		Assert.Same(first, Locator.Input);
		// Setting 1 first shows that -1 is mapped back to slot 0 rather than leaving the previous
		// slot in place.
		Locator.InputIndex = 1;
		Locator.InputIndex = -1;
		Assert.Same(first, Locator.Input);
	}

	// ---- Input thresholds

	static InputConfig Config(object thresholds, string name, float dragFactor) {
		var config = Scene.Get<InputConfig>(thresholds, name);
		config.dragFactor = dragFactor;
		return config;
	}

	// Without an EventSystem the pixel threshold is 5.
	[Theory]
	[InlineData(true, 144f)]
	[InlineData(false, 56.25f)]
	public void ThresholdsSquareThePixelThresholdAndApplyTheDragFactor(bool eventSystem, float threshold) {
		if (eventSystem)
			new GameObject("events").AddComponent<EventSystem>().pixelDragThreshold = 8;
		var config = ScriptableObject.CreateInstance<PlatformConfig>();
		var main = Config(Scene.Get<object>(config, "inputGeneral"), "main", 1.5f);
		EngineHost.LoadScene();
		// The threshold is the pixel threshold times the drag factor, squared. With an EventSystem
		// that gives (8 × 1.5)² = 144, and without one (5 × 1.5)² = 56.25. Pointer 3 falls in the
		// main config's range.
		Assert.Equal(threshold, config.input.GetDragThresholdSqr(3));
		Assert.Same(main, config.input[3]);
	}

	[Fact]
	public void SwitchThresholdsPickTheDragFactorByPointerBand() {
		var config = ScriptableObject.CreateInstance<PlatformConfig>();
		// The Switch thresholds object is put in the general slot, so config.input uses its
		// pointer bands. With no EventSystem the pixel threshold is 5.
		var thresholds = Scene.Get<object>(config, "inputSwitch");
		Config(thresholds, "main", 1);
		var gyro = Config(thresholds, "gyro", 2);
		Config(thresholds, "stick", 3);
		Scene.Set(config, "inputGeneral", thresholds);
		EngineHost.LoadScene();
		var input = config.input;
		// Ids below 20 use main, factor 1: 5² = 25. Ids 20 to 29 use gyro, factor 2: 10² = 100.
		// Ids 30 to 39 use stick, factor 3: 15² = 225.
		Assert.Equal(new[] { 25f, 100f, 100f, 225f, 225f },
			new[] { input.GetDragThresholdSqr(19), input.GetDragThresholdSqr(20), input.GetDragThresholdSqr(29),
				input.GetDragThresholdSqr(30), input.GetDragThresholdSqr(39) });
		var mouse = new GameObject("joycon").AddComponent<JoyConMouse>();
		Scene.Set(mouse, "controllerSlot", ControllerId.Handheld);
		// A JoyConMouse in the handheld slot has a cursor id in the gyro band. Id 40 is past every
		// band and throws.
		Assert.Same(gyro, input[mouse.cursorId]);
		Assert.Throws<IndexOutOfRangeException>(() => input.GetDragThresholdSqr(40));
	}

	[Theory]
	[InlineData(1499, 50f)]
	[InlineData(1500, 60f)]
	public void GyroAnglesUseTabletopBelow1500PixelsAndTvFromThere(int width, float angle) {
		// Per the test name, tabletop angles apply below 1500 px and TV angles from 1500. The
		// results fit 25 × 2 = 50 at width 1499 and 30 × 2 = 60 at width 1500.
		Assert.Equal(angle, new InputThresholdsSwitch.GyroToScreenAngles(30, 25, 2).GetForWidth(width));
	}

	// ---- PlatformSpecific

	const PlatformType AnyPlatform = 0;
	const Feature NoFeature = 0;

	/// <summary>
	/// The rows show a host that is a desktop Mac in English without haptics. Several flags in one
	/// field match when any of them matches, and a missing required feature fails. Keep leaves the
	/// object active only on a match. Dissolve does the opposite: unrestricted settings deactivate
	/// it, and an unmatched Console keeps it.
	/// </summary>
	[Theory]
	[InlineData(DeviceClass.Desktop, AnyPlatform, NoFeature, LanguageGroup.Unknown, Act.Keep, true)]
	[InlineData(DeviceClass.Console | DeviceClass.Mobile, AnyPlatform, NoFeature, LanguageGroup.Unknown, Act.Keep, false)]
	[InlineData(DeviceClass.Unknown, PlatformType.Mac, NoFeature, LanguageGroup.Unknown, Act.Keep, true)]
	[InlineData(DeviceClass.Unknown, PlatformType.iOS | PlatformType.Android, NoFeature, LanguageGroup.Unknown, Act.Keep, false)]
	[InlineData(DeviceClass.Unknown, AnyPlatform, Feature.Haptic, LanguageGroup.Unknown, Act.Keep, false)]
	[InlineData(DeviceClass.Unknown, AnyPlatform, NoFeature, LanguageGroup.English, Act.Keep, true)]
	[InlineData(DeviceClass.Unknown, AnyPlatform, NoFeature, LanguageGroup.French | LanguageGroup.German, Act.Keep, false)]
	[InlineData(DeviceClass.Console, AnyPlatform, NoFeature, LanguageGroup.Unknown, Act.Dissolve, true)]
	[InlineData(DeviceClass.Unknown, AnyPlatform, NoFeature, LanguageGroup.Unknown, Act.Dissolve, false)]
	public void PlatformSpecificKeepsOrDropsItsObject(DeviceClass devices, PlatformType platforms, Feature features,
			LanguageGroup language, Act action, bool kept) {
		var go = new GameObject("specific");
		// The object stays inactive while the component is set up, so its checks run only when it
		// is activated below.
		go.SetActive(false);
		var specific = go.AddComponent<PlatformSpecific>();
		specific.devices = devices;
		specific.platforms = platforms;
		specific.features = features;
		specific.language = language;
		specific.action = action;
		go.SetActive(true);
		Assert.Equal(kept, go.activeSelf);
	}

	[Theory]
	[InlineData(DeviceClass.Console, true)]
	[InlineData(DeviceClass.Desktop, false)]
	public void PlatformSpecificKindsSwapInsteadOfDropping(DeviceClass devices, bool swapped) {
		var go = new GameObject("ui");
		go.SetActive(false);
		var image = go.AddComponent<UnityEngine.UI.Image>();
		var rect = go.GetComponent<RectTransform>();
		var animator = go.AddComponent<Animator>();
		var timer = go.AddComponent<TimerStat>();
		var sprite = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero);
		var controller = new RuntimeAnimatorController();
		var imageKind = go.AddComponent<PlatformSpecificImageUI>();
		imageKind.image = image;
		imageKind.sprite = sprite;
		imageKind.rectTransform = rect;
		imageKind.size = new Vector2(4, 3);
		var positionKind = go.AddComponent<PlatformSpecificPositionUI>();
		positionKind.rectTransform = rect;
		positionKind.position = new Vector2(7, 8);
		go.AddComponent<PlatformSpecifigComponent>().component = timer;
		var animatorKind = go.AddComponent<PlatformSpecificAnimator>();
		animatorKind.animator = animator;
		animatorKind.controller = controller;
		foreach (var specific in go.GetComponents<PlatformSpecific>())
			specific.devices = devices;
		go.SetActive(true);
		Assert.True(go.activeSelf);
		Assert.Equal(swapped, image.sprite == sprite);
		Assert.Equal(swapped, rect.sizeDelta == new Vector2(4, 3));
		Assert.Equal(swapped, rect.anchoredPosition == new Vector2(7, 8));
		Assert.Equal(swapped, !timer.enabled);
		Assert.Equal(swapped, animator.runtimeAnimatorController == controller);
	}

	[Theory]
	[InlineData(Old.iOSAndroid, DeviceClass.Unknown, PlatformType.iOS | PlatformType.Android, NoFeature)]
	[InlineData(Old.Standalone, DeviceClass.Desktop, AnyPlatform, NoFeature)]
	[InlineData(Old.iPhoneX, DeviceClass.Unknown, PlatformType.iOS, Feature.SuperWide)]
	[InlineData(Old.StandaloneConsoles, DeviceClass.Desktop | DeviceClass.Console, AnyPlatform, NoFeature)]
	[InlineData(Old.Converted, DeviceClass.Mobile, PlatformType.Mac, Feature.Touch)]
	public void OldPlatformsValueConvertsToFlags(Old old, DeviceClass devices, PlatformType platforms, Feature features) {
		// Preset flags show what the conversion overwrites. The Converted value leaves them
		// unchanged.
		var specific = new GameObject("specific").AddComponent<PlatformSpecific>();
		specific.devices = DeviceClass.Mobile;
		specific.platforms = PlatformType.Mac;
		specific.features = Feature.Touch;
		Scene.Set(specific, "platform", old);
		// the editor sends OnValidate after an inspector edit
		specific.gameObject.SendMessage("OnValidate");
		Assert.Equal(devices, specific.devices);
		Assert.Equal(platforms, specific.platforms);
		Assert.Equal(features, specific.features);
		// Converted once, later edits of the flags are kept.
		specific.devices = DeviceClass.Console;
		specific.gameObject.SendMessage("OnValidate");
		Assert.Equal(DeviceClass.Console, specific.devices);
	}

	// ---- Switch and PS4 parts

	[Fact]
	public void SwitchPartsReportNoSupport() {
		// On this host the Switch and PS4 parts load but report nothing. The module is
		// unsupported, and the mouse has no controller and no button presses. Both managers
		// register themselves as their static Instance.
		var go = new GameObject("switch");
		go.AddComponent<EventSystem>();
		var module = go.AddComponent<GyroPointerModule>();
		var mouse = go.AddComponent<JoyConMouse>();
		var pads = go.AddComponent<NpadManager>();
		var ps4 = go.AddComponent<PS4Manager>();
		EngineHost.Step();
		Assert.False(module.IsModuleSupported());
		Assert.False(mouse.HasController() || mouse.GetMouseButtonDown(0) || mouse.GetMouseButton(0) || mouse.GetMouseButtonUp(0));
		// With the default slot, the cursor id is the pointer id offset itself.
		Assert.Equal(GyroPointerModule.POINTER_ID_OFFSET, mouse.cursorId);
		Assert.Same(pads, NpadManager.Instance);
		Assert.Equal(new[] { ControllerId.Handheld, ControllerId.No1 }, pads.ControllerIds);
		Assert.Same(ps4, PS4Manager.Instance);
	}

	// ---- Loggers

	[Fact]
	public void TaggedLoggerPrefixesItsTag() {
		// The tag goes after the level prefix, so a warning reads "Warning: [Net] …". Format
		// arguments are expanded, and an exception is logged as an error with its type name and
		// message.
		var logger = new LoggerTagged("Net");
		logger.Log("up");
		logger.LogWarnFormat("{0} of {1}", 1, 2);
		logger.LogException(new InvalidOperationException("lost"));
		Assert.Equal(new[] { "[Net] up", "Warning: [Net] 1 of 2", "Error: [Net] InvalidOperationException: lost" }, Logs);
	}

	[Fact]
	public void NativeLoggerKeepsEachLevelAndNullLoggerDropsAll() {
		// Platform.ILogger is qualified because UnityEngine also defines an ILogger. The native
		// logger keeps each level, a failed Assert adds no entry here, and the null logger records
		// nothing.
		Platform.ILogger native = new LoggerNative(), none = new LoggerNull();
		native.Log("a");
		native.LogWarn("b");
		native.LogErrorFormat("{0}", "c");
		native.Assert(false, "d");
		none.Log("e");
		none.LogError("f");
		Assert.Equal(new[] { "a", "Warning: b", "Error: c" }, Logs);
	}
}
