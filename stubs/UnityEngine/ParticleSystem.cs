// Plain stand-in for the Unity engine (UnityEngine.ParticleSystem), written for this project's scripts; not Unity's code.
using System.Collections.Generic;

namespace UnityEngine {
	// Counts particles only: while playing it emits rateOverTime per second up to maxParticles, each living
	// startLifetime seconds. A system left alone plays at its first frame if playOnAwake is set.
	public class ParticleSystem : Component {
		public struct Particle {
			public float startLifetime { get; set; }
			public float remainingLifetime { get; set; }
		}

		// Reads and writes through to its system, as in Unity.
		public struct MainModule {
			readonly ParticleSystem s;
			internal MainModule(ParticleSystem system) { s = system; }
			public bool playOnAwake { get => s.playOnAwake; set => s.playOnAwake = value; }
			public int maxParticles { get => s.maxParticles; set => s.maxParticles = value; }
			public float duration { get => s.duration; set => s.duration = value; }
			public bool loop { get => s.loop; set => s.loop = value; }
			public float startLifetime { get => s.startLifetime; set => s.startLifetime = value; }
		}

		static ParticleSystem() {
			EngineLoop.Frame += dt => {
				foreach (var s in FindObjectsOfType<ParticleSystem>())
					if (s.gameObject.activeInHierarchy) s.Advance(Time.deltaTime);
			};
		}

		[SerializeField] bool playOnAwake = true, loop = true;
		[SerializeField] int maxParticles = 1000;
		[SerializeField] float duration = 5, startLifetime = 5, rateOverTime = 10;
		bool touched, emitting;
		float time, toEmit;
		readonly List<float> lives = new List<float>();

		public MainModule main => new MainModule(this);
		public uint randomSeed { get; set; }
		public bool isPlaying => emitting || lives.Count > 0;

		public void Play() {
			touched = true;
			if (!emitting) time = toEmit = 0;
			emitting = true;
		}

		// Emission stops; the living particles run out their lifetime.
		public void Stop() {
			touched = true;
			emitting = false;
		}

		public int GetParticles(Particle[] particles) {
			int n = Mathf.Min(lives.Count, particles.Length);
			for (int i = 0; i < n; i++)
				particles[i] = new Particle { startLifetime = startLifetime, remainingLifetime = lives[i] };
			return n;
		}

		void Advance(float dt) {
			if (!touched && playOnAwake) Play();
			touched = true;
			for (int i = lives.Count - 1; i >= 0; i--)
				if ((lives[i] -= dt) <= 0) lives.RemoveAt(i);
			if (!emitting) return;
			time += dt;
			for (toEmit += rateOverTime * dt; toEmit >= 1; toEmit--)
				if (lives.Count < maxParticles) lives.Add(startLifetime);
			if (!loop && time >= duration) emitting = false;
		}
	}
}
