namespace Platform
{
	[System.Flags]
	public enum Feature
	{
		Rumble = 1 << 0,
		WideSreen = 1 << 1,
		Resolution4K = 1 << 2,
		Touch = 1 << 3,
		Haptic = 1 << 4,
		SuperWide = 1 << 5
	}
}
