/*
 * Returns a fixed language: en_US by default, or the one passed to the constructor.
 */
namespace Platform
{
	public class LocaleNull : ILocale
	{
		Language language;

		public LocaleNull()
		{
			language = Language.en_US;
		}

		public LocaleNull(Language useLanguage)
		{
			language = useLanguage;
		}

		public Language GetLanguage()
		{
			return language;
		}
	}
}
