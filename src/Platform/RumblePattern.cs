namespace Platform
{
	public enum RumblePattern
	{
		None
	}
}
