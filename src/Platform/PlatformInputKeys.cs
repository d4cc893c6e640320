/*
 * Single-player keyboard and mouse input. Only inputId 0 is active, and the Horizontal and
 * Vertical input axes give its direction. Space is the one button (id 0), Escape serves as both
 * pause and cancel, and Return is enter.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Platform
{
	public class PlatformInputKeys : IPlatformInput
	{
        public bool PausePressed { get { return Input.GetKeyDown(KeyCode.Escape); } }
        public bool CancelPressed { get{ return Input.GetKeyDown(KeyCode.Escape); } }
        public bool EnterPressed { get{ return Input.GetKeyDown(KeyCode.Return); } }

		public bool IsActive(int inputId)
		{
			return inputId == 0; 
		}

		public bool GetDirection(int inputId, ref Vector2 direction)
		{
			// The axes are written for any inputId, but only inputId 0 returns true.
			direction.x = UnityEngine.Input.GetAxisRaw("Horizontal");
			direction.y = UnityEngine.Input.GetAxisRaw("Vertical");
			return inputId == 0; 
		}

		public bool GetButtonDown(int inputId, int id)
        {
			// Any other player index or button id returns false before the key is read.
			return inputId == 0 && id == 0 && Input.GetKeyDown(KeyCode.Space);
        }

        public bool GetButton(int inputId, int id)
        {
            return inputId == 0 && id == 0 && Input.GetKey(KeyCode.Space);
        }

        public bool GetButtonUp(int inputId, int id)
        {
			return inputId == 0 && id == 0 && Input.GetKeyUp(KeyCode.Space);
        }

		public bool GetCursorPosition(int inputId, ref Vector2 position)
		{
			// The position is written even when the result is false. The conversion to Vector2
			// drops the z of mousePosition.
			position = UnityEngine.Input.mousePosition;
			return (inputId == 0 && UnityEngine.Input.mousePresent);
		}

		public bool GetCursorDelta(int inputId, ref Vector2 delta)
		{
			return false;
		}

		public void AddDevicesChangedListener(Action action) {}
		public void RemoveDevicesChangedListener(Action action){}
		public void InvokeDevicesChanged() { }
	}
}
