/*
 * Classifies the running device and screen once, in static readonly fields computed when the class
 * is first used, and exposes the results as simple checks. Later changes to screen size or rumble
 * support are not reflected.
 */
using System;
using UnityEngine;

namespace Platform
{
	public static class Environment
	{
		/// <summary>
		/// Device types other than Desktop, Console and Handheld map to default(DeviceClass).
		/// </summary>
		public static readonly DeviceClass DeviceClass = (
			                                                 Device == DeviceType.Desktop ? DeviceClass.Desktop : 
			                                                 (Device == DeviceType.Console ? DeviceClass.Console : 
			 Device == DeviceType.Handheld ? DeviceClass.Mobile :
				                                                 default(DeviceClass)));

		/// <summary>
		/// The platform.
		/// </summary>
		public static readonly PlatformType Platform = 
			PlatformType.Mac;

		/// <summary>
		/// The flags are ORed together: a 3840 x 2160 screen sets Resolution4K but not WideSreen,
		/// since 3840/2160 is about 1.78, while 2560 x 1080 gives about 2.37 and sets WideSreen.
		/// </summary>
		public static readonly Feature Features = (
			                                          (Locator.Rumble.IsSupported ? Feature.Rumble : 0) |
			                                          ((float)Screen.width / Screen.height > 2f ? Feature.WideSreen : 0) |
			                                          (Screen.width >= 3840 && Screen.height >= 2160 ? Feature.Resolution4K : 0) |
			                                          (Input.touchSupported ? Feature.Touch : 0)
		                                          );

		static DeviceType Device
		{
			get { return SystemInfo.deviceType; }
		}

		public static bool IsStandalone
		{
			get { return DeviceClass == DeviceClass.Desktop; }
		}

		public static bool IsConsole
		{
			get { return DeviceClass == DeviceClass.Console; }
		}

		public static bool IsMobile
		{
			get { return DeviceClass == DeviceClass.Mobile; }
		}

		public static bool Is4K
		{
			get { return (Features & Feature.Resolution4K) != 0; }
		}
	}
}
