// Plain stand-in for the Unity engine (UnityEngine.AudioClip and AudioSettings), written for this project's scripts; not Unity's code.
namespace UnityEngine {
	public sealed class AudioClip : Object {
		public int samples { get; private set; }
		public int channels { get; private set; }
		public int frequency { get; private set; }
		public float length { get { return frequency == 0 ? 0 : (float)samples / frequency; } }

		AudioClip() { }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) {
			return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
		}
	}

	public sealed class AudioSettings {
		static double clock;

		static AudioSettings() { EngineLoop.Frame += dt => clock += dt; }

		// The audio clock: counts the frames' unscaled time from the first use on.
		public static double dspTime { get { return clock; } }
	}
}
