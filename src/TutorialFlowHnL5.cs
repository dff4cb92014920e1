/*
 * Tutorial coroutine that clamps touch positions, then after listening and a first tap anywhere
 * asks for a higher tone twice and a lower tone once. Unlike the other tap tutorials, it shows no
 * tap panels after the first tap and no generic retry hint. A wrong tap only shows the specific
 * too-low, too-high or same-place message before taps are unlocked again. Descriptions are cleared
 * between steps, and FinishTutorial runs after the lower step succeeds.
 */
using UnityEngine;
using System.Collections;

public class TutorialFlowHnL5 : TutorialFlowManagerBase
{
    protected override IEnumerator TutorialFlowCoroutine()
    {
        // Called before anything else in the flow, so the clamp applies from the first tap.
        ActivateTouchPositionClamp();
        DisableNowYouHint();

        ShowHintText("TutorialInfoListen".Translate());
        yield return WaitForGameMode(GameModeType.WaitingForUser);


        ClearDescriptions();
        ShowHintText("TutorialInfoTapAnywhere".Translate());
        ShowFirstTapPanel();
        yield return WaitForUserTap();

        HideFirstTapPanel();
        ShowHintText("TutorialInfoHigher".Translate());

        yield return WaitForUserTap();

        // The hint is set before UnlockUserTaps here, so the message is already shown when taps
        // become possible.
        while (!CorrectTap)
        {
            if (TapType == TapType.LowerWrong)
            {
                ShowHintText("TutorialInfoWrongTooLow".Translate());
            }
            else if (TapType == TapType.SameWrong)
            {
                ShowHintText("TutorialInfoWrongTooSame".Translate());
            }

            UnlockUserTaps();

            yield return WaitForUserTap();
        }


        ClearDescriptions();
        ShowHintText("TutorialInfoHigher".Translate());

        yield return WaitForUserTap();

        while (!CorrectTap)
        {
            if (TapType == TapType.LowerWrong)
            {
                ShowHintText("TutorialInfoWrongTooLow".Translate());
            }
            else if (TapType == TapType.SameWrong)
            {
                ShowHintText("TutorialInfoWrongTooSame".Translate());
            }

            UnlockUserTaps();

            yield return WaitForUserTap();
        }


        // The last step switches to a lower tone, so the wrong kinds it reports become too high or
        // the same place.
        ClearDescriptions();
        ShowHintText("TutorialInfoLower".Translate());


        yield return WaitForUserTap();

        while (!CorrectTap)
        {
            if (TapType == TapType.HigherWrong)
            {
                ShowHintText("TutorialInfoWrongTooHigh".Translate());
            }
            else if (TapType == TapType.SameWrong)
            {
                ShowHintText("TutorialInfoWrongTooSame".Translate());
            }

            UnlockUserTaps();

            yield return WaitForUserTap();
        }


        FinishTutorial();
    }
}
