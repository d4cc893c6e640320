using UnityEngine;

namespace Platform
{
	public interface IRumbleController
	{
		bool IsSupported { get; }
		void StartRumble(RumblePattern pattern);
		void StartRumble(RumblePattern pattern, int pointerId);
		void StopRumble();
		void StopRumble(int pointerId);
		void PlayOnController(AudioSource source);
		void PlayOnController(int pointerId, AudioSource source);
		void RegisterPointerId(int pointerId, int controllerId);
	}
}
