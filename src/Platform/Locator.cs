/*
 * Hands out the platform's logger, file manager, input, rumble, locale, achievement and video
 * services through static read-only properties. Each service is set to a default implementation
 * when the class loads. The file manager is initialized lazily on first access. The input service
 * is chosen from an array by the write-only InputIndex.
 */
using UnityEngine.EventSystems;

namespace Platform
{
	public static class Locator
    {
		private static int _inputIndex = 0;
		private static IFileManager _initializedFile = null;
		/// <summary>
		/// Input-name templates with a {0} slot, which PlatformInputJoyStick fills with a 1-based
		/// joystick number. For example, "LeftStick{0}Horizontal" becomes "LeftStick1Horizontal"
		/// for the first stick.
		/// </summary>
		private static readonly JoyStickConfig xBoxControllerTemplate = new JoyStickConfig()
		{
			horizontal = "LeftStick{0}Horizontal",
			vertical = "LeftStick{0}Vertical",
			ActionByNames = new[] 
			{
				"Joystick{0}Button0", "Joystick{0}Button1", "Joystick{0}Button2",
				"Joystick{0}Button3", "Joystick{0}Button4", "Joystick{0}Button5"
			},
			dpad = JoyStickConfig.DPad.Create() 
		};

		/// <summary>
		/// Same stick axes and d-pad as the template above, but with a single action button.
		/// </summary>
		private static readonly JoyStickConfig xBoxControllerTemplatePaused = new JoyStickConfig()
		{
			horizontal = "LeftStick{0}Horizontal",
			vertical = "LeftStick{0}Vertical",
			ActionByNames = new[] { "Joystick{0}Button0" },
			dpad = JoyStickConfig.DPad.Create()
		};

		static ILogger _logger = new LoggerNative();
		static IFileManager _file = new Native.FileManagerNative();
		static IPlatformInput[] _input = new IPlatformInput[] { new PlatformInputKeys(), new PlatformInputKeys(), };
		static IRumbleController _rumble = new Native.RumbleControllerNative();
		static ILocale _locale = new LocaleNull();
		static IAchievementManager _achievements = new AchievementManagerDecorator();

		/// <summary>
		/// Factory that builds a new wrapper around the given platform player on each call.
		/// </summary>
		static System.Func<VideoPlayerPlatform, IVideoPlayer> _videoInstancer = (p) => { return new Native.VideoPlayerNative(p); };
        public static ILogger Logger { get { return _logger; } }
		public static IFileManager File { get { return InitializedFile; } }
		public static IPlatformInput Input { get { return _input[_inputIndex]; } }
		public static IRumbleController Rumble { get { return _rumble; } }
		public static ILocale Locale { get { return _locale; } }
		public static IAchievementManager Achievements { get { return _achievements; } }

		/// <summary>
		/// Out-of-range values select 0 instead of throwing. With the two inputs here, setting 5 or
		/// -1 picks index 0.
		/// </summary>
		public static int InputIndex { set { bool isValid = (0 <= value && value < _input.Length); _inputIndex = isValid ? value : 0; } }

		public static IVideoPlayer GetVideoPlayerInstance(VideoPlayerPlatform platformPlayer)
		{
			return _videoInstancer(platformPlayer);
		}

		static IFileManager InitializedFile
		{
			get
			{
				// The first access runs Initialize and caches the manager. Later accesses return
				// the cached instance without initializing again.
				if (_initializedFile == null)
				{
					_file.Initialize();
					_initializedFile = _file;
				}

				return _initializedFile;
			}
		}
    }
}
