/*
 * Base for scripted tutorials: a plain object whose steps run as coroutines hosted on
 * TutorialViewManager. Initialize subscribes to game mode changes, user taps and popup
 * confirmations. Each switch to GameModeType.Intro stops any running flow, clears state through
 * FinishTutorial and starts a fresh TutorialFlowCoroutine from the subclass. Subclasses build
 * steps from the protected helpers and yield on the Wait methods. These poll every frame on fields
 * the event handlers update: a confirmation counter and a tap handshake flag pair. Wrong taps lock
 * input automatically while locking is enabled.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.LanguageSystem;
using UnityEngine;

public abstract class TutorialFlowManagerBase
{
    protected TutorialViewManager TutorialViewManager;
    protected TutorialPanelsManager TutorialPanelsManager;

    protected TutorialInfoPopupBehaviour TutorialInfoPopup;
    protected TutorialHintBehaviour TutorialHint;

    protected GamePlayScript GamePlayScript;
    protected HudCanvasScript HudCanvasScript;

    protected GameObject FirstTapPanel;

    protected IntervalParticleBehaviour IntervalParticlePrefab;
    protected GameObject[] ParticlesPrefabs;

    /// <summary>
    /// Every particle the helpers create; HideParticles destroys and forgets them all.
    /// </summary>
    private readonly List<GameObject> _particleInstances = new List<GameObject>(2);

    /// <summary>
    /// Screen position of the latest tap, with x passed through OffsetTouchPositionX. It stays
    /// Vector2.zero until the first tap, and the particle helpers read zero as "no tap yet".
    /// </summary>
    protected Vector2 LastUserTapPosition = new Vector2();
    protected TapType TapType = new TapType();

    /// <summary>
    /// Reflects only the most recent tap.
    /// </summary>
    protected bool CorrectTap => IsTapTypeCorrect(TapType);

    /// <summary>
    /// Counts popup confirmations; FinishTutorial resets it to 0. Each wait compares against a
    /// snapshot, so any later confirmation ends it.
    /// </summary>
    private int _tutorialsConfirmed;
    /// <summary>
    /// Handshake: WaitForUserTapCoroutine raises _waitingForTap, and OnUserTap copies it into
    /// _userTap, so taps made outside a wait never count.
    /// </summary>
    private bool _waitingForTap;
    private bool _userTap;
    /// <summary>
    /// True from each reset until FinishTutorial or DisableTapsLocking turns it off.
    /// </summary>
    private bool _canLockTaps = true;

    /// <summary>
    /// Non-null while a flow is running; FinishTutorial sets it back to null.
    /// </summary>
    private IEnumerator _tutorialFlowCoroutine;
    /// <summary>
    /// Mode saved by PauseGameplay for ResumeGameplay to restore.
    /// </summary>
    private GameModeType _currentGameModeType;

    /// <summary>
    /// Must run before any flow starts, because ResetTutorial and every helper use these references
    /// and subscriptions.
    /// </summary>
    public void Initialize(TutorialViewManager tutorialViewManager, TutorialPanelsManager tutorialPanelsManager,
        TutorialInfoPopupBehaviour tutorialInfoPopup, TutorialHintBehaviour tutorialHintBehaviour, GameObject firstTapPanel,
        IntervalParticleBehaviour intervalParticle, GameObject[] particlesPrefabs)
    {
        TutorialViewManager = tutorialViewManager;
        TutorialPanelsManager = tutorialPanelsManager;
        TutorialInfoPopup = tutorialInfoPopup;
        TutorialHint = tutorialHintBehaviour;

        GamePlayScript = SingletonMonoBehaviour<GamePlayScript>.Instance;
        HudCanvasScript = GamePlayScript.HudCanvasScript;

        FirstTapPanel = firstTapPanel;
        IntervalParticlePrefab = intervalParticle;
        ParticlesPrefabs = particlesPrefabs;

        GamePlayScript.GameModeChanged += OnGameModeChanged;
        GamePlayScript.UserTap += OnUserTap;
        TutorialInfoPopup.TutorialPopupConfirmed += OnTutorialPopupConfirmed;
    }

    private void OnUserTap(Vector2 tapPosition)
    {
        LastUserTapPosition = new Vector2(GamePlayScript.OffsetTouchPositionX(tapPosition.x), tapPosition.y);
        TapType = GamePlayScript.IsCorrectTapPosition(tapPosition.x);

        // A tap outside a wait writes false here, so it cannot satisfy a later wait.
        _userTap = _waitingForTap;

        // A wrong tap blocks further input until a step calls UnlockUserTaps. TapType.None and the
        // first tap's FirstCorrect count as correct, so they never lock.
        if (_canLockTaps && !IsTapTypeCorrect(TapType))
        {
            LockUserTaps();
        }
    }

    private void OnTutorialPopupConfirmed()
    {
        _tutorialsConfirmed++;
    }

    private void OnGameModeChanged(GameModeType gameModeType)
    {
        // Only Intro restarts the flow; all other modes are ignored here.
        if (gameModeType == GameModeType.Intro)
        {
            ResetTutorial();
        }
    }

    private void ResetTutorial()
    {
        if (_tutorialFlowCoroutine != null)
        {
            // Stops the waits the flow started as well, so none of them ends on the reset count.
            TutorialViewManager.StopAllCoroutines();
        }

        // FinishTutorial clears state and turns tap locking off, so locking is re-enabled only
        // afterwards.
        FinishTutorial();

        _canLockTaps = true;
        _tutorialFlowCoroutine = TutorialFlowCoroutine();
        TutorialViewManager.StartCoroutine(_tutorialFlowCoroutine);
    }

    protected abstract IEnumerator TutorialFlowCoroutine();

    /// <summary>
    /// Galaxy and level are zero-based in GameData and one-based in the key.
    /// </summary>
    protected string GetTutorialInfoTranslation(int infoIndex)
    {
        return TranslationKeys.GetTutorialInfoTranslationKey(GameData.SelectedGalaxy + 1, GameData.SelectedLevel + 1,
            infoIndex).Translate(true);
    }

    /// <summary>
    /// Stops only the automatic lock in OnUserTap; explicit LockUserTaps calls still work.
    /// </summary>
    protected void DisableTapsLocking()
    {
        _canLockTaps = false;
    }

    protected void DisableNowYouHint()
    {
        GamePlayScript.SuppressNowYouHint = true;
    }

    protected void ActivateTouchPositionClamp()
    {
        GamePlayScript.ClampTouchPosition = true;
    }

    protected void LockUserTaps()
    {
        GamePlayScript.IgnoreTaps = true;
    }

    protected void UnlockUserTaps()
    {
        GamePlayScript.IgnoreTaps = false;
    }

    protected void ShowFirstTapPanel()
    {
        FirstTapPanel.SetActive(true);
    }

    protected void HideFirstTapPanel()
    {
        FirstTapPanel.SetActive(false);
    }

    protected void ClearDescriptions()
    {
        GamePlayScript.ClearDescriptions();
    }

    protected void ShowHintText(string hintText)
    {
        TutorialHint.ShowHintText(hintText);
    }

    protected void HideHintText()
    {
        TutorialHint.HideHintText();
    }

    protected void ShowTapPanels()
    {
        // The centre panel is laid out around the last recorded tap.
        TutorialPanelsManager.SetTutorialPanels(LastUserTapPosition);
    }

    protected void ShowTapPanels(ToneType markTapPanel)
    {
        TutorialPanelsManager.SetTutorialPanels(LastUserTapPosition);
        // Must follow SetTutorialPanels, which resets all markers and hands and would erase the
        // mark.
        TutorialPanelsManager.MarkTapPanel(markTapPanel);
    }

    protected void HideTapPanels()
    {
        TutorialPanelsManager.HideTapPanels();
    }

    /// <summary>
    /// Spawns the interval particle at the world origin, or at the last tap when onLastTap is set
    /// and a tap has been recorded. It is tracked for HideParticles.
    /// </summary>
    protected void ShowIntervalParticle(float sizeMultiplier = float.NaN, bool loop = true, bool onLastTap = false)
    {
        var particleInstance = CreateNewParticle(IntervalParticlePrefab.gameObject, loop)
            .GetComponent<IntervalParticleBehaviour>();

        particleInstance.InitializeParticle(sizeMultiplier);

        Vector3 particlePosition = Vector3.zero;

        if (onLastTap)
        {
            if (LastUserTapPosition != Vector2.zero)
            {
                particlePosition = TutorialViewManager.TutorialCanvas.worldCamera.ScreenToWorldPoint(LastUserTapPosition);
                // Depth is set to 0 so the particle lies in the z = 0 plane, whatever the camera
                // distance.
                particlePosition.z = 0f;
            }
            else
            {
                particlePosition = Vector3.zero;
            }
        }

        particleInstance.transform.position = particlePosition;

        _particleInstances.Add(particleInstance.gameObject);
    }

    protected void ShowRegularParticle(int particleIndex, bool loop = true, bool onLastTap = false)
    {
        // particleIndex must be a valid index into ParticlesPrefabs.
        var particleInstance = CreateNewParticle(ParticlesPrefabs[particleIndex], loop);

        Vector3 particlePosition = Vector3.zero;

        if (onLastTap)
        {
            if (LastUserTapPosition != Vector2.zero)
            {
                particlePosition = TutorialViewManager.TutorialCanvas.worldCamera.ScreenToWorldPoint(LastUserTapPosition);
                particlePosition.z = 0f;
            }
            else
            {
                particlePosition = Vector3.zero;
            }
        }

        particleInstance.transform.position = particlePosition;

        _particleInstances.Add(particleInstance);
    }

    private GameObject CreateNewParticle(GameObject particlePrefab, bool loop)
    {
        var particleInstance = Object.Instantiate(particlePrefab);
        // The marker component is removed at once, before the instance is returned and positioned.
        Object.DestroyImmediate(particleInstance.GetComponent<DynamicParticleMarker>());

        // When loop is false, the prefab's own loop settings stay in effect.
        if (loop)
        {
            var particles = particleInstance.GetComponentsInChildren<ParticleSystem>();

            for (var index = 0; index < particles.Length; index++)
            {
                particles[index].loop = true;
            }
        }

        return particleInstance;
    }

    protected void HideParticles()
    {
        for (var index = 0; index < _particleInstances.Count; index++)
        {
            // Destroy takes effect at the end of the frame, but the list is cleared immediately.
            Object.Destroy(_particleInstances[index]);
        }

        _particleInstances.Clear();
    }

    /// <summary>
    /// Resets the counter and the tap handshake, hides all tutorial UI, unlocks taps, destroys
    /// particles, disables auto-locking and allows the "now you" hint again. Subclasses call it at
    /// the end of a flow, and ResetTutorial calls it before restarting.
    /// </summary>
    protected void FinishTutorial()
    {
        _tutorialsConfirmed = 0;
        _waitingForTap = false;
        _userTap = false;

        HideHintText();
        HideTapPanels();
        HideFirstTapPanel();

        UnlockUserTaps();
        HideParticles();

        DisableTapsLocking();
        GamePlayScript.SuppressNowYouHint = false;

        _tutorialFlowCoroutine = null;
    }

    protected void PauseGameplay()
    {
        // A second call before ResumeGameplay would save Paused itself as the mode to restore.
        _currentGameModeType = GamePlayScript.CurrentGameMode;
        GamePlayScript.CurrentGameMode = GameModeType.Paused;
    }

    protected void ResumeGameplay()
    {
        GamePlayScript.CurrentGameMode = _currentGameModeType;
    }

    /// <summary>
    /// Shows the popup, locks taps and pauses play until any confirmation, then undoes both. Yield
    /// on the result.
    /// </summary>
    protected Coroutine WaitForTutorialPopupConfirmation(string tutorialText)
    {
        return TutorialViewManager.StartCoroutine(WaitForTutorialPopupConfirmationCoroutine(tutorialText));
    }

    private IEnumerator WaitForTutorialPopupConfirmationCoroutine(string tutorialText)
    {
        HideHintText();

        TutorialInfoPopup.Initialize(tutorialText);
        LockUserTaps();
        PauseGameplay();

        // The snapshot is taken after the popup opens; any increment ends the loop on the next
        // frame.
        var tutorialsConfirmed = _tutorialsConfirmed;

        while (_tutorialsConfirmed == tutorialsConfirmed)
        {
            yield return null;
        }

        UnlockUserTaps();
        ResumeGameplay();
    }

    protected Coroutine WaitForGameMode(GameModeType gameMode)
    {
        return TutorialViewManager.StartCoroutine(WaitForGameModeCoroutine(gameMode));
    }

    /// <summary>
    /// Finishes at once if the mode already matches; otherwise it checks once per frame.
    /// </summary>
    private IEnumerator WaitForGameModeCoroutine(GameModeType gameMode)
    {
        while (GamePlayScript.CurrentGameMode != gameMode)
        {
            yield return null;
        }
    }

    protected Coroutine WaitForUserTap()
    {
        return TutorialViewManager.StartCoroutine(WaitForUserTapCoroutine());
    }

    private IEnumerator WaitForUserTapCoroutine()
    {
        // While this is true, the next OnUserTap sets _userTap.
        _waitingForTap = true;

        while (!_userTap)
        {
            yield return null;
        }

        // Both flags are cleared so the next wait needs a fresh tap.
        _waitingForTap = false;
        _userTap = false;
    }

    private bool IsTapTypeCorrect(TapType tapType)
    {
        // None and every *Correct value count as correct; any other TapType is wrong and can
        // trigger the lock.
        return tapType == TapType.None || tapType == TapType.FirstCorrect || tapType == TapType.LowerCorrect || tapType == TapType.SameCorrect ||
               tapType == TapType.HigherCorrect;
    }
}
