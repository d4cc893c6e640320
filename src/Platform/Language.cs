namespace Platform
{
	public enum Language
	{
		en_US, en_GB, fr_CA, fr_FR, es_LA, es_ES, de_DE, it_IT, nl_NL, pt_PT, ru_RU, ja_JA, zh_HS, zh_HT
	}
}
