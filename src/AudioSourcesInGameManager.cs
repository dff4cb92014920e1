using UnityEngine;

public class AudioSourcesInGameManager : MonoBehaviour {

	public const int eMusic = 0;
	public const int eButton_Pause = 1;
	public const int eButton_Repeat1 = 2;
	public const int eButton_Repeat2 = 3;
	public const int eButton_Default = 4;
	public const int eSound_Perfect = 5;
	public const int eSound_Good = 6;
	public const int eSound_Nice = 7;
	public const int eSound_Bad = 8;
	public const int eSound_Bang = 9;
	public const int eSound_Bang2 = 10;
	public const int eSound_Bang3 = 11;
	public const int eSound_Home = 12;
	public const int eSound_Resume = 13;
	public const int eSound_NewItem = 14;
	public const int eSound_NowYou = 15;

	// Effects of the score popup, each on the slot it names: the verdicts on the voice slots,
	// the three stars on the three bangs, and the unlock popups on the new-item sound.
	public const int eAudioEffect_Perfect = eSound_Perfect;
	public const int eAudioEffect_Good_Lp = eSound_Good;
	public const int eAudioEffect_Nice_Lp = eSound_Nice;
	public const int eAudioEffect_Bad_Lp = eSound_Bad;
	public const int eAudioEffect_StarMove_1_Lp = eSound_Bang;
	public const int eAudioEffect_StarMove_2_Lp = eSound_Bang2;
	public const int eAudioEffect_StarMove_3_Lp = eSound_Bang3;
	public const int eAudioEffect_StarMove_Lp = eSound_NewItem;

	public GameObject[] soundObjects;

	public void PlaySound(int nIndex) {
		// Index 0 is the music slot, so only 1 up to soundObjects.Length - 1 spawns a one-off
		// clone; anything else is silently ignored.
		if (nIndex >= eButton_Pause && nIndex < soundObjects.Length) {
			GameObject newGameObject = (GameObject)Instantiate(soundObjects[nIndex]);
			if (newGameObject != null) {
				newGameObject.GetComponent<AudioSource>().volume = GameData.m_fSoundVolume;
				// Each clone removes itself after 3 seconds, which cuts off any clip longer than
				// that.
				Destroy (newGameObject, 3f);
			}
		}
	}
}
