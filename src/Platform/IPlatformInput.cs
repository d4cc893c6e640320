using System;
using UnityEngine;

namespace Platform
{
	public interface IPlatformInput
	{
		bool PausePressed { get; }
		bool CancelPressed { get; }
		bool EnterPressed { get; }
		bool IsActive(int inputId);
		bool GetDirection(int inputId, ref Vector2 direction);
		bool GetButtonDown(int inputId, int id);
		bool GetButton(int inputId, int id);
		bool GetButtonUp(int inputId, int id);
		bool GetCursorPosition(int inputId, ref Vector2 position);
		bool GetCursorDelta(int inputId, ref Vector2 delta);
		void AddDevicesChangedListener(Action action);
		void RemoveDevicesChangedListener(Action action);
		void InvokeDevicesChanged();
	}
}
