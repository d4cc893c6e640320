namespace Platform
{
	public interface ILocale
	{
		Language GetLanguage();
	}
}
