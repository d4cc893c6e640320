namespace Platform
{
	[System.Serializable]
	public class ControllerConfig
	{
	}
}
