namespace Platform
{
	[System.Serializable]
	public class InputConfig
	{
		public float dragFactor = 1f;
	}
}
