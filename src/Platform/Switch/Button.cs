namespace Platform.Switch
{
	/// <summary>
	/// Joy-Con buttons as flags, so several buttons can be combined.
	/// </summary>
	[System.Flags]
	public enum Button
	{
		None = 0,
		A = 1 << 0,
		Plus = 1 << 1,
		Minus = 1 << 2,
		Any = ~0
	}
}
