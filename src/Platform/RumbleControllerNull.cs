/*
 * A rumble controller that reports no support and ignores every request, including pointer
 * registration. Nothing is stored, and no controller vibrates or plays audio.
 */
namespace Platform
{
    public class RumbleControllerNull : IRumbleController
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

        public void StartRumble(RumblePattern pattern, int pointerId)
        {

        }

        public void StopRumble()
        {

        }

        public void StopRumble(int pointerId)
        {

        }

        public void PlayOnController(UnityEngine.AudioSource source)
        {

        }

        public void PlayOnController(int pointerId, UnityEngine.AudioSource source)
        {

        }

        /// <summary>
        /// The registration is dropped, so later pointer calls have nothing to resolve.
        /// </summary>
        public void RegisterPointerId(int pointerId, int controllerId)
        {

        }
    }
}
