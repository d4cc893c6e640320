/*
 * Reads per-joystick input through the Unity Input Manager using name templates. A template config
 * is expanded into one config per joystick, with each {0} replaced by that joystick's 1-based
 * number. Direction comes from the raw stick axes, falling back to the d-pad when the stick is
 * centred. The button queries test the joystick's action keys, while pause, cancel and enter are
 * plain key codes. inputId is a 0-based index into the expanded configs, and ids past the last
 * config report no direction or buttons.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Platform
{
	public class PlatformInputJoyStick : IPlatformInput
	{
		/// <summary>
		/// Stays empty unless a constructor sizes it to maxJoySticks, so the pause-only instance
		/// reports no direction or buttons.
		/// </summary>
		protected readonly JoyStickConfig[] joyStickConfig = new JoyStickConfig[0];

		private readonly KeyCode pauseKey;
		private readonly KeyCode enterKey;
		private readonly KeyCode cancelKey;

		/// <summary>
		/// Cancel shares the pause key, and enter keeps the default KeyCode value (None).
		/// </summary>
		public PlatformInputJoyStick(KeyCode pause)
		{
			this.pauseKey = pause;
			this.cancelKey = pause;
		}

		/// <summary>
		/// Cancel and enter keep the default KeyCode value (None).
		/// </summary>
		public PlatformInputJoyStick(KeyCode pause, JoyStickConfig joyFormat, int maxJoySticks)
        {
            this.pauseKey = pause;
			this.joyStickConfig = new JoyStickConfig[maxJoySticks];

			InitJoyStickConfig(joyFormat);
		}

		public PlatformInputJoyStick(KeyCode pause, KeyCode cancel, KeyCode enter, JoyStickConfig joyFormat, int maxJoySticks)
		{
			this.pauseKey = pause;
			this.cancelKey = cancel;
			this.enterKey = enter;

			this.joyStickConfig = new JoyStickConfig[maxJoySticks];

			InitJoyStickConfig(joyFormat);
		}

		/// <summary>
		/// Builds one config per slot from the template. For example, with maxJoySticks 2,
		/// "LeftStick{0}Horizontal" yields "LeftStick1Horizontal" and "LeftStick2Horizontal". The
		/// four d-pad key names are formatted the same way.
		/// </summary>
		void InitJoyStickConfig(JoyStickConfig joyFormat)
		{
			for (int i = 0; i < joyStickConfig.Length; ++i)
			{
				int inputId = i + 1;

				joyStickConfig[i] = new JoyStickConfig();
				joyStickConfig[i].horizontal = string.Format(joyFormat.horizontal, inputId);
				joyStickConfig[i].vertical = string.Format(joyFormat.vertical, inputId);

				joyStickConfig[i].dpad.up.Set(string.Format(joyFormat.dpad.up.name, inputId));
				joyStickConfig[i].dpad.down.Set(string.Format(joyFormat.dpad.down.name, inputId));
				joyStickConfig[i].dpad.left.Set(string.Format(joyFormat.dpad.left.name, inputId));
				joyStickConfig[i].dpad.right.Set(string.Format(joyFormat.dpad.right.name, inputId));
			}

			// Action templates are optional. When there are none, this method assigns no action
			// names.
			if(joyFormat.action != null)
			{
				string[] actionFormat = new string[joyFormat.action.Length];
				for (int i = 0; i < joyFormat.action.Length; ++i)
				{
					actionFormat[i] = joyFormat.action[i].name;
				}
				InitJoyStickConfig(actionFormat);
			}
		}

		/// <summary>
		/// Formats the action templates with each joystick number in turn and assigns the result
		/// through ActionByNames. It requires the configs to exist already.
		/// </summary>
		protected void InitJoyStickConfig(string[] actionFormat)
		{
			string[] actionNames = new string[actionFormat.Length];
			for (int i = 0; i < joyStickConfig.Length; ++i)
			{
				int inputId = i+1;
				
				for (int j = 0; j < actionFormat.Length; ++j)
				{
					actionNames[j] = string.Format(actionFormat[j], inputId);
				}

				joyStickConfig[i].ActionByNames = actionNames;
			}
		}

        public bool PausePressed { get { return Input.GetKeyDown(pauseKey); } }
        public bool CancelPressed { get{ return Input.GetKeyDown(cancelKey); } }
        public bool EnterPressed { get{ return Input.GetKeyDown(enterKey); } }


        public virtual bool IsActive(int inputId)
		{
			// A joystick counts as active when Unity lists more joystick names than inputId. For
			// example, two names make ids 0 and 1 active. This check does not look at the configs
			// array.
			var names = UnityEngine.Input.GetJoystickNames();
			return inputId < names.Length;
		}

		public virtual bool GetDirection(int inputId, ref Vector2 direction)
		{
			if (inputId >= joyStickConfig.Length)
				return false;

			direction.x = UnityEngine.Input.GetAxisRaw(joyStickConfig[inputId].horizontal);
			direction.y = UnityEngine.Input.GetAxisRaw(joyStickConfig[inputId].vertical);

			// The d-pad is consulted only when the stick is exactly centred (both raw axes 0), so
			// any stick deflection takes priority.
			if(direction.x == 0 && direction.y == 0) //gamepad or arrowkeys input
			{
				joyStickConfig[inputId].dpad.GetDirection(ref direction);
			}

			return (inputId < joyStickConfig.Length);
		}

		/// <summary>
		/// The id argument does not pick a button: a press on any of the joystick's action keys
		/// counts.
		/// </summary>
		public virtual bool GetButtonDown(int inputId, int id)
        {
			return (inputId < joyStickConfig.Length) && this.AnyKeyDown(joyStickConfig[inputId].action);
        }

        public virtual bool GetButton(int inputId, int id)
        {
            return (inputId < joyStickConfig.Length) && this.AnyKey(joyStickConfig[inputId].action);
        }

        public virtual bool GetButtonUp(int inputId, int id)
        {
			return (inputId < joyStickConfig.Length) && this.AnyKeyUp(joyStickConfig[inputId].action);
        }

		bool AnyKeyDown(JoyStickConfig.Key[] keys)
		{
			// anyKeyDown is a frame-wide check that skips the per-key loop on frames with no new
			// press.
			if (UnityEngine.Input.anyKeyDown)
			{
				for(int i=0; i<keys.Length; ++i)
                {
                    if(Input.GetKeyDown(keys[i].code))
                        return true;
                }
			}
            return false;
		}

		bool AnyKey(JoyStickConfig.Key[] keys)
		{
			if (UnityEngine.Input.anyKey)
			{
				for(int i=0; i<keys.Length; ++i)
                {
                    if(Input.GetKey(keys[i].code))
                        return true;
                }
			}
            return false;
		}

		bool AnyKeyUp(JoyStickConfig.Key[] keys)
		{
			// There is no anyKey guard here. On the frame the last key is released, anyKey is
			// already false, so such a guard would hide the release.
			for(int i=0; i<keys.Length; ++i)
            {
                if(Input.GetKeyUp(keys[i].code))
                    return true;
            }
            return false;
		}
	
		/// <summary>
		/// Joysticks give no cursor, so both cursor queries leave the ref argument unchanged and
		/// return false unless a subclass overrides them.
		/// </summary>
		public virtual bool GetCursorPosition(int inputId, ref Vector2 position) { return false; }
		public virtual bool GetCursorDelta(int inputId, ref Vector2 delta) { return false; }

		/// <summary>
		/// Device-change hooks do nothing here. They are virtual so subclasses can track
		/// connections.
		/// </summary>
		public virtual void AddDevicesChangedListener(Action action){}
		public virtual void RemoveDevicesChangedListener(Action action){}
		public virtual void InvokeDevicesChanged() { }
	}
}
