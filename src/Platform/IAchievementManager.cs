namespace Platform
{
	public interface IAchievementManager
	{
		void SetAchieved(IAchievement achievement);
		void Submit(FloatStat stat);
	}
}
