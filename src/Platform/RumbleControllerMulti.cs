/*
 * Base class that sends rumble patterns and controller audio to game controllers. Subclasses fill
 * a pattern-to-vibration table, supply the active controller ids, and do the per-controller
 * output. Calls without a pointer reach every active controller. Pointer calls first translate the
 * pointer id to a controller id registered through RegisterPointerId, and do nothing for unknown
 * pointers. Stopping works by starting a shared "off" vibration.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Platform
{
	public abstract class RumbleControllerMulti : IRumbleController
	{
		/// <summary>
		/// Each stop sends a fresh Clone of this vibration rather than the shared object itself.
		/// </summary>
		static IVibration off = new VibrationOff();

		/// <summary>
		/// Filled only by InitializePatterns, and it must be non-null afterwards because every
		/// StartRumble calls TryGetValue on it.
		/// </summary>
		readonly Dictionary<RumblePattern, IVibration> patternMapping;
		readonly Dictionary<int, int> pointerMapping = new Dictionary<int, int>();

		protected abstract IEnumerable<int> activeControllerIDs { get; }

		protected abstract void InitializePatterns(ref Dictionary<RumblePattern, IVibration> patternMapping);
		public abstract bool IsSupported { get; }
		protected abstract void StartRumble(IVibration feedback, int controllerId);
		protected abstract void PlayOnControllerInternal(AudioSource source, int controllerId);

		/// <summary>
		/// InitializePatterns runs from the base constructor, before the derived constructor body.
		/// An override cannot rely on state that body sets.
		/// </summary>
		public RumbleControllerMulti()
		{
			InitializePatterns(ref patternMapping);
		}

		public void StartRumble(RumblePattern pattern)
		{
            IVibration feedback;
			// Does nothing when there are no active ids, the pattern is unmapped, or it maps to
			// null. Each controller gets its own Clone.
			if(activeControllerIDs != null && patternMapping.TryGetValue(pattern, out feedback) && feedback != null)
			{
				foreach(var id in activeControllerIDs)
				{
					StartRumble(feedback.Clone(), id);
				}
			}
		}

		public void StartRumble(RumblePattern pattern, int pointerId)
        {
            int controllerId;
            // An unregistered pointer makes this a silent no-op.
            if(pointerMapping.TryGetValue(pointerId, out controllerId))
            {
				IVibration feedback;
				if (patternMapping.TryGetValue(pattern, out feedback) && feedback != null)
                {
                    StartRumble(feedback.Clone(), controllerId);
                }
            }
        }

        public void StopRumble()
		{
			if(activeControllerIDs != null)
			{
				foreach (var id in activeControllerIDs)
				{
					// A stop is sent as an ordinary StartRumble carrying the off vibration.
					StartRumble(off.Clone(), id);
				}
			}
		}

        public void StopRumble(int pointerId)
        {
            int controllerId;
            if (pointerMapping.TryGetValue(pointerId, out controllerId))
            {
                StartRumble(off.Clone(), controllerId);
            }
        }
			
		public void PlayOnController(AudioSource source)
		{
			if(activeControllerIDs != null)
			{
				foreach (var id in activeControllerIDs)
				{
					PlayOnControllerInternal(source, id);
				}
			}
		}

		public void PlayOnController(int pointerId, AudioSource source)
        {
            int controllerId;
            if (pointerMapping.TryGetValue(pointerId, out controllerId))
            {
                PlayOnControllerInternal(source, controllerId);
            }
        }

        public void RegisterPointerId(int pointerId, int controllerId)
        {
            // Registering a pointer again replaces its controller, so each pointer maps to exactly
            // one controller.
            if(pointerMapping.ContainsKey(pointerId))
            {
                pointerMapping[pointerId]=controllerId;
            } else {
                pointerMapping.Add(pointerId, controllerId);
            }
        }
    }
}
