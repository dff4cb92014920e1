using UnityEngine;
using System.Collections;

public class TutorialFlowInterval1 : TutorialFlowManagerBase
{
    /// <summary>
    /// Interval tutorial: each popup must be confirmed before the next particle demo is shown.
    /// </summary>
    protected override IEnumerator TutorialFlowCoroutine()
    {
        yield return WaitForTutorialPopupConfirmation(StringExtensionMethods.Translate("TutorialInfoIntervals1", true));

        ShowRegularParticle(1, true, false);

        yield return WaitForTutorialPopupConfirmation(StringExtensionMethods.Translate("TutorialInfoIntervals2", true));
            
        HideParticles();
        // NaN is passed as the interval for this demo step.
        ShowIntervalParticle(float.NaN, true, false);

        yield return WaitForTutorialPopupConfirmation(StringExtensionMethods.Translate("TutorialInfoIntervals3", true));
            
        HideParticles();
        ShowIntervalParticle(0.5f, true, false); 

        yield return WaitForTutorialPopupConfirmation(StringExtensionMethods.Translate("TutorialInfoIntervals4", true));

        HideParticles();
        ShowIntervalParticle(2, true, false);

        yield return WaitForTutorialPopupConfirmation(StringExtensionMethods.Translate("TutorialInfoIntervals5", true));

        // The final popup is shown with no particles on screen.
        HideParticles();

        yield return WaitForTutorialPopupConfirmation(StringExtensionMethods.Translate("TutorialInfoIntervals6", true));

        FinishTutorial();
    }

}
