/*
 * Singleton component that holds inspector settings for PS4 controllers: maximum count,
 * touch-to-mouse simulation, volume scale, lightbar colors and controller audio group.
 */
using UnityEngine;
using UnityEngine.Audio;

namespace Platform.PS4
{
	public class PS4Manager : SingletonBehavior<PS4Manager>
	{
		public bool simulateMouseWithTouches;

		public int maxControllers = 2;

		[Range(0, 1)]
		public float volumeFactor = 1;

		public Color[] lightbarColors;

		public AudioMixerGroup controllerAudioGroup;
	}
}
