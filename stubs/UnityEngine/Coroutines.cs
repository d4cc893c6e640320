// Plain stand-in for the Unity engine (coroutine handle and yield instructions), written for this project's scripts; not Unity's code.
using System.Collections;

namespace UnityEngine {
	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction {
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal bool done;
		internal int kind, frame; // kind: 0 next frame, 1 scaled time, 2 real time, 3 fixed step
		internal double until;
	}

	public sealed class WaitForSeconds : YieldInstruction {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public class WaitForSecondsRealtime : YieldInstruction {
		internal float seconds;
		public WaitForSecondsRealtime(float time) { seconds = time; }
	}
}
