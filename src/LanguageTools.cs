using I2.Loc;

/// <summary>
/// Translations of the localization terms.
/// </summary>
public static class LanguageTools
{
	public static string Translate(string term)
	{
		return ScriptLocalization.Get(term);
	}
}
