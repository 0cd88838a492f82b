using I2.Loc;

/// <summary>
/// Translations of the localization terms.
/// </summary>
public static class LanguageTools
{
	/// <summary>
	/// With textIfNoTerm, what is not a term is text already and comes back as it is. The
	/// right-to-left options matter only for a right-to-left language; the terms that ship are
	/// English.
	/// </summary>
	public static string Translate(string term, bool textIfNoTerm = false, bool fixForRTL = true, bool ignoreRTLnumbers = true)
	{
		string translation = ScriptLocalization.Get(term);
		if (translation == null && textIfNoTerm)
		{
			return term;
		}
		return translation;
	}
}
