using UnityEngine;
using System.Collections;

public class TutorialFlowHnL5 : TutorialFlowManagerBase
{
    /// <summary>
    /// Tutorial without tap guides: only text prompts for higher, higher, then lower.
    /// </summary>
    protected override IEnumerator TutorialFlowCoroutine()
    {
        // Clamps touch positions, the only tutorial shown here that does this.
        ActivateTouchPositionClamp();
        DisableNowYouHint();

        ShowHintText(StringExtensionMethods.Translate("TutorialInfoListen", true));
        yield return WaitForGameMode(GameModeType.WaitingForUser);


        ClearDescriptions();
        ShowHintText(StringExtensionMethods.Translate("TutorialInfoTapAnywhere", true));
        ShowFirstTapPanel();
        yield return WaitForUserTap();

        HideFirstTapPanel();
        ShowHintText(StringExtensionMethods.Translate("TutorialInfoHigher", true));

        yield return WaitForUserTap();

        // Here the retry hint is set before taps are unlocked; the other tutorials unlock first.
        while (!CorrectTap)
        {
            if (TapType == TapType.LowerWrong)
            {
                ShowHintText(StringExtensionMethods.Translate("TutorialInfoWrongTooLow", true));
            }
            else if (TapType == TapType.SameWrong)
            {
                ShowHintText(StringExtensionMethods.Translate("TutorialInfoWrongTooSame", true));
            }

            UnlockUserTaps();

            yield return WaitForUserTap();
        }


        // Clears earlier descriptions before each new prompt.
        ClearDescriptions();
        ShowHintText(StringExtensionMethods.Translate("TutorialInfoHigher", true));

        yield return WaitForUserTap();

        while (!CorrectTap)
        {
            if (TapType == TapType.LowerWrong)
            {
                ShowHintText(StringExtensionMethods.Translate("TutorialInfoWrongTooLow", true));
            }
            else if (TapType == TapType.SameWrong)
            {
                ShowHintText(StringExtensionMethods.Translate("TutorialInfoWrongTooSame", true));
            }

            UnlockUserTaps();

            yield return WaitForUserTap();
        }


        ClearDescriptions();
        ShowHintText(StringExtensionMethods.Translate("TutorialInfoLower", true));


        yield return WaitForUserTap();

        while (!CorrectTap)
        {
            if (TapType == TapType.HigherWrong)
            {
                ShowHintText(StringExtensionMethods.Translate("TutorialInfoWrongTooHigh", true));
            }
            else if (TapType == TapType.SameWrong)
            {
                ShowHintText(StringExtensionMethods.Translate("TutorialInfoWrongTooSame", true));
            }

            UnlockUserTaps();

            yield return WaitForUserTap();
        }


        FinishTutorial();
    }
}
