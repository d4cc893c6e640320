/*
 * An input source with no devices. Every query returns false, no key ever counts as pressed, and
 * the ref arguments of the direction and cursor methods are left as the caller passed them.
 * Device-change listener calls are accepted and ignored.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Platform
{
	public class PlatformInputNull : IPlatformInput
	{
        public bool PausePressed { get { return false; } }
        public bool CancelPressed { get { return false; } }
        public bool EnterPressed { get { return false; } }

        public bool IsActive(int inputId){ return false; }

		public bool GetDirection(int inputId, ref Vector2 direction) { return false; }

		public bool GetButtonDown(int inputId, int id) { return false; }

		public bool GetButton(int inputId, int id) { return false; }

		public bool GetButtonUp(int inputId, int id){ return false; }

        public bool GetCursorPosition(int inputId, ref Vector2 position) { return false; }
        public bool GetCursorDelta(int inputId, ref Vector2 delta) { return false; }

		public void AddDevicesChangedListener(Action action){}
		public void RemoveDevicesChangedListener(Action action){}
		public void InvokeDevicesChanged() { }
	}
}
