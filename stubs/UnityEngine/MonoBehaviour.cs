// Plain stand-in for the Unity engine (UnityEngine.MonoBehaviour), written for this project's scripts; not Unity's code.
using System.Collections;

namespace UnityEngine {
	public class MonoBehaviour : Behaviour {
		public Coroutine StartCoroutine(IEnumerator routine) {
			if (!go.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { owner = this, routine = routine };
			Lifecycle.coroutines.Add(co);
			Lifecycle.Advance(co);
			return co;
		}

		public void StopCoroutine(Coroutine routine) {
			if (routine != null) routine.done = true;
		}

		public void StopAllCoroutines() { Lifecycle.StopCoroutines(this); }

		public void Invoke(string methodName, float time) {
			Lifecycle.invokes.Add(new Lifecycle.Invocation { owner = this, method = methodName, at = Time.timeD + time });
		}
	}
}
