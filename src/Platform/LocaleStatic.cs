/*
 * Reads another locale's language once, at construction, and keeps returning it. Later changes in
 * the wrapped locale are not seen.
 */
using UnityEngine;

namespace Platform
{
    public class LocaleStatic : ILocale
	{
        private readonly Language language;

		public LocaleStatic(ILocale wrapped)
		{
            language = wrapped.GetLanguage();
		}

        public Language GetLanguage()
        {
            return language;
        }
    }
}
