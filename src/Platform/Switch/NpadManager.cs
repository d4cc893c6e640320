/*
 * Singleton that holds Switch controller settings: the controller IDs to track, gyro drift mode,
 * allowed controller types, handheld and hold modes, orientation filter size, calibration rest
 * time, and Joy-Con button sprites. Only the ID list is exposed through a property.
 */
using nn.hid;
using System;
using UnityEngine;
using UnityEngine.Events;

namespace Platform.Switch
{
	public class NpadManager : SingletonBehavior<NpadManager>
	{
		private const int MAX_SIXAXISSENSOR_STATES = 16;

		[SerializeField]
		private UnityEvent controllersChanged;

		[SerializeField]
		private ControllerId[] controllerIds = new ControllerId[2] {ControllerId.Handheld, ControllerId.No1};

		public Sprite joyConIdButtonL;
		public Sprite joyConIdButtonR;

		[SerializeField]
		private GyroDriftMode driftMode = GyroDriftMode.Standard;

		[FlagField]
		[SerializeField]
		private ControllerType controllerTypes;
		[SerializeField]
		private HandheldMode handheldActivationMode;
		[SerializeField]
		private JoyHoldType joyHoldType;
		[SerializeField]
		private bool allowDualToFullKeyFallback;

		/// <summary>
		/// The inspector range caps the filter size at the 16 sensor states allowed.
		/// </summary>
		[Range(1, MAX_SIXAXISSENSOR_STATES)]
		public int orientationFilterSize = 5;
		public float calibrationRestTime = 1;

		public ControllerId[] ControllerIds => controllerIds;


	}
}
