/*
 * Logs each achievement and stat call, then forwards it to the wrapped achievement manager, or to
 * AchievementManagerNull when none is given.
 */
namespace Platform
{
	public class AchievementManagerDecorator : ServiceDecorator<IAchievementManager>, IAchievementManager
	{
		public AchievementManagerDecorator()
		{
		}
		public AchievementManagerDecorator(IAchievementManager wrapped)
			: base(wrapped)
		{
		}

		protected override IAchievementManager GetNullService ()
		{
			return new AchievementManagerNull ();
		}

		public void SetAchieved(IAchievement achievement)
		{
			LogFormat("SetAchieved '{0}'", achievement.Id);
			wrapped.SetAchieved(achievement);
		}

		public void Submit(FloatStat stat)
		{
			LogFormat("Submit FloatStat '{0}': {1}", stat.Id, stat.Value);
			wrapped.Submit(stat);
		}
	}
}

/// <summary>
/// Takes all its behaviour from AnalyticsManagerDummy unchanged.
/// </summary>
public class AnalyticsManagerPlatform : AnalyticsManagerDummy
{}
