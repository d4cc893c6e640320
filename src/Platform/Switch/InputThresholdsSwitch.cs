/*
 * Switch input thresholds with separate configs for touch, gyro and stick pointers. Initialize
 * fills a table that maps pointer IDs to one of three device slots. Apply fills the slot-to-config
 * table and precomputes each slot's squared drag threshold. The indexer and GetDragThresholdSqr
 * then look up a pointer ID through both tables. All three tables are static, so every instance
 * shares them.
 */
using UnityEngine;

namespace Platform.Switch
{
	[System.Serializable]
	public class InputThresholdsSwitch : InputThresholds
	{
		[SerializeField]
		private InputConfig gyro;

		[SerializeField]
		private InputConfig stick;

		[System.Serializable]
		public struct GyroToScreenAngles
		{
			[SerializeField]
			private float tv;
			[SerializeField]
			private float tabletop;
			[SerializeField]
			private float sensitivityFactor;

			public GyroToScreenAngles(float tv, float tabletop, float sensitivity)
			{
				this.tv = tv;
				this.tabletop = tabletop;
				sensitivityFactor = sensitivity;
			}

			public float GetForWidth(int width)
			{
				// Widths under 1500 use the tabletop angle and wider screens use the TV angle;
				// with the defaults, width 1280 gives 25 * 1 = 25.
				return (width < 1500 ? tabletop : tv) * sensitivityFactor;
			}
		}
		public GyroToScreenAngles gyroToScreenAngles = new GyroToScreenAngles(30, 25, 1);

		private static int[] pointerDeviceMap = new int[40];
		private static InputConfig[] deviceValueMap = new InputConfig[3];
		private static float[] dragThresholdSqr = new float[3];


		internal override void Initialize()
		{
			base.Initialize();
			for (int i = 0; i < pointerDeviceMap.Length; ++i)
			{
				// IDs 0-19 go to slot 0 (main), 20-29 to slot 1 (gyro) and 30-39 to slot 2
				// (stick); an ID outside 0-39 throws when it is looked up.
				pointerDeviceMap[i] = i >= 30 ? 2 : (i >= GyroPointerModule.POINTER_ID_OFFSET ? 1 : 0);
			}
		}

		public override void Apply()
		{
			base.Apply();

			deviceValueMap[0] = main;
			deviceValueMap[1] = gyro;
			deviceValueMap[2] = stick;

			for (int i = 0; i < deviceValueMap.Length; ++i)
			{
				// Same formula as the base Apply, repeated per slot; e.g. 25 with gyro dragFactor
				// 2 gives 100.
				dragThresholdSqr[i] = pixelDragThresholdSqr * deviceValueMap[i].dragFactor * deviceValueMap[i].dragFactor;
			}
		}

		public override float GetDragThresholdSqr(int pointerId)
		{
			return dragThresholdSqr[pointerDeviceMap[pointerId]];
		}

		public override InputConfig this[int pointerId] => deviceValueMap[pointerDeviceMap[pointerId]];
	}
}
