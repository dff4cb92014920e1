/*
 * Tutorial coroutine in which, after listening and a first tap anywhere, the player twice has to
 * tap to the right for a higher tone. Each step loops until CorrectTap, re-enabling taps and
 * hinting when the tap was too low or on the same spot. FinishTutorial runs only after both steps
 * succeed.
 */
using UnityEngine;
using System.Collections;

public class TutorialFlowHnL3 : TutorialFlowManagerBase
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

        // Repeats until a correct tap; a too-low or same-place tap swaps the generic hint for a
        // specific one.
        while (!CorrectTap)
        {
            ShowHintText("Tap to the RIGHT");

            UnlockUserTaps();

            if (TapType == TapType.LowerWrong)
            {
                ShowHintText("TutorialInfoWrongTooLow".Translate());
            }
            else if (TapType == TapType.SameWrong)
            {
                ShowHintText("TutorialInfoWrongTooSame".Translate());
            }

            yield return WaitForUserTap();
        }


        // Second higher-tone step, checked the same way as the first.
        ShowHintText("TutorialInfoNextHigher2".Translate());
        ShowTapPanels(ToneType.Higher);

        yield return WaitForUserTap();

        while (!CorrectTap)
        {
            ShowHintText("Tap to the RIGHT");

            UnlockUserTaps();

            if (TapType == TapType.LowerWrong)
            {
                ShowHintText("TutorialInfoWrongTooLow".Translate());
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
