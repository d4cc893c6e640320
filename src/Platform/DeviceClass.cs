namespace Platform
{
	[System.Flags]
	public enum DeviceClass
	{
		Unknown = 0,
		Desktop = 1 << 0,
		Console = 1 << 1,
		Mobile = 1 << 2
	}
}
