/*
 * Joy-Con pointer cursor input. It keeps a controller slot, click, reset and activation buttons,
 * and a thresholds asset. In this code every query returns false and Start and ControllersChanged
 * do nothing, so it never reports a controller, cursor motion or button press.
 */
using nn.hid;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Platform.Switch
{
	public class JoyConMouse : CursorInput
	{
		enum SensorState
		{
			None,
			WaitForButton,
			WaitForUI,
			WaitForCalibration,
			WaitForCenter,
			WaitForConfirm,
			Used
		}

		const ControllerType ALLOWED_TYPE = ControllerType.JoyLeft | ControllerType.JoyRight;
		const float STATIC_TOLERANCE = 5f;
		/// <summary>
		/// Adds 20 to the slot value, which puts these cursor IDs in the gyro range of the Switch
		/// pointer table.
		/// </summary>
		public override int cursorId => (int)controllerSlot + GyroPointerModule.POINTER_ID_OFFSET;

		[SerializeField]
		ControllerId controllerSlot;

		[FlagField]
		public Button clickButton =  Button.A;

		/// <summary>
		/// A flag combination, so both Plus and Minus are named as the reset input.
		/// </summary>
		[FlagField]
		public Button resetButton = Button.Plus | Button.Minus;

		[FlagField]
		public Button activationButton =  Button.Any;

		SensorState sensorState = SensorState.None;

		public PlatformConfig thresholds;
		float angleScaleFactor;

		GyroCalibrationUI gyroCalibrationUI;
		Sprite resetSymbol;

		public bool useControllerColor = false;

		protected override void Start()
		{
		}

		public override bool HasController()
		{
			return false;
		}

		protected override void ControllersChanged()
		{
		}

		public UnityEngine.UI.Text debug;
		protected override bool UpdateCursor()
		{
			return false;
		}

		public override bool GetMouseButtonDown(int id)
		{
			return false;
		}

		public override bool GetMouseButton(int id)
		{
			return false;
		}

		public override bool GetMouseButtonUp(int id)
		{
			return false;
		}
	}
}
