/*
 * Plays one-shot menu sounds by spawning prefab copies, and sets the music volume every frame with
 * an optional fade-out. Update passes the GameData music volume to SetMusicVolume, which scales it
 * by a fade factor. FadeOutMusic starts the fade, SetMusicVolume advances it, and only Start sets
 * the factor back to 1.
 */
using UnityEngine;

public class AudioSourcesManager : MonoBehaviour {

	public const int eMusic = 0;
	public const int eOpenPopup1 = 1;
	public const int eOpenPopup2 = 2;
	public const int eClick1 = 3;
	public const int eClick2 = 4;
	public const int eBack = 5;
	public const int eClose = 6;
	public const int eStart = 7;
	public const int eAccept = 8;
	public const int eButton = 9;
	public const int eSelectGalaxy = 10;
	public const int eSelectLevel = 11;
	public const int eLockedLevel = 12;
	public const int eKeyboardLetter = 13;
	public const int eKeyboardDel = 14;
	public const int eStartFadeIn = 15;
	public const int eRotateGalaxy = 16;

	public GameObject[] soundObjects;

	private AudioSource musicAudio;
	/// <summary>
	/// 1 means no fade, a value strictly between 0 and 1 means a fade is running, and 0 keeps the
	/// music silent.
	/// </summary>
	private float m_fMusicFadeOutFactor = 1.0f;

	// Use this for initialization
	void Start () {
		musicAudio = GetComponent<AudioSource>();
		m_fMusicFadeOutFactor = 1.0f;
	}
	
	// Update is called once per frame
	void Update () {
		SetMusicVolume( GameData.m_fMusicVolume );
	}

	public void PlaySound(int nIndex) {
		// Index 0 (eMusic) and out-of-range indices are ignored.
		if (nIndex >= eOpenPopup1 && nIndex < soundObjects.Length) {
			GameObject newGameObject = (GameObject)Instantiate(soundObjects[nIndex]);
			if (newGameObject != null) {
				newGameObject.GetComponent<AudioSource>().volume = GameData.m_fSoundVolume;
				// Each spawned copy lives 3 seconds.
				Destroy (newGameObject, 3.0f);
			}
		}
	}

	public void FadeOutMusic() {
		if (m_fMusicFadeOutFactor >= 1.0f) {
			// Just under 1 so that SetMusicVolume's range check starts the fade. Calls made during
			// or after a fade do nothing.
			m_fMusicFadeOutFactor = 0.999f;
		}
	}

	public void SetMusicVolume(float volume) {
		//fade out music
		if (m_fMusicFadeOutFactor < 1.0f && m_fMusicFadeOutFactor > 0.0f) {
			// From 0.999 the factor reaches 0 after about half a second of unscaled time, so the
			// fade also runs while the game is paused.
			m_fMusicFadeOutFactor -= Time.unscaledDeltaTime * 2;
			if (m_fMusicFadeOutFactor < 0.0f) {
				m_fMusicFadeOutFactor = 0.0f;
			}
		}

		if (musicAudio != null) {
			musicAudio.volume = volume * m_fMusicFadeOutFactor;
		}
	}
}
