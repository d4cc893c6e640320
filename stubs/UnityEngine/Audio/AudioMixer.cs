// Plain stand-in for the Unity engine (UnityEngine.Audio.AudioMixer and AudioMixerGroup), written for this project's scripts; not Unity's code.
using System.Collections.Generic;

namespace UnityEngine.Audio {
	// A parameter exists once SetFloat has given it a value; ClearFloat takes the value away again.
	public class AudioMixer : Object {
		readonly Dictionary<string, float> values = new Dictionary<string, float>();

		public bool SetFloat(string name, float value) {
			values[name] = value;
			return true;
		}

		public bool GetFloat(string name, out float value) { return values.TryGetValue(name, out value); }

		public bool ClearFloat(string name) { return values.Remove(name); }
	}

	public class AudioMixerGroup : Object { }
}
