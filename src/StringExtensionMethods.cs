/*
 * Treats the string as a localization key and returns LocalizationManager's translation.
 */
using Assets.Scripts.LocalizationSystem;

public static class StringExtensionMethods
{
	public static string Translate(this string thisString, bool reportMissing = true)
	{
		return LocalizationManager.GetTranslation(thisString, reportMissing);
	}
}
