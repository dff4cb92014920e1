/*
 * Fades a logo in over the first second and holds it until three seconds. It then fades it out,
 * and after four seconds loads and initializes game data and localization, then loads the main
 * menu scene.
 */
using Assets.Scripts.LocalizationSystem;
using UnityEngine;
using UnityEngine.UI;

public class LogoSplashScript : MonoBehaviour
{
	public Image logoImage;
	private float _time;

	private void Start()
	{
		logoImage.canvasRenderer.SetAlpha(0);
	}

	private void Update()
	{
		// Clamping each step to 0.03 s keeps one long frame from skipping the fade.
		_time += Mathf.Clamp(Time.deltaTime, 0, 0.03f);
		if (_time < 1) logoImage.canvasRenderer.SetAlpha(_time);
		else if (_time < 3) logoImage.canvasRenderer.SetAlpha(1);
		else if (_time < 3.5f) logoImage.canvasRenderer.SetAlpha(1 - 3 * (_time - 3));
		else if (_time < 4) logoImage.canvasRenderer.SetAlpha(0);
		else
		{
			GameData.Load();
			GameData.Init();
			LocalizationManager.Initialize();
			LoadingSceneManager.LoadLevel(SceneNames.MainMenu);
		}
	}
}
