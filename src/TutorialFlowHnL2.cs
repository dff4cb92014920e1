/*
 * Tutorial coroutine in which, after listening and a first tap anywhere, the player twice has to
 * tap to the left for a lower tone. Each step loops until CorrectTap, re-enabling taps and hinting
 * when the tap was too high or on the same spot. Only after both steps succeed does FinishTutorial
 * run.
 */
using UnityEngine;
using System.Collections;

public class TutorialFlowHnL2 : TutorialFlowManagerBase
{
    protected override IEnumerator TutorialFlowCoroutine()
    {
        DisableNowYouHint();

        ShowHintText("TutorialInfoListen".Translate());
        // The first tap is requested only once the game mode becomes WaitingForUser.
        yield return WaitForGameMode(GameModeType.WaitingForUser);


        ClearDescriptions();
        ShowHintText("TutorialInfoTapAnywhere".Translate());
        ShowFirstTapPanel();
        yield return WaitForUserTap();

        HideFirstTapPanel();
        ShowHintText("TutorialInfoNextLower".Translate());
        ShowTapPanels(ToneType.Lower);

        yield return WaitForUserTap();

        // Repeats until a correct tap; a too-high or same-place tap swaps the generic hint for a
        // specific one.
        while (!CorrectTap)
        {
            ShowHintText("Tap to the LEFT");

            UnlockUserTaps();

            if (TapType == TapType.HigherWrong)
            {
                ShowHintText("TutorialInfoWrongTooHigh".Translate());
            }
            else if (TapType == TapType.SameWrong)
            {
                ShowHintText("TutorialInfoWrongTooSame".Translate());
            }

            yield return WaitForUserTap();
        }


        // Second lower-tone step, checked the same way as the first.
        ShowHintText("TutorialInfoNextLower2".Translate());
        ShowTapPanels(ToneType.Lower);

        yield return WaitForUserTap();

        while (!CorrectTap)
        {
            ShowHintText("Tap to the LEFT");

            UnlockUserTaps();

            if (TapType == TapType.HigherWrong)
            {
                ShowHintText("TutorialInfoWrongTooHigh".Translate());
            }
            else if (TapType == TapType.SameWrong)
            {
                ShowHintText("TutorialInfoWrongTooSame".Translate());
            }

            yield return WaitForUserTap();
        }

        FinishTutorial();
    }

}
