using UnityEngine;

namespace Platform.Switch
{
	public class GyroCalibrationUI : MonoBehaviour
	{
	}
}
