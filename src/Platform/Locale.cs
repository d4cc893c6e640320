/*
 * Maps a locale's specific language to its language group, and wraps a locale service so that
 * every language lookup is logged; a missing service is replaced by LocaleNull.
 */
namespace Platform
{
	public static class LocaleExtensions
	{
		/// <summary>
		/// Gets the language group from the locale
		/// </summary>
		/// <returns>The language group.</returns>
		/// <param name="locale">Locale.</param>
		public static LanguageGroup GetLanguageGroup (this ILocale locale)
		{
			// A null locale gives Unknown instead of throwing.
			if (locale == null) {
				return LanguageGroup.Unknown;
			}
			// Regional variants collapse into one group, so en_GB and en_US both give English,
			// while Chinese keeps two groups, Chinese_S and Chinese_T.
			switch (locale.GetLanguage ()) {
			case Language.en_GB:
			case Language.en_US:
				return LanguageGroup.English;
			case Language.fr_CA:
			case Language.fr_FR:
				return LanguageGroup.French;
			case Language.es_LA:
			case Language.es_ES:
				return LanguageGroup.Spanish;
			case Language.de_DE:
				return LanguageGroup.German;
			case Language.it_IT:
				return LanguageGroup.Italian;
			case Language.nl_NL:
				return LanguageGroup.Dutch;
			case Language.pt_PT:
				return LanguageGroup.Portuguese;
			case Language.ru_RU:
				return LanguageGroup.Russian;
			case Language.ja_JA:
				return LanguageGroup.Japanese;
			case Language.zh_HS:
				return LanguageGroup.Chinese_S;
			case Language.zh_HT:
				return LanguageGroup.Chinese_T;
			}
			// Any language not listed above also gives Unknown.
			return LanguageGroup.Unknown;
		}
	}

	public class LocaleDecorator : ServiceDecorator<ILocale>, ILocale
	{
		public LocaleDecorator (ILocale wrapped) : base (wrapped)
		{}

		protected override ILocale GetNullService ()
		{
			return new LocaleNull ();
		}

		public Language GetLanguage ()
		{
			var result = wrapped.GetLanguage ();
			LogFormat ("Got Language '{0}'", result);
			return result;
		}
	}
}
