/*
 * Tutorial coroutine that walks through six translated popups, each waiting for confirmation
 * before the flow continues. Between popups it shows one particle example at a time: first a
 * regular particle, then interval particles with float.NaN, 0.5 and 2 as the first argument.
 * HideParticles runs before each new one, so examples never stack. FinishTutorial runs after the
 * sixth popup is confirmed.
 */
using UnityEngine;
using System.Collections;

public class TutorialFlowInterval1 : TutorialFlowManagerBase
{
    protected override IEnumerator TutorialFlowCoroutine()
    {
        yield return WaitForTutorialPopupConfirmation("TutorialInfoIntervals1".Translate());

        ShowRegularParticle(1, true, false);

        yield return WaitForTutorialPopupConfirmation("TutorialInfoIntervals2".Translate());
            
        HideParticles();
        ShowIntervalParticle(float.NaN, true, false);

        yield return WaitForTutorialPopupConfirmation("TutorialInfoIntervals3".Translate());
            
        HideParticles();
        ShowIntervalParticle(0.5f, true, false); 

        yield return WaitForTutorialPopupConfirmation("TutorialInfoIntervals4".Translate());

        HideParticles();
        ShowIntervalParticle(2, true, false);

        yield return WaitForTutorialPopupConfirmation("TutorialInfoIntervals5".Translate());

        // Clears the last example so the final popup shows no particle.
        HideParticles();

        yield return WaitForTutorialPopupConfirmation("TutorialInfoIntervals6".Translate());

        FinishTutorial();
    }

}
