using System.Collections.Generic;
using Assets.Scripts.Settings;
using UnityEngine;

/// <summary>
/// Manages localizations of Songs and Authors.
/// </summary>
public static class SongsLocalizationManager
{
    /// <summary>
    /// Dictionnary of all localizations. Contains one translation for each language.
    /// </summary>
    public static Dictionary<string, Dictionary<string, string>> Localizations;
    
    /// <summary>
    /// Currently used localization.
    /// </summary>
    private static Dictionary<string, string> _currentLocalization;

    /// <summary>
    /// Gets translation for given song translation key.
    /// </summary>
    /// <param name="songTranslationKey"></param>
    /// <returns></returns>
    public static string GetSongTranslation(string songTranslationKey)
    {
        // Every getter here currently returns an empty string regardless of the key.
        return string.Empty;
    }

    /// <summary>
    /// Gets translation for given author translation key.
    /// </summary>
    /// <param name="authorTranslationKey"></param>
    /// <returns></returns>
    public static string GetAuthorTranslation(string authorTranslationKey)
    {
        return string.Empty;
    }

    /// <summary>
    /// Gets translation for given songsPack translation key.
    /// </summary>
    /// <param name="songsFragmentTranslationKey"></param>
    /// <returns></returns>
    public static string GetSongsFragmentTranslation(string songsFragmentTranslationKey)
    {
        return string.Empty;
    }
}
