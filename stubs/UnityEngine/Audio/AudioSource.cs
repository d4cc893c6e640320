// Plain stand-in for the Unity engine (UnityEngine.AudioSource), written for this project's scripts; not Unity's code.
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine {
	public class AudioSource : Behaviour {
		public AudioClip clip;
		public AudioMixerGroup outputAudioMixerGroup;
		public float volume = 1, pitch = 1, panStereo, spatialBlend, reverbZoneMix = 1, dopplerLevel = 1, spread, minDistance = 1, maxDistance = 500;
		public int priority = 128;
		public bool loop, mute, bypassEffects, playOnAwake = true;

		static readonly List<AudioSource> sounding = new List<AudioSource>();
		bool playing, paused;
		double position;

		static AudioSource() {
			EngineLoop.Frame += AdvanceAll;
			EngineLoop.Reset += sounding.Clear;
		}

		public bool isPlaying { get { return playing && !paused; } }

		public float time {
			get { return (float)position; }
			set { position = value; }
		}

		public int timeSamples {
			get { return clip == null ? 0 : (int)(position * clip.frequency); }
			set { position = clip == null ? 0 : (double)value / clip.frequency; }
		}

		public void Play() {
			if (!isActiveAndEnabled) {
				Debug.LogWarning("Can not play a disabled audio source");
				return;
			}
			if (clip == null) return;
			if (playing) position = 0;
			playing = true;
			paused = false;
			if (!sounding.Contains(this)) sounding.Add(this);
		}

		public void Stop() {
			playing = paused = false;
			position = 0;
			sounding.Remove(this);
		}

		public void Pause() { paused = playing; }

		public void UnPause() { paused = false; }

		void OnEnable() {
			if (playOnAwake && clip != null) Play();
		}

		void OnDisable() { Stop(); }

		/// <summary>
		/// This stub produces no sound; it only moves each source's playhead on by the frame's
		/// unscaled time multiplied by pitch, while Unity plays the clip's audio.
		/// </summary>
		static void AdvanceAll(float dt) {
			foreach (var s in sounding.ToArray()) {
				if (s == null || s.clip == null) {
					sounding.Remove(s);
					continue;
				}
				if (s.paused) continue;
				s.position += dt * s.pitch;
				double length = s.clip.length;
				if (s.position < length) continue;
				if (s.loop && length > 0) s.position %= length;
				else s.Stop();
			}
		}
	}
}
