/*
 * Tutorial coroutine that, after listening and a first tap anywhere, runs three tap steps in a
 * fixed order: higher (tap right), same (tap the same place), then lower (tap left). Each step
 * shows tap panels for its tone and loops until CorrectTap. Every retry re-enables taps and hints
 * about the two wrong kinds of tap for that step. The next step starts only after the current one
 * succeeds, and FinishTutorial runs after the lower step.
 */
using UnityEngine;
using System.Collections;

public class TutorialFlowHnL4 : TutorialFlowManagerBase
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
        ShowHintText("TutorialInfoNextHigher".Translate());
        ShowTapPanels(ToneType.Higher);

        yield return WaitForUserTap();

        // Higher step: a same-place or too-low tap replaces the generic hint with a specific one.
        while (!CorrectTap)
        {
            ShowHintText("Tap to the RIGHT");

            UnlockUserTaps();

            if (TapType == TapType.SameWrong)
            {
                ShowHintText("TutorialInfoWrongTooSame".Translate());
            }
            else if (TapType == TapType.LowerWrong)
            {
                ShowHintText("TutorialInfoWrongTooLow".Translate());
            }

            yield return WaitForUserTap();
        }


        ShowHintText("TutorialInfoNextSame".Translate());
        ShowTapPanels(ToneType.Same);

        yield return WaitForUserTap();

        // Same step: the hint names whether the wrong tap went too high or too low.
        while (!CorrectTap)
        {
            ShowHintText("Tap exactly in the SAME place as before");

            UnlockUserTaps();

            if (TapType == TapType.HigherWrong)
            {
                ShowHintText("TutorialInfoWrongTooHigh".Translate());
            }
            else if (TapType == TapType.LowerWrong)
            {
                ShowHintText("TutorialInfoWrongTooLow".Translate());
            }

            yield return WaitForUserTap();
        }

        ShowHintText("TutorialInfoNextLower".Translate());
        ShowTapPanels(ToneType.Lower);

        yield return WaitForUserTap();

        // Lower step: a too-high or same-place tap gets its own hint.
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
