/*
 * Accepts achievement unlocks and stat submissions and discards both, storing and sending nothing.
 */
namespace Platform
{
	public class AchievementManagerNull : IAchievementManager
    {
        public void SetAchieved(IAchievement achievement)
        {

        }

        public void Submit(FloatStat stat)
        {

        }
    }
}
