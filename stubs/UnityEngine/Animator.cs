// Plain stand-in for the Unity engine (UnityEngine.Animator and animation events), written for this project's scripts; not Unity's code.
using System.Collections.Generic;

namespace UnityEngine {
	public class RuntimeAnimatorController : Object { }

	public struct AnimatorStateInfo {
		public int shortNameHash { get; internal set; }
		public bool IsName(string name) => Animator.StringToHash(name) == shortNameHash;
	}

	public struct AnimatorClipInfo {
		public float weight { get; internal set; }
	}

	public class AnimationEvent {
		public string stringParameter = "";
		public int intParameter;
		public Object objectReferenceParameter;
		// An event sent by the host or a test comes from a single clip at full weight.
		public AnimatorClipInfo animatorClipInfo { get; } = new AnimatorClipInfo { weight = 1 };
	}

	// Keeps its parameters and a current state that only the host sets (EngineHost.SetAnimatorState); no state
	// machine runs, so triggers stay set.
	public class Animator : Behaviour {
		readonly Dictionary<int, object> parameters = new Dictionary<int, object>();
		int state;
		public float speed = 1;
		public RuntimeAnimatorController runtimeAnimatorController;

		// FNV-1a over the characters: the same string always gives the same id.
		public static int StringToHash(string name) {
			uint h = 2166136261;
			foreach (char c in name) h = (h ^ c) * 16777619;
			return (int)h;
		}

		T Get<T>(int id) => parameters.TryGetValue(id, out object v) && v is T t ? t : default;

		public void SetTrigger(string name) => SetTrigger(StringToHash(name));
		public void SetTrigger(int id) => parameters[id] = true;
		public void ResetTrigger(string name) => ResetTrigger(StringToHash(name));
		public void ResetTrigger(int id) => parameters[id] = false;
		public void SetBool(string name, bool value) => SetBool(StringToHash(name), value);
		public void SetBool(int id, bool value) => parameters[id] = value;
		public bool GetBool(string name) => GetBool(StringToHash(name));
		public bool GetBool(int id) => Get<bool>(id);
		public void SetFloat(string name, float value) => SetFloat(StringToHash(name), value);
		public void SetFloat(int id, float value) => parameters[id] = value;
		public float GetFloat(string name) => GetFloat(StringToHash(name));
		public float GetFloat(int id) => Get<float>(id);
		public void SetInteger(string name, int value) => SetInteger(StringToHash(name), value);
		public void SetInteger(int id, int value) => parameters[id] = value;
		public int GetInteger(string name) => GetInteger(StringToHash(name));
		public int GetInteger(int id) => Get<int>(id);

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { shortNameHash = state };

		// Stand-in only, not Unity API: called by EngineHost.SetAnimatorState.
		internal void HostSetState(string stateName) => state = StringToHash(stateName);
	}
}
