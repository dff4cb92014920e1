using UnityEngine;
using System.Collections;

public class TutorialFlowHnL1 : TutorialFlowManagerBase
{
    /// <summary>
    /// Same-tone tutorial: the player is asked twice to tap the same spot as the first tap.
    /// </summary>
    protected override IEnumerator TutorialFlowCoroutine()
    {
        DisableNowYouHint();

        ShowHintText(StringExtensionMethods.Translate("TutorialInfoListen", true));
        // Waits until the game is ready for user input before asking for the first tap.
        yield return WaitForGameMode(GameModeType.WaitingForUser);


        ClearDescriptions();
        ShowHintText(StringExtensionMethods.Translate("TutorialInfoTapAnywhere", true));
        ShowFirstTapPanel();
        yield return WaitForUserTap();

        HideFirstTapPanel();
        ShowHintText(StringExtensionMethods.Translate("TutorialInfoNextSame", true));
        ShowTapPanels(ToneType.Same);

        yield return WaitForUserTap();

        // Repeats until the tap is correct; taps are unlocked again before each retry.
        while (!CorrectTap)
        {
            // Overwritten straight away by the translated hint when the tap was too high or too
            // low.
            ShowHintText("Tap exactly in the SAME place as before");

            UnlockUserTaps();

            if (TapType == TapType.HigherWrong)
            {
                ShowHintText(StringExtensionMethods.Translate("TutorialInfoWrongTooHigh", true));
            }
            else if (TapType == TapType.LowerWrong)
            {
                ShowHintText(StringExtensionMethods.Translate("TutorialInfoWrongTooLow", true));
            }

            yield return WaitForUserTap();
        }


        ShowHintText(StringExtensionMethods.Translate("TutorialInfoNextSame2", true));
        ShowTapPanels(ToneType.Same);

        yield return WaitForUserTap();

        while (!CorrectTap)
        {
            ShowHintText("Tap exactly in the SAME place as before");

            UnlockUserTaps();

            if (TapType == TapType.HigherWrong)
            {
                ShowHintText(StringExtensionMethods.Translate("TutorialInfoWrongTooHigh", true));
            }
            else if (TapType == TapType.LowerWrong)
            {
                ShowHintText(StringExtensionMethods.Translate("TutorialInfoWrongTooLow", true));
            }

            yield return WaitForUserTap();
        }

        FinishTutorial();
    }

}
