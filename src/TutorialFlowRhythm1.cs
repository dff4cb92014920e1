/*
 * Shows one translated rhythm info popup, waits for its confirmation, then ends the tutorial.
 */
using System.Collections;

public class TutorialFlowRhythm1 : TutorialFlowManagerBase
{
    protected override IEnumerator TutorialFlowCoroutine()
    {
        yield return WaitForTutorialPopupConfirmation("TutorialInfoRhythm".Translate(true));

        FinishTutorial();
    }
}
