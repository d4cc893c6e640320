/*
 * Rumble controller that reports no support and ignores every call; the pointer-id overloads of
 * StartRumble and StopRumble forward to the plain, empty versions.
 */
using UnityEngine;

namespace Platform.Android
{
	public class RumbleControllerAndroid : IRumbleController
	{
		public bool IsSupported { get { return false; }}

		public void StartRumble (RumblePattern pattern) {}

		public void StartRumble (RumblePattern pattern, int pointerId)
		{
			StartRumble (pattern);
		}

		public void StopRumble () {}

		public void StopRumble (int pointerId)
		{
			StopRumble ();
		}

		public void PlayOnController (AudioSource source)
		{}

		public void PlayOnController (int pointerId, AudioSource source)
		{}

		public void RegisterPointerId (int pointerId, int controllerId)
		{}
	}
}
