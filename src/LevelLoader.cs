/// <summary>
/// The LevelList index of the loaded level, set by LevelList.LoadLevel.
/// </summary>
public static class LevelLoader {

	public static int LevelNumber { get; set; }
}
