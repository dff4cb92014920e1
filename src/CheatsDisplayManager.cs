/*
 * Editor-only debug aid. In Awake, when no real profile is loaded, it forces the inspector's
 * galaxy and level into GameData. Each frame while cheats are allowed, it pushes the tap-counting
 * override into the gameplay script. In the user-taps mode it also draws a line across the screen:
 * green where the next tap counts as correct and red elsewhere, plus a sphere at the last tap.
 */
using UnityEngine;
using Assets.Scripts.Extensions;

public class CheatsDisplayManager : MonoBehaviour {
	[SerializeField]
	private bool _enableCheats = true;
	[SerializeField]
	private bool _allowCheatsFromMainMenu = false;
	[SerializeField]
	private bool _ignoreTapsCounting = false;

	[SerializeField]
	private int _localGalaxy = 0;
	[SerializeField]
	private int _localLevel = 0;

	private GamePlayScript _gamePlayScript;

	private void Awake()
	{
		_gamePlayScript = SingletonMonoBehaviour<GamePlayScript>.Instance;

		// The instance is fetched before this check, but Update returns early outside the editor,
		// so a player build never uses it.
		if(!Application.isEditor)
			return;
		
		//Enforce selected galaxy and level IF CheatsDisplayManager is running (only once)
		if(GameData.CurrentProfileIndex == -1)// only when are not in any real profile
		{
			GameData.SelectedGalaxy = _localGalaxy;
			GameData.SelectedLevel = _localLevel;
			
			//used for PREP Mode :
			//enforce flags for badges count
			GameData.m_bTempoVersion = (_localGalaxy == 1);
			// Galaxy 1 turns on only the tempo flag and galaxy 2 only the interval flag; any other
			// index clears both.
			GameData.m_bIntervalVersion = (_localGalaxy == 2);
		}
	}


	private void Update () {
		// A profile index above -1 means a real profile is loaded; cheats then run only when
		// allowed from the main menu.
		if(!Application.isEditor ||
		   !_enableCheats ||
		   (GameData.CurrentProfileIndex > -1 && !_allowCheatsFromMainMenu))
			return;

		if(_gamePlayScript.CurrentGameMode == GameModeType.UserTaps)
			DrawNextTapIndicator();

		// Written every frame, so a toggle in the inspector takes effect at once.
		_gamePlayScript.IgnoreTapsCounting = _ignoreTapsCounting;
	}

    private void DrawNextTapIndicator()
    {
        float xMargin;//in world coordinates
        Vector3 target = _gamePlayScript.GetNextCorrectTapPosition(out xMargin);
        target.y = -2f;// no matter, we only use x coordinate later
        target.z = 90f;// debug coordinate that seems it will never collide with environment, which is actually ignored to raycast

        // Both ends sit at 30% of viewport height and depth 90, matching the z given to the kerb
        // points.
        Vector3 screenLeft = _gamePlayScript.GameplayCamera.ViewportToWorldPoint(new Vector3(0f, 0.3f, 90f));
        Vector3 screenRight = _gamePlayScript.GameplayCamera.ViewportToWorldPoint(new Vector3(1f, 0.3f, 90f));

        //debug marker on the kerb
        Vector3 kerbPointLeft = target;
        kerbPointLeft.x -= xMargin;
        Vector3 kerbPointRight = target;
        kerbPointRight.x += xMargin;

        if(_gamePlayScript.IsBasicMode || _gamePlayScript.IsRythmMode)
        {
            // A negative relative height makes green run from the left edge to the right margin
            // point, so a tap anywhere left of target+xMargin reads as correct. Positive mirrors
            // this to the right. Zero marks only the span between the two margins.
            if(_gamePlayScript.NextToneRelativeHeight < 0)
            {
                Debug.DrawLine(screenLeft, kerbPointRight, Color.green);
                Debug.DrawLine(kerbPointRight, screenRight, Color.red);
            }
            else if(_gamePlayScript.NextToneRelativeHeight > 0)
            {
                Debug.DrawLine(screenLeft, kerbPointLeft, Color.red);
                Debug.DrawLine(kerbPointLeft, screenRight, Color.green);
            }
            else
            {
                Debug.DrawLine(screenLeft, screenRight, Color.red);
                Debug.DrawLine(kerbPointLeft, kerbPointRight, Color.green);
            }
        }
        else
        {
            // In other modes only the band within xMargin of the target is green.
            Debug.DrawLine(screenLeft, kerbPointLeft, Color.red);
            Debug.DrawLine(kerbPointLeft, kerbPointRight, Color.green);
            Debug.DrawLine(kerbPointRight, screenRight, Color.red);
        }

        // LastTapPosition is used as a screen x in pixels; y and z are then overwritten for the
        // debug drawing.
        target = _gamePlayScript.GameplayCamera.ScreenToWorldPoint(new Vector3(_gamePlayScript.LastTapPosition, 0f, 0f));
        target.y = -3f;
        target.z = 90f;
        GraphicDebugToolbox.DrawWireSphere(target, xMargin, Color.green, 0f, true, 0.1f);
    }
}
