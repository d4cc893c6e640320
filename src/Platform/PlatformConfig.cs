/*
 * Asset that keeps per-platform input threshold sets. On each scene load it makes the general set
 * the active input and initializes it. Initializing reads the event system's pixel drag threshold
 * and squares it, then Apply turns it into a squared touch drag threshold using the main config's
 * drag factor. Editing values during play re-runs Apply, so changes take effect without reloading
 * the scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Platform
{
	[CreateAssetMenu()]
	public class PlatformConfig : ScriptableObject
	{
		[SerializeField]
		private InputThresholds inputGeneral = new InputThresholds();

		[SerializeField]
		private InputThresholds inputXboxOne = new InputThresholds();

		[SerializeField]
		private InputThresholds inputPS4 = new InputThresholds();

		[SerializeField]
		private Switch.InputThresholdsSwitch inputSwitch = new Switch.InputThresholdsSwitch();

		public InputThresholds input { get; private set; }

		/// <summary>
		/// Runs only while playing, after SceneLoaded has assigned input, so inspector edits update
		/// the derived thresholds at once.
		/// </summary>
		private void OnValidate()
		{
			if (Application.isPlaying)
				input.Apply();
		}

		private void OnEnable()
		{
			SceneManager.sceneLoaded += SceneLoaded;
		}

		private void OnDisable()
		{
			// Unsubscribing keeps a disabled asset from reacting to later scene loads.
			SceneManager.sceneLoaded -= SceneLoaded;
		}

		private void SceneLoaded(Scene s, LoadSceneMode m)
		{
			input = inputGeneral;
			// Initialize must follow the assignment so Apply works on the set that was just
			// selected.
			input.Initialize();
		}
	}

	[System.Serializable]
	public class InputThresholds
	{
		[SerializeField]
		protected ControllerConfig controller;

		[SerializeField]
		protected InputConfig main;

		public ControllerConfig Controller => controller;

		protected int pixelDragThresholdSqr { get; private set; }
		protected float dragThresholdSqrTouch;

		internal virtual void Initialize()
		{
			if (UnityEngine.EventSystems.EventSystem.current != null)
			{
				pixelDragThresholdSqr = UnityEngine.EventSystems.EventSystem.current.pixelDragThreshold;
				// Kept squared so callers can compare squared pointer distances without a square
				// root; a 10 pixel threshold becomes 100.
				pixelDragThresholdSqr *= pixelDragThresholdSqr;
			}
			else
			{
				// Used when no event system exists: 25 is 5 pixels squared.
				pixelDragThresholdSqr = 25;
			}
			Apply();
		}

		public virtual void Apply()
		{
			// Example: squared pixel threshold 25 with dragFactor 2 gives 25 * 2 * 2 = 100, which
			// is a 10 pixel drag.
			dragThresholdSqrTouch = pixelDragThresholdSqr * main.dragFactor * main.dragFactor;
		}

		public virtual float GetDragThresholdSqr(int pointerId)
		{
			// The base set ignores pointerId, so every pointer shares one threshold.
			return dragThresholdSqrTouch;
		}

		public virtual InputConfig this[int pointerId] => main;
	}
}
