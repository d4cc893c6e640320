using System;
using System.Reflection;
using Platform;
using UnityEngine;
using UnityEngine.Audio;
using Xunit;

public class AudioTests : EngineTest {
	static AudioClip Clip(string name, float seconds) {
		// seconds*1000 samples at 1000 Hz gives a mono clip of that many seconds, e.g. 0.5 gives
		// 500 samples; the cast truncates anything finer than a millisecond.
		return AudioClip.Create(name, (int)(seconds * 1000), 1, 1000, false);
	}

	// An AudioSource holding a clip; added before the clip is set, so it does not play on awake.
	static AudioSource Sound(string name, float seconds, Transform parent = null) {
		var source = new GameObject(name).AddComponent<AudioSource>();
		source.transform.SetParent(parent);
		source.clip = Clip(name, seconds);
		return source;
	}

	[Fact]
	public void StartAudioPlaysThroughPoolOrSourceAndEndAudioStops() {
		var pooled = Sound("Pooled", 1);
		var pool = pooled.gameObject.AddComponent<SoundPool>();
		pool.clips = new[] { Clip("a", 1), Clip("b", 1) };
		// The test expects the pool to replace the source's own clip with one of its two clips and
		// start it.
		pooled.gameObject.StartAudio();
		Assert.True(pooled.isPlaying);
		Assert.Contains(pooled.clip, pool.clips);

		// A disabled pool is passed over: the AudioSource plays its own clip.
		var plain = Sound("Plain", 2);
		var own = plain.clip;
		var skipped = plain.gameObject.AddComponent<SoundPool>();
		skipped.clips = pool.clips;
		skipped.enabled = false;
		var audio = plain.gameObject.StartAudio();
		Assert.Same(own, plain.clip);
		EngineHost.RunFor(0.5f);
		// Started again with true 0.5 s into the 2 s clip, the sound is expected to keep running
		// rather than restart: 2 − 0.5 leaves 1.5 s, checked to one decimal.
		plain.gameObject.StartAudio(true);
		Assert.Equal(1.5f, audio.timeLeft, 1);
		plain.gameObject.EndAudio();
		pooled.gameObject.EndAudio();
		Assert.False(plain.isPlaying || pooled.isPlaying);
		// After EndAudio, the handle that StartAudio returned reports no time left.
		Assert.Equal(0f, audio.timeLeft);
	}

	[Fact]
	public void FirstEnabledPlayableRunsIntroLoopAndOutro() {
		var source = Sound("Wind", 1);
		// MusicAligned comes first but is disabled, so the test expects it to be passed over and
		// TransitionedLoop, ahead of the SoundPool, to drive playback.
		source.gameObject.AddComponent<MusicAligned>().enabled = false;
		var loop = source.gameObject.AddComponent<TransitionedLoop>();
		loop.intro = Clip("intro", 0.5f);
		loop.loop = Clip("loop", 1);
		loop.outro = Clip("outro", 0.5f);
		source.gameObject.AddComponent<SoundPool>();
		var audio = source.gameObject.StartAudio();
		Assert.Same(loop.intro, source.clip);
		// 0.6 s runs past the 0.5 s intro, so the loop clip should be in place and set to loop.
		EngineHost.RunFor(0.6f);
		Assert.Same(loop.loop, source.clip);
		Assert.True(source.loop);
		source.gameObject.EndAudio();
		// EndAudio swaps in the outro instead of stopping at once; the handle stays playing until
		// the 0.5 s outro ends, with 0.6 s allowed.
		Assert.Same(loop.outro, source.clip);
		Assert.True(audio.isPlaying);
		Assert.True(EngineHost.RunUntil(() => !audio.isPlaying, 0.6f));
	}

	[Fact]
	public void MusicAlignedStartsOnTheNextBeat() {
		var source = Sound("Drums", 4);
		source.gameObject.AddComponent<MusicAligned>().interval = 0.5f;
		EngineHost.Step();
		// A stop before the beat calls the start off.
		source.gameObject.StartAudio();
		source.gameObject.EndAudio();
		EngineHost.RunFor(0.6f);
		// 0.6 s covers the next 0.5 s beat, so a start that was still pending would have played by
		// now.
		Assert.False(source.isPlaying);
		source.gameObject.StartAudio();
		// The next beat is the next multiple of 0.5 s of DSP time, e.g. dspTime 1.23 gives
		// ceil(2.46) = 3, so the beat is 1.5; the start may land up to one 1/60 s step later, with
		// 1e-4 for rounding.
		var beat = Math.Ceiling(AudioSettings.dspTime / 0.5) * 0.5;
		Assert.True(EngineHost.RunUntil(() => source.isPlaying, 0.6f));
		Assert.InRange(AudioSettings.dspTime, beat, beat + 1 / 60.0 + 1e-4);
	}

	[Fact]
	public void AnimationEventsPlayTheChildByNumberNameOrObject() {
		var anim = new GameObject("Character").AddComponent<AnimationSound>();
		var step = Sound("Step Sound", 1, anim.transform);
		var react = Sound("React Sound", 1, anim.transform);
		var bell = Sound("Bell", 1, anim.transform);
		// Animation events as the clips send them.
		anim.PlayEvent(new AnimationEvent { intParameter = 10 });
		// The number 10 alone is expected to pick React Sound.
		Assert.True(react.isPlaying);
		// Given both the name Bell and the number 1, the test expects the named child to play and
		// Step Sound to stay silent.
		anim.PlayEvent(new AnimationEvent { stringParameter = "Bell", intParameter = 1 });
		Assert.True(bell.isPlaying);
		Assert.False(step.isPlaying);
		// An AudioSource passed as the object plays that source; the StopEvent below takes a
		// GameObject instead and stops its sound.
		anim.PlayEvent(new AnimationEvent { objectReferenceParameter = step });
		Assert.True(step.isPlaying);
		anim.StopEvent(new AnimationEvent { objectReferenceParameter = bell.gameObject });
		Assert.False(bell.isPlaying);
		// A missing child is reported, and the exception that follows is logged as the engine logs it.
		anim.gameObject.SendMessage("PlayEvent", new AnimationEvent { stringParameter = "Horn" });
		Assert.Contains(EngineHost.Logs, l => l.Contains("child with name Horn is null"));
		Assert.Contains(EngineHost.Logs, l => l.Contains("NullReferenceException"));
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void CheckPlayingKeepsARunningSound(bool checkPlaying) {
		var anim = new GameObject("Sheep").AddComponent<AnimationSound>();
		anim.checkPlaying = checkPlaying;
		var step = Sound("Step Sound", 2, anim.transform);
		// The 2 s step clip is started, left to run 0.5 s, then asked to play again. With
		// checkPlaying the running sound is kept at about 0.5 s; without it the clip restarts at
		// 0.
		anim.Play(AnimationSound.Sound.Step);
		EngineHost.RunFor(0.5f);
		anim.Play(AnimationSound.Sound.Step);
		Assert.Equal(checkPlaying ? 0.5f : 0f, step.time, 1);
	}

	[Fact]
	public void VolumeRampsAtAttackAndFadesOutBeforeStopping() {
		var source = Sound("Engine", 10);
		var sound = source.gameObject.AddComponent<DynamicSound>();
		// Attack 0.5 s and release 0.25 s are the ramp times that the volumes below are checked
		// against.
		Scene.Set(sound, "attack", 0.5f);
		Scene.Set(sound, "release", 0.25f);
		EngineHost.Step();
		sound.PlayFull();
		Assert.True(source.isPlaying);
		EngineHost.RunFor(0.25f);
		// Halfway through the 0.5 s attack, the volume should be near 0.5.
		Assert.InRange(source.volume, 0.4f, 0.6f);
		EngineHost.RunFor(0.3f);
		// 0.55 s in all is past the attack, so the volume should be full.
		Assert.Equal(1f, source.volume);
		sound.Stop();
		EngineHost.RunFor(0.1f);
		Assert.True(source.isPlaying);
		// 0.1 s into the 0.25 s release gives 1 − 0.1/0.25 = 0.6, inside the allowed 0.4..0.8; the
		// source keeps playing while it fades.
		Assert.InRange(source.volume, 0.4f, 0.8f);
		EngineHost.RunFor(0.25f);
		// At 0.35 s the fade has ended, so the source is stopped with its volume left at 0.
		Assert.False(source.isPlaying);
		Assert.Equal(0f, source.volume);
		// Played again, a new target some seconds after the ramp ended ramps at the release speed.
		sound.PlayFull();
		EngineHost.RunFor(2f);
		sound.UpdateFromValue(1);
		EngineHost.RunFor(0.1f);
		// From full volume, 0.1 s at the 0.25 s release rate gives 1 − 0.4 = 0.6, hence the
		// 0.5..0.7 window.
		Assert.InRange(source.volume, 0.5f, 0.7f);
		// Deactivated mid-ramp and mid-stop, it still follows later updates.
		source.gameObject.SetActive(false);
		source.gameObject.SetActive(true);
		// The expected volumes 0, 0.5 and 1 for the values 1, 10.5 and 20 lie on one straight
		// line, since 10.5 is halfway from 1 to 20.
		sound.UpdateFromValue(10.5f);
		EngineHost.RunFor(0.5f);
		Assert.Equal(0.5f, source.volume, 3);
		sound.Stop();
		EngineHost.RunFor(0.05f);
		// Toggled 0.05 s into a stop, the component must still bring the volume up to full within
		// 0.6 s of the next update.
		source.gameObject.SetActive(false);
		source.gameObject.SetActive(true);
		sound.UpdateFromValue(20);
		EngineHost.RunFor(0.6f);
		Assert.Equal(1f, source.volume);
	}

	[Fact]
	public void SubscribedEventsStartAndStopOnlyWhileEnabled() {
		var hill = new GameObject("Hill").AddComponent<SplineEvents>();
		var go = new GameObject("Rumble");
		// Kept inactive while the clip, playOnAwake and the event wiring are set, so all of it is
		// in place when the object is activated.
		go.SetActive(false);
		var source = go.AddComponent<AudioSource>();
		source.clip = Clip("rumble", 5);
		source.playOnAwake = false;
		var sound = go.AddComponent<DynamicSound>();
		// Inspector wiring: the hill's shaping events start and stop the sound.
		sound.events = new DynamicSound.Events {
			playFull = new Subscription { source = hill, eventName = "shapingStarted" },
			stop = new Subscription { source = hill, eventName = "intersectionsUpdated" }
		};
		go.SetActive(true);
		EngineHost.Step();
		hill.ShapingStarted();
		Assert.True(source.isPlaying);
		hill.IntersectionsUpdated();
		Assert.False(source.isPlaying);
		// Once the component is disabled, the subscribed start event should no longer play the
		// sound.
		sound.enabled = false;
		hill.ShapingStarted();
		Assert.False(source.isPlaying);
	}

	[Fact]
	public void DuplicatePlaysToItsOverrideGroupWithTheSource() {
		var go = new GameObject("Music");
		go.SetActive(false);
		var source = go.AddComponent<AudioSource>();
		source.clip = Clip("theme", 5);
		source.playOnAwake = false;
		var music = source.outputAudioMixerGroup = new AudioMixerGroup();
		var effects = go.AddComponent<DuplicateAudioSource>().overrideOutput = new AudioMixerGroup();
		go.SetActive(true);
		// StartAudio is expected to add a second AudioSource for the duplicate, holding the same
		// clip but routed to the override group, while the original keeps its own group.
		go.StartAudio();
		var sources = go.GetComponents<AudioSource>();
		Assert.Equal(2, sources.Length);
		Assert.Same(music, source.outputAudioMixerGroup);
		Assert.Same(effects, sources[1].outputAudioMixerGroup);
		Assert.Same(source.clip, sources[1].clip);
		Assert.All(sources, s => Assert.True(s.isPlaying));
		// Both sources stop together.
		go.EndAudio();
		Assert.All(sources, s => Assert.False(s.isPlaying));
	}

	[Theory]
	[InlineData(false, -40f)]
	[InlineData(true, -6.02f)]
	public void FadeReachesItsTargetInItsDuration(bool linearizeDB, float halfway) {
		var mixer = new AudioMixer();
		mixer.SetFloat("Music", -80);
		var fade = new GameObject("Fade In").AddComponent<FadeAudioParameter>();
		fade.mixer = mixer;
		fade.parameterName = "Music";
		fade.linearizeDB = linearizeDB;
		fade.Apply();
		EngineHost.RunFor(0.5f);
		mixer.GetFloat("Music", out float value);
		Assert.InRange(value, halfway - 1, halfway + 1);
		EngineHost.RunFor(0.6f);
		mixer.GetFloat("Music", out value);
		Assert.Equal(0f, value);
	}

	[Fact]
	public void ResetDuringAFadeHandsTheParameterBack() {
		var mixer = new AudioMixer();
		mixer.SetFloat("Music", -80);
		var fade = new GameObject("Fade In").AddComponent<FadeAudioParameter>();
		fade.mixer = mixer;
		fade.parameterName = "Music";
		fade.Apply();
		EngineHost.RunFor(0.2f);
		// Handed back 0.2 s into the fade, the parameter should read as unset and stay that way,
		// so the running fade must not keep writing it.
		fade.ResetParameter();
		EngineHost.RunFor(0.2f);
		Assert.False(mixer.GetFloat("Music", out _));
		// Deactivated mid-fade, it still takes the next fade.
		fade.Apply();
		EngineHost.RunFor(0.2f);
		fade.gameObject.SetActive(false);
		fade.gameObject.SetActive(true);
		// From wherever the interrupted fade left it, FadeTo(-20) should land exactly on -20
		// within 1.1 s.
		fade.FadeTo(-20);
		EngineHost.RunFor(1.1f);
		mixer.GetFloat("Music", out float value);
		Assert.Equal(-20f, value);
		// Without a mixer nothing is read or written.
		new GameObject("Unset").AddComponent<FadeAudioParameter>().FadeTo(0);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void ControllerSoundPlaysThroughLocatorRumble(bool alsoPlayAudioSource) {
		// Locator keeps its controller in the private static field _rumble; the test reads it by
		// reflection so it can swap in the decorator.
		var field = typeof(Locator).GetField("_rumble", BindingFlags.Static | BindingFlags.NonPublic);
		var native = (IRumbleController)field.GetValue(null);
		// The logging decorator around the native controller shows what reaches Locator.Rumble.
		field.SetValue(null, new RumbleControllerDecorator(native));
		try {
			var go = new GameObject("Pad");
			go.SetActive(false);
			var source = go.AddComponent<AudioSource>();
			source.clip = Clip("buzz", 1);
			source.playOnAwake = false;
			var sound = go.AddComponent<ControllerSound>();
			sound.audioSource = source;
			sound.playOnWake = true;
			sound.alsoPlayAudioSource = alsoPlayAudioSource;
			go.SetActive(true);
			// playOnWake fires on activation. The decorator's log names the clip, buzz, and the
			// AudioSource itself plays only when alsoPlayAudioSource is set.
			Assert.Contains("[RumbleControllerNative] PlayOnController 'buzz'", EngineHost.Logs);
			Assert.Equal(alsoPlayAudioSource, source.isPlaying);
		} finally {
			// Put back even if an assertion fails, so later tests reach the native controller.
			field.SetValue(null, native);
		}
	}

	[Fact]
	public void SoundPlaysWhenParticlesStartAndAgainOnlyAfterTheyStop() {
		// GetComponent finds a ParticleSystem that the test never added, so adding
		// PlaySoundOnEmission is expected to bring one along.
		var sparks = new GameObject("Sparks").AddComponent<PlaySoundOnEmission>();
		var system = sparks.GetComponent<ParticleSystem>();
		var main = system.main;
		main.playOnAwake = false;
		main.startLifetime = 0.2f;
		var sound = Sound("Crackle", 10);
		sparks.soundObject = sound.gameObject;
		// With playOnAwake off nothing is emitted, so 0.2 s passes in silence.
		EngineHost.RunFor(0.2f);
		Assert.False(sound.isPlaying);
		system.Play();
		Assert.True(EngineHost.RunUntil(() => sound.isPlaying, 0.5f));
		EngineHost.RunFor(1);
		// Still emitting after 1 s, the sound was not restarted: its time is past 0.9.
		Assert.True(sound.time > 0.9f);
		system.Stop();
		// 0.5 s after Stop outlasts the 0.2 s particle lifetime, so emission has fully ended.
		EngineHost.RunFor(0.5f);
		system.Play();
		EngineHost.RunFor(0.3f);
		// The new Play starts the sound over, so after 0.3 s its time is still under 0.3.
		Assert.True(sound.time < 0.3f);
	}

	[Fact]
	public void SwitchingSplinesPicksTheSurfacePool() {
		// The grass spline runs from x -5 to 0, and the bare one from 0 to 5.
		var grass = Scene.Spline("Meadow", false, new Vector3(-5, 0, 0), Vector3.zero);
		grass.gameObject.AddComponent<SplineMaterial>().material = SurfaceType.Grass;
		var bare = Scene.Spline("Path", false, Vector3.zero, new Vector3(5, 0, 0));
		var mover = new GameObject("Character").AddComponent<MoveOnSpline>();
		Scene.Set(mover, "whenShaping", MoveOnSpline.InterruptionType.None);
		Scene.Set(mover, "whenCameraMoves", MoveOnSpline.InterruptionType.None);
		mover.Spline = grass;
		var feet = new GameObject("Footsteps").AddComponent<PickPoolFromMaterial>();
		feet.moveOnSpline = mover;
		// The multi-pool's grass entry should serve the grass spline, and its own default clips
		// the spline with no SplineMaterial.
		var pool = feet.GetComponent<SoundPoolMulti>();
		pool.clips = new[] { Clip("default", 1) };
		pool.pools = new[] { new SoundPoolMulti.Pool { surface = SurfaceType.Grass, clips = new[] { Clip("grass", 1) } } };
		var source = feet.GetComponent<AudioSource>();
		EngineHost.Step();
		feet.gameObject.StartAudio();
		Assert.Equal("grass", source.clip.name);
		// The walk moves onto the next spline at a switch point through Set.
		mover.Set(bare, 0);
		feet.gameObject.StartAudio();
		Assert.Equal("default", source.clip.name);
	}

	[Fact]
	public void SilenceIsMinus80DecibelsAndDurationsFollowPitch() {
		// Zero amplitude maps to a floor of -80 dB instead of negative infinity, with or without
		// the argument; -80 dB back to linear is 10^(-80/20) = 0.0001.
		Assert.Equal(-80f, 0f.LinearToDecibel());
		Assert.Equal(-80f, 0f.LinearToDecibel(10));
		Assert.Equal(0.0001f, (-80f).DecibelToLinear(), 6);
		var source = new GameObject("Voice").AddComponent<AudioSource>();
		// 44100 samples at 22050 Hz make a 2 s clip. At pitch 2 it lasts 1 s, and from time 0.5
		// the rest is (2 − 0.5)/2 = 0.75 s.
		source.clip = AudioClip.Create("line", 44100, 1, 22050, false);
		source.pitch = 2;
		source.time = 0.5f;
		Assert.Equal(2.0, source.clip.lengthDouble());
		Assert.Equal(1f, source.Duration());
		Assert.Equal(0.75f, source.RestDuration());
		Assert.Equal(AudioSettings.dspTime + 1.5, source.endTime(), 6);
	}

	[Theory]
	[InlineData(1f, 0f)]
	[InlineData(0.5f, -6.0206f)]
	[InlineData(0.1f, -20f)]
	public void DecibelsAndAmplitudesConvertBothWays(float linear, float dB) {
		Assert.Equal(dB, linear.LinearToDecibel(), 3);
		Assert.Equal(dB / 2, linear.LinearToDecibel(10), 3);
		Assert.Equal(linear, dB.DecibelToLinear(), 4);
	}
}
