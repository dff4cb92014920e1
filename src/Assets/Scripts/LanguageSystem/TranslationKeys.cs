/*
 * Holds the string keys used to look up translated UI text: fixed entries as compile-time
 * constants, plus three builders for keys that depend on a galaxy, mode or tutorial step. Each
 * constant's value equals its own name, so a key with no entry in the current table still reads as
 * recognisable text when lookup falls back to the key. Callers pass these strings to Translate, as
 * GalaxyPopupScreen does with the galaxy name and description builders.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.LanguageSystem
{
    public static class TranslationKeys
    {
        public const string GalaxyOneDescription = "GalaxyOneDescription";

        public const string MenuCharacters = "MenuCharacters";

        public const string MenuOptions = "MenuOptions";

        public const string MenuCredits = "MenuCredits";

        /// <summary>
        /// GameplayMode1 to GameplayMode4 hold the same text that GetGalaxyName builds for indices
        /// 1 to 4, so both routes reach one table entry.
        /// </summary>
        public const string GameplayMode1 = "GameplayMode1";

        public const string GameplayMode2 = "GameplayMode2";

        public const string GameplayMode3 = "GameplayMode3";

        public const string GameplayMode4 = "GameplayMode4";

        public const string GameplayNowYou = "GameplayNowYou";

        public const string GameplayPause = "GameplayPause";

        public const string TutorialInfoListen = "TutorialInfoListen";

        public const string TutorialInfoTapAnywhere = "TutorialInfoTapAnywhere";

        public const string TutorialInfoTapRight = "TutorialInfoTapRight";

        public const string TutorialInfoTapLeft = "TutorialInfoTapLeft";

        public const string TutorialInfoTapSame = "TutorialInfoTapSame";

        public const string TutorialInfoNextHigher = "TutorialInfoNextHigher";

        public const string TutorialInfoNextHigher2 = "TutorialInfoNextHigher2";

        public const string TutorialInfoNextLower = "TutorialInfoNextLower";

        public const string TutorialInfoNextLower2 = "TutorialInfoNextLower2";

        public const string TutorialInfoNextSame = "TutorialInfoNextSame";

        public const string TutorialInfoNextSame2 = "TutorialInfoNextSame2";

        public const string TutorialInfoWrongTooLow = "TutorialInfoWrongTooLow";

        public const string TutorialInfoWrongTooHigh = "TutorialInfoWrongTooHigh";

        public const string TutorialInfoWrongTooSame = "TutorialInfoWrongTooSame";

        public const string TutorialInfoWrongTryAgain = "TutorialInfoWrongTryAgain";

        public const string TutorialInfoHigher = "TutorialInfoHigher";

        public const string TutorialInfoLower = "TutorialInfoLower";

        public const string TutorialInfoSame = "TutorialInfoSame";

        public const string TutorialInfoRhythm = "TutorialInfoRhythm";

        public const string TutorialInfoIntervals1 = "TutorialInfoIntervals1";

        public const string TutorialInfoIntervals2 = "TutorialInfoIntervals2";

        public const string TutorialInfoIntervals3 = "TutorialInfoIntervals3";

        public const string TutorialInfoIntervals4 = "TutorialInfoIntervals4";

        public const string TutorialInfoIntervals5 = "TutorialInfoIntervals5";

        public const string TutorialInfoIntervals6 = "TutorialInfoIntervals6";

        public const string MenuScore = "MenuScore";

        public const string MenuCharacterUnlocked = "MenuCharacterUnlocked"; 

        public const string LoadingScreenLoading = "LoadingScreenLoading";

        /// <summary>
        /// Appends the index to "GameplayMode"; for example 2 gives "GameplayMode2", equal to the
        /// GameplayMode2 constant. The index is not range-checked, so 0 or 5 builds a key that may
        /// have no entry.
        /// </summary>
        public static string GetGalaxyName(int galaxyIndex)
        {
            return String.Format("GameplayMode{0}", galaxyIndex);
        }

        /// <summary>
        /// Builds "GalaxyDescription" plus the index, e.g. 1 gives "GalaxyDescription1", which is a
        /// different key from the GalaxyOneDescription constant.
        /// </summary>
        public static string GetGalaxyDescription(int galaxyIndex)
        {
            return String.Format("GalaxyDescription{0}", galaxyIndex);
        }

        /// <summary>
        /// Writes the three indices as given, e.g. (2, 1, 3) gives "Mode2Tutorial1Info3", so the
        /// caller decides whether each index starts at zero or one.
        /// </summary>
        public static string GetTutorialInfoTranslationKey(int galaxyMode, int tutorialIndex, int infoIndex)
        {
            return String.Format("Mode{0}Tutorial{1}Info{2}", galaxyMode, tutorialIndex, infoIndex);
        }
    }
}
