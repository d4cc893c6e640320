/*
 * Base component that, in Awake, tests the current device class, platform, features and language
 * group against its flag fields, then passes the result to Apply. By default Apply activates or
 * deactivates the GameObject. An empty flag field matches anything, and action decides whether a
 * full match means keep or remove. Subclasses override Apply to change something else instead.
 * OnValidate converts the obsolete single Platforms value into the flag fields.
 */
using Platform;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlatformSpecific : MonoBehaviour
{
	void Awake()
	{
		// Checked once in Awake; later changes of environment or locale are not re-evaluated.
		var keep = CheckCriteria();
		Apply(keep);
	}

	void OnValidate()
	{
		#pragma warning disable CS0618 // Type or member is obsolete
		// Converts the old single enum into the flag fields whenever it holds a value other than
		// Converted, then marks it Converted so later edits of the flags are kept.
		if (platform != Platforms.Converted)
		{
			// reset values to be backwards compatible with deprecated Platform enum
			devices = 0;
			platforms = 0;
			features = 0;

			switch (platform)
			{
				case Platforms.iOS:
				{
					platforms = PlatformType.iOS;
				}
				break;

				case Platforms.Android:
				{
					platforms = PlatformType.Android;
				}
				break;

				case Platforms.iOSAndroid:
				{
					platforms = PlatformType.iOS | PlatformType.Android;
				}
				break;

				// Standalone and Switch map to device classes rather than platform flags.
				case Platforms.Standalone:
				{
					devices = DeviceClass.Desktop;
				}
				break;

				case Platforms.iOSHaptic:
				{
					platforms = PlatformType.iOS;
					features = Feature.Haptic;
				}
				break;

				case Platforms.iPhoneX:
				{
					platforms = PlatformType.iOS;
					features = Feature.SuperWide;
				}
				break;

				case Platforms.Switch:
				{
					devices = DeviceClass.Console;
				}
				break;

				case Platforms.StandaloneConsoles:
				{
					devices = DeviceClass.Desktop | DeviceClass.Console;
				}
				break;
			}
			platform = Platforms.Converted;
		}
		#pragma warning restore CS0618 // Type or member is obsolete
	}

	private bool CheckCriteria()
	{
		// With Keep a match keeps the object; with Dissolve a match removes it.
		var keep = action == Action.Keep;

		// A zero field passes; otherwise any shared bit passes, so devices Desktop|Console matches
		// a Console device.
		bool deviceCheck = (devices == 0 || (devices & Platform.Environment.DeviceClass) != 0);
		bool platformCheck = (platforms == 0 || (platforms & Platform.Environment.Platform) != 0);
		bool featureCheck = (features == 0 || (features & Platform.Environment.Features) != 0);
		bool languageCheck = (language == 0 || (language & Locator.Locale.GetLanguageGroup()) != 0);

		// With Dissolve, keep is false, so the result is true only when some check fails; e.g.
		// platforms iOS with Dissolve on Android keeps the object.
		return ((platformCheck && deviceCheck && featureCheck && languageCheck) == keep);
	}

	protected virtual void Apply(bool keep)
	{
		// Calls SetActive only when the state actually changes.
		if (gameObject.activeSelf != keep)
			gameObject.SetActive(keep);
	}

	[FlagField]
	public PlatformType platforms;
	[FlagField]
	public Feature features;
	[FlagField]
	public DeviceClass devices;
	[FlagField]
	public LanguageGroup language;
	public Action action;

	#pragma warning disable CS0618 // Type or member is obsolete
	[SerializeField, Obsolete("use the 'platforms' and 'features' fields instead")]
	private Platforms platform = Platforms.Converted;
	#pragma warning restore CS0618 // Type or member is obsolete

	public enum Action
	{
		Keep,
		Dissolve
	}

	#pragma warning disable CS0618 // Type or member is obsolete
	[Obsolete("Use a combination of 'PlatformType' and 'Feature' flags instead")]
	public enum Platforms
	{
		iOS,
		Android,
		iOSAndroid,
		Standalone,
		iOSHaptic,
		iPhoneX,
		Switch,
		StandaloneConsoles,
		/// <summary>
		/// Sentinel outside the convertible values; OnValidate uses it to tell whether conversion
		/// is still needed.
		/// </summary>
		Converted = 404
	}
	#pragma warning restore CS0618 // Type or member is obsolete
}
