namespace Platform
{
	public interface IAchievement
	{
		string Id { get; }
	}
}
