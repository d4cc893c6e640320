/*
 * A rumble controller for platforms without vibration. IsSupported is false and every call returns
 * without doing anything.
 */
using UnityEngine;

namespace Platform.Native
{
    public class RumbleControllerNative : IRumbleController
    {
        public bool IsSupported
        {
            get
            {
                return false;
            }
        }

        public void StartRumble(RumblePattern pattern)
        {

        }

        /// <summary>
        /// The pointer-specific overloads ignore the pointer and forward to the all-controller
        /// methods, which are empty.
        /// </summary>
        public void StartRumble(RumblePattern pattern, int pointerId)
        {
            StartRumble(pattern);
        }

        public void StopRumble()
        {

        }

        public void StopRumble(int pointerId)
        {
            StopRumble();
        }

        public void PlayOnController(AudioSource source)
        {

        }

        public void PlayOnController(int pointerId, AudioSource source)
        {

        }

        public void RegisterPointerId(int pointerId, int controllerId)
        {

        }
    }
}
