namespace Platform
{
	[System.Flags]
	public enum LanguageGroup
	{
		Unknown = 0,
		English = 1 << 0,
		French = 1 << 1,
		Spanish = 1 << 2,
		German = 1 << 3,
		Italian = 1 << 4,
		Dutch = 1 << 5,
		Portuguese = 1 << 6,
		Russian = 1 << 7,
		Japanese = 1 << 8,
		Chinese_S = 1 << 9,
		Chinese_T = 1 << 10
	}
}
