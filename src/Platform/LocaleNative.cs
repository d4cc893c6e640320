/*
 * Reports the game language that matches the device's system language as Unity reports it. It
 * looks the language up in a fixed table and falls back to en_US for any language not listed.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Platform
{
	public class LocaleNative : ILocale
	{
		const Language FALLBACK_LANGUAGE = Language.en_US;

		/// <summary>
		/// Chinese maps to zh_HS and zh_HT. Localization has no text or font fields for those, so
		/// under them it shows ids and the default font override.
		/// </summary>
		static Dictionary<SystemLanguage, Language> languageMap = new Dictionary<SystemLanguage, Language>()
        {
            {SystemLanguage.Dutch, Language.nl_NL},
            {SystemLanguage.English, Language.en_US},
            {SystemLanguage.French, Language.fr_FR},
            {SystemLanguage.German, Language.de_DE},
            {SystemLanguage.Italian, Language.it_IT},
            {SystemLanguage.Japanese, Language.ja_JA},
            {SystemLanguage.Portuguese, Language.pt_PT},
            {SystemLanguage.Russian, Language.ru_RU},
            {SystemLanguage.Spanish, Language.es_ES},
            {SystemLanguage.ChineseSimplified, Language.zh_HS},
            {SystemLanguage.ChineseTraditional, Language.zh_HT}
        };
        

		public Language GetLanguage()
		{
			SystemLanguage systemLang = Application.systemLanguage;
            Language locLang;

            // For example, Korean is not a key, so TryGetValue fails and the result is en_US.
            if(!languageMap.TryGetValue(systemLang,out locLang))
            {
                locLang = FALLBACK_LANGUAGE;
            }
			return locLang;
        }
	}
}
