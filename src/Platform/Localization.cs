/*
 * Holds a Unity asset of translated strings and per-language font settings, and answers lookups
 * for the language that Locator.Locale reports at the time of each call. Localize scans the
 * entries for a matching id and returns that entry's text for the current language, falling back
 * to the id itself. GetFontOverride picks the font and scale for the same language. Because the
 * language is read on every call, a locale change takes effect on the next lookup without
 * reloading the asset.
 */
using UnityEngine;

namespace Platform
{
	[CreateAssetMenu]
	public class Localization : ScriptableObject {
        /// <summary>
        /// Entries are searched in array order, and the first entry with a matching id wins, so a
        /// repeated id after it is never reached.
        /// </summary>
        [SerializeField]
		Entry[] database = new Entry[0];

		/// <summary>
		/// Starts as FontMapping.def, where every language has no font and a scale factor of 1.0.
		/// </summary>
		public FontMapping fontMapping = FontMapping.def;

        [System.Serializable]
        public struct Entry
        {
			[Multiline]
            public string id;

			[Multiline]
			public string en_US;

            [Multiline]
            public string en_GB;

			[Multiline]
			public string fr_CA;

			[Multiline]
			public string fr_FR;

			[Multiline]
			public string es_LA;

			[Multiline]
			public string es_ES;

			[Multiline]
			public string de_DE;

			[Multiline]
			public string it_IT;

			[Multiline]
			public string nl_NL;

			[Multiline]
			public string pt_PT;

			[Multiline]
			public string ru_RU;

			[Multiline]
			public string ja_JA;

            /// <summary>
            /// Every translation starts as empty rather than null. A new entry therefore localizes
            /// to its id until its text is filled in.
            /// </summary>
            public Entry(string id)
            {
                this.id = id;
				en_US = string.Empty;
                en_GB = string.Empty;
				fr_CA = string.Empty;
				fr_FR = string.Empty;
				es_LA = string.Empty;
				es_ES = string.Empty;
				de_DE = string.Empty;
				it_IT = string.Empty;
				nl_NL = string.Empty;
				pt_PT = string.Empty;
				ru_RU = string.Empty;
				ja_JA = string.Empty;
            }

            /// <summary>
            /// Picks the field named after the language. Any language without a case here, such as
            /// zh_HS or zh_HT, gets an empty string, which Localize turns into the id.
            /// </summary>
            public string GetLocalization(string id, Language language)
            {
                switch (language)
                {
                    case Language.en_US: return en_US;
                    case Language.en_GB: return en_GB;
                    case Language.fr_CA: return fr_CA;
                    case Language.fr_FR: return fr_FR;
                    case Language.es_LA: return es_LA;
                    case Language.es_ES: return es_ES;
                    case Language.de_DE: return de_DE;
                    case Language.it_IT: return it_IT;
                    case Language.nl_NL: return nl_NL;
                    case Language.pt_PT: return pt_PT;
                    case Language.ru_RU: return ru_RU;
                    case Language.ja_JA: return ja_JA;

                    default:
                        return string.Empty;
                }
            }
        }
		
		[System.Serializable]
		public struct FontMapping
		{
			/// <summary>
			/// Null font and scale 1.0 for all twelve languages. This is the asset's starting
			/// mapping.
			/// </summary>
			public static readonly FontMapping def = new FontMapping(null, 1.0f);

			public FontOverride en_US;

			public FontOverride en_GB;

			public FontOverride fr_CA;

			public FontOverride fr_FR;

			public FontOverride es_LA;

			public FontOverride es_ES;

			public FontOverride de_DE;

			public FontOverride it_IT;

			public FontOverride nl_NL;

			public FontOverride pt_PT;

			public FontOverride ru_RU;

			public FontOverride ja_JA;

			public FontMapping(Font defaultFont, float defaultScaleFactor)
			{
				en_US = new FontOverride(defaultFont, defaultScaleFactor);
				en_GB = new FontOverride(defaultFont, defaultScaleFactor);
				fr_CA = new FontOverride(defaultFont, defaultScaleFactor);
				fr_FR = new FontOverride(defaultFont, defaultScaleFactor);
				es_LA = new FontOverride(defaultFont, defaultScaleFactor);
				es_ES = new FontOverride(defaultFont, defaultScaleFactor);
				de_DE = new FontOverride(defaultFont, defaultScaleFactor);
				it_IT = new FontOverride(defaultFont, defaultScaleFactor);
				nl_NL = new FontOverride(defaultFont, defaultScaleFactor);
				pt_PT = new FontOverride(defaultFont, defaultScaleFactor);
				ru_RU = new FontOverride(defaultFont, defaultScaleFactor);
				ja_JA = new FontOverride(defaultFont, defaultScaleFactor);
			}
		}

		[System.Serializable]
		public struct FontOverride
		{
			/// <summary>
			/// Returned by GetFontOverride for languages that have no field in FontMapping.
			/// </summary>
			public static readonly FontOverride def = new FontOverride(null, 1.0f);
			public Font font;
			public float scaleFactor;

			public FontOverride(Font font, float scaleFactor)
			{
				this.font = font;
				this.scaleFactor = scaleFactor;
			}
		}

		/// <summary>
		/// The cost is linear in the number of entries, because each call walks the database from
		/// the start.
		/// </summary>
		public string Localize(string id)
        {
            foreach (var e in database)
            {
                // This is an exact, case-sensitive string comparison. "Menu.Start" does not match
                // "menu.start".
                if (e.id == id)
                {
                    // The language is read only once a match is found, so a missing id never
                    // queries the locale.
                    string localized = e.GetLocalization(id, Locator.Locale.GetLanguage());

                    // Null and empty text both fall back to the id. For example, an entry
                    // "menu.start" with an empty fr_FR returns "menu.start" under fr_FR.
                    if(localized == null || localized == string.Empty)
                    {
                        return id;
                    }
                    else
                    {
                        return localized;
                    }
                }
            }
            // When no entry has this id, the raw id is returned, so missing keys show up on screen
            // as their ids.
            return id;
        }

		/// <summary>
		/// Uses the same current-language lookup as Localize. The two can only disagree if the
		/// locale changes between the calls.
		/// </summary>
		public FontOverride GetFontOverride()
        {
			switch (Locator.Locale.GetLanguage())
			{
				case Language.en_US: return fontMapping.en_US;
				case Language.en_GB: return fontMapping.en_GB;
				case Language.fr_CA: return fontMapping.fr_CA;
				case Language.fr_FR: return fontMapping.fr_FR;
				case Language.es_LA: return fontMapping.es_LA;
				case Language.es_ES: return fontMapping.es_ES;
				case Language.de_DE: return fontMapping.de_DE;
				case Language.it_IT: return fontMapping.it_IT;
				case Language.nl_NL: return fontMapping.nl_NL;
				case Language.pt_PT: return fontMapping.pt_PT;
				case Language.ru_RU: return fontMapping.ru_RU;
				case Language.ja_JA: return fontMapping.ja_JA;

				// Unlisted languages get a null font with scale 1.0.
				default:
					return FontOverride.def;
			}
		}
	}

}
