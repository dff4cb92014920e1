/*
 * Tutorial coroutine in which the player first listens, then taps anywhere to place the first
 * note, then twice has to tap the same place for a repeated tone. Each step waits for a tap and
 * repeats until CorrectTap. Each retry re-enables taps and shows a hint about which way the wrong
 * tap went. The tutorial finishes only after both steps succeed.
 */
using UnityEngine;
using System.Collections;

public class TutorialFlowHnL1 : TutorialFlowManagerBase
{
    protected override IEnumerator TutorialFlowCoroutine()
    {
        DisableNowYouHint();

        ShowHintText("TutorialInfoListen".Translate());
        // Tap instructions start only after the game mode reaches WaitingForUser, when listening
        // is over.
        yield return WaitForGameMode(GameModeType.WaitingForUser);


        ClearDescriptions();
        ShowHintText("TutorialInfoTapAnywhere".Translate());
        ShowFirstTapPanel();
        yield return WaitForUserTap();

        HideFirstTapPanel();
        ShowHintText("TutorialInfoNextSame".Translate());
        ShowTapPanels(ToneType.Same);

        yield return WaitForUserTap();

        // Each retry unlocks taps before waiting again; a too-high or too-low tap replaces the
        // generic hint with a specific one.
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


        // Second same-tone step, checked the same way as the first.
        ShowHintText("TutorialInfoNextSame2".Translate());
        ShowTapPanels(ToneType.Same);

        yield return WaitForUserTap();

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

        FinishTutorial();
    }

}
