/*
 * Plays gameplay audio. PreloadInstrument loads the 25 tone prefabs of one instrument from
 * Resources, and PlayTone indexes the array it fills, so it must run first. Each tone or metronome
 * play spawns a short-lived copy of a prefab, while the voice cue is sent to
 * AudioSourcesInGameManager.
 */
using System;
using UnityEngine;

public class GameplayAudioManager : SingletonMonoBehaviour<GameplayAudioManager>
{
    /// <summary>
    /// Matches the 0 to 24 range that PlayTone accepts.
    /// </summary>
    private const int NumberOfTones = 25;
    
    [SerializeField] private AudioSourcesInGameManager _audioSourcesManager = null;
    [SerializeField] private GameObject _metronomeSoundPrefab = null;
    [SerializeField] private GameObject _badMetronomeSoundPrefab = null;
    
    [HideInInspector] public AudioSource[] InstrumentTonesPrefabs;

    void Start()
    {
        // Searches the scene only when no manager was assigned in the inspector.
        if (_audioSourcesManager == null)
        {
            _audioSourcesManager = FindObjectOfType<AudioSourcesInGameManager>();
        }
    }

    /// <summary>
    /// Preload instrument sounds into lists.
    /// </summary>
    /// <param name="instrumentIndex">Index of instrument to preload sounds from.</param>
    public AudioSource[] PreloadInstrument(int instrumentIndex)
    {
        // Replaces the previous instrument's array. File names count from 1 and the array from 0:
        // instrument 3 at i = 0 loads "Instruments/3/Tone_3_1". A missing resource leaves that
        // entry null.
        InstrumentTonesPrefabs = new AudioSource[NumberOfTones];

        for (int i = 0; i < InstrumentTonesPrefabs.Length; i++)
        {
            InstrumentTonesPrefabs[i] = Resources.Load<AudioSource>("Instruments/" + instrumentIndex + "/Tone_" + instrumentIndex + "_" + (i + 1));
        }

        return InstrumentTonesPrefabs;
    }

    /// <summary>
    /// Play instrument tone.
    /// </summary>
    /// <param name="toneIndex">Index of tone from preload list.</param>
    public void PlayTone(int toneIndex)
    {
        if (toneIndex >= 0 && toneIndex <= 24)
        {
            // Each play clones the prefab, so overlapping tones each get their own source. The
            // clone is destroyed after 1.2 times the clip length, e.g. 2.4 s for a 2 s clip, which
            // leaves a margin for playback to finish.
            AudioSource soundInstance = Instantiate(InstrumentTonesPrefabs[toneIndex]);
            DestroyObject(soundInstance.gameObject, soundInstance.clip.length * 1.2f);
        }
        else
        {
            Debug.LogWarning("Tone index out of range: " + toneIndex);
        }
    }

    /// <summary>
    /// Play sound from GameplayAudioManager (not for instruments).
    /// </summary>
    /// <param name="soundType">Sound type.</param>
    public void PlaySound(GameplaySoundType soundType)
    {
        // Metronome copies live a fixed 2 seconds whatever their clip length, and sound types
        // without a case here do nothing.
        switch (soundType)
        {
            case GameplaySoundType.NowYou:
                _audioSourcesManager.PlaySound(AudioSourcesEmun.SND_VOICE_INTERVAL);
                break;
            case GameplaySoundType.GoodMetronome:
            {
                const float instanceDuration = 2f;
                GameObject instance = Instantiate(_metronomeSoundPrefab);
                DestroyObject(instance, instanceDuration);
                break;
            }
            case GameplaySoundType.BadMetronome:
            {
                const float instanceDuration = 2f;
                GameObject instance = Instantiate(_badMetronomeSoundPrefab);
                DestroyObject(instance, instanceDuration);
                break;
            }
        }
    }
}
