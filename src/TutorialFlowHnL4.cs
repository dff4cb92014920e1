using UnityEngine;
using System.Collections;

public class TutorialFlowHnL4 : TutorialFlowManagerBase
{
    /// <summary>
    /// Mixed tutorial covering higher, then same, then lower; each step repeats until its tap is
    /// correct.
    /// </summary>
    protected override IEnumerator TutorialFlowCoroutine()
    {
        DisableNowYouHint();
        
        ShowHintText(StringExtensionMethods.Translate("TutorialInfoListen", true));
        yield return WaitForGameMode(GameModeType.WaitingForUser);


        ClearDescriptions();
        ShowHintText(StringExtensionMethods.Translate("TutorialInfoTapAnywhere", true));
        ShowFirstTapPanel();
        yield return WaitForUserTap();

        HideFirstTapPanel();
        ShowHintText(StringExtensionMethods.Translate("TutorialInfoNextHigher", true));
        ShowTapPanels(ToneType.Higher);

        yield return WaitForUserTap();

        while (!CorrectTap)
        {
            ShowHintText("Tap to the RIGHT");

            UnlockUserTaps();

            if (TapType == TapType.SameWrong)
            {
                ShowHintText(StringExtensionMethods.Translate("TutorialInfoWrongTooSame", true));
            }
            else if (TapType == TapType.LowerWrong)
            {
                ShowHintText(StringExtensionMethods.Translate("TutorialInfoWrongTooLow", true));
            }

            yield return WaitForUserTap();
        }


        // No intermediate ClearDescriptions is called here, unlike HnL5.
        ShowHintText(StringExtensionMethods.Translate("TutorialInfoNextSame", true));
        ShowTapPanels(ToneType.Same);

        yield return WaitForUserTap();

        // Retries unlock taps before waiting again, otherwise the next tap would never register.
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

        ShowHintText(StringExtensionMethods.Translate("TutorialInfoNextLower", true));
        ShowTapPanels(ToneType.Lower);

        yield return WaitForUserTap();

        while (!CorrectTap)
        {
            ShowHintText("Tap to the LEFT");

            UnlockUserTaps();

            if (TapType == TapType.HigherWrong)
            {
                ShowHintText(StringExtensionMethods.Translate("TutorialInfoWrongTooHigh", true));
            }
            else if (TapType == TapType.SameWrong)
            {
                ShowHintText(StringExtensionMethods.Translate("TutorialInfoWrongTooSame", true));
            }

            yield return WaitForUserTap();
        }

        FinishTutorial();
    }

}
