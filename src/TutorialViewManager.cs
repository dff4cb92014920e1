/*
 * Hosts the tutorial on its canvas. On Awake it picks a flow class from the selected galaxy and
 * level, deactivates itself when that galaxy has no tutorial for the level, and hands the flow its
 * serialized views. The flow then runs its coroutines on this component and reads TutorialCanvas
 * through it. GetTranslatedTutorialInfo returns a tutorial text, or an empty string when no
 * translation is found.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TutorialViewManager : MonoBehaviour
{
    [SerializeField]
    private TutorialInfoPopupBehaviour _tutorialInfoPopup;
    [SerializeField]
    private TutorialHintBehaviour _tutorialHint;
    [SerializeField]
    private TutorialPanelsManager _tutorialPanelsManager;
    [SerializeField]
    private GameObject _firstTapView;
    [SerializeField]
    private IntervalParticleBehaviour _intervalParticlePrefab;
    [SerializeField]
    private GameObject[] _particlesPrefabs;

    private int _tutorialsConfirmed;
    private int _tapCount;
    private Canvas _tutorialCanvas;

    public Canvas TutorialCanvas
    {
        // The parent canvas is looked up on first access and cached afterwards.
        get { return _tutorialCanvas ?? (_tutorialCanvas = GetComponentInParent<Canvas>()); }
    }

    private void Awake()
    {
        ActivateTutorialFlow();
    }

    private void ActivateTutorialFlow()
    {
        TutorialFlowManagerBase tutorialFlow = null;

        // Galaxy 0 levels 0–4 map to the HnL flows, galaxy 1 level 0 to rhythm, and galaxy 2 level
        // 0 to interval. Other levels of these galaxies deactivate this object; other galaxies
        // keep it active with no flow.
        if (GameData.SelectedGalaxy == 0)
        {
            if (GameData.SelectedLevel == 0)
            {
                tutorialFlow = new TutorialFlowHnL1();
            }
            else if (GameData.SelectedLevel == 1)
            {
                tutorialFlow = new TutorialFlowHnL2();
            }
            else if (GameData.SelectedLevel == 2)
            {
                tutorialFlow = new TutorialFlowHnL3();
            }
            else if (GameData.SelectedLevel == 3)
            {
                tutorialFlow = new TutorialFlowHnL4();
            }
            else if (GameData.SelectedLevel == 4)
            {
                tutorialFlow = new TutorialFlowHnL5();
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
        else if (GameData.SelectedGalaxy == 1)
        {
            if (GameData.SelectedLevel == 0)
            {
                tutorialFlow = new TutorialFlowRhythm1();
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
        else if (GameData.SelectedGalaxy == 2)
        {
            if (GameData.SelectedLevel == 0)
            {
                tutorialFlow = new TutorialFlowInterval1();
            }
            else
            {
                gameObject.SetActive(false);
            }
        }

        if (tutorialFlow != null)
        {
            // No field here keeps the flow; the handlers it subscribes in Initialize keep it
            // reachable.
            tutorialFlow.Initialize(this, _tutorialPanelsManager, _tutorialInfoPopup, _tutorialHint, _firstTapView, _intervalParticlePrefab, _particlesPrefabs);
        }
    }

    public string GetTranslatedTutorialInfo(int galaxyModeIndex, int levelIndex, int infoIndex)
    {
        var key = Assets.Scripts.LanguageSystem.TranslationKeys.GetTutorialInfoTranslationKey(galaxyModeIndex,
            levelIndex, infoIndex);
        var translation = key.Translate(true);

        // A translation equal to its key, ignoring case, counts as missing; for example, a key
        // returned unchanged yields an empty string.
        if (string.Equals(key, translation, StringComparison.OrdinalIgnoreCase))
        {
            translation = string.Empty;
        }

        return translation;
    }
}
