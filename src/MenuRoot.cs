/*
 * Boots the menu scene by loading song data and localization. When GameData.m_nMainMenuStartScreen
 * is 0 it opens the main panel with the start camera; otherwise it restores the level-select
 * camera at m_nForcedLevel and opens the level-select panel.
 */
using Assets.Scripts.LocalizationSystem;

using UnityEngine;

public class MenuRoot : MonoBehaviour
{
	public GenericPanel MainPanel;

	public GenericPanel SelectLevelPanel;

	public SpaceCameraScript m_camera;

	[SerializeField]
	private ParticleSystem[] _sceneParticleSystems;
	[SerializeField]
	private bool _particlesEnabled = true;

	private void Start()
	{
		GameData.LoadSongsData();
		LocalizationManager.Initialize();

		if (GameData.m_nMainMenuStartScreen == 0)
		{
			m_camera.StartScreenOverlayFadeIn();
			m_camera.SetState_Start();

			MainPanel.Open(0);
		}
		else
		{
			m_camera.RestoreSelectLevel(GameData.m_nForcedLevel);

			SelectLevelPanel.Open(0);
		}

		ToggleParticleSystems();
	}

	private void ToggleParticleSystems()
	{
		// Particles keep playing unless this is switched off in the inspector.
		if (_particlesEnabled)
			return;
		for (int i = 0; i < _sceneParticleSystems.Length; i++)
		{
			_sceneParticleSystems[i].Stop();
		}
	}

	private void OnApplicationFocus(bool focus)
	{
		// Saves whenever the app loses focus.
		if (focus == false)
		{
			GameData.WriteData();
		}
	}
}
