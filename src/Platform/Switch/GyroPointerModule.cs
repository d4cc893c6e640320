/*
 * Gyro cursor module that supplies no cursor inputs and reports itself unsupported; its offset
 * marks where gyro pointer IDs begin.
 */
using UnityEngine;

namespace Platform.Switch
{
	public class GyroPointerModule : CursorInputModule
	{
		public const int POINTER_ID_OFFSET = 20; 

		protected override CursorInput[] GetInputModules()
		{
			return new CursorInput[0];
		}

		public override bool IsModuleSupported()
		{
			return false;
		}
	}
}
