namespace Platform
{
	[System.Flags]
	public enum PlatformType
	{
		iOS = 1 << 0,
		Android = 1 << 1,
		Mac = 1 << 2
	}
}
