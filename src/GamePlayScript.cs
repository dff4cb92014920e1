/*
 * Hlavna trieda, univerzalna pre rocketsing.
 */

using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using AudioSynthesis.Midi;
using AudioSynthesis.Midi.Event;

/// <summary>
/// Runs one song round as a state machine on CurrentGameMode. StartIntro leads to Intro, then Auto
/// (the melody plays by itself), WaitingForUser, UserTaps and Finish. FixedUpdate calls the update
/// method for the current mode, and each one advances m_fCurrentItemTime. Update turns mouse
/// presses into OnTouchEvent. Progress is written to GameData counters, and panels are told through
/// numeric codes sent to GenericPanel.CurrentPanel.OnExternalMethod.
/// </summary>
public class GamePlayScript : SingletonMonoBehaviour<GamePlayScript>
{
    /// <summary>
    /// Metronome kinds. ChangeMetronome cycles them with a modulo of 3, so these three values must
    /// stay 0, 1 and 2.
    /// </summary>
    public static int eMetronome_Sound = 0;
    public static int eMetronome_Visual = 1;
    public static int eMetronome_None = 2;

    /// <summary>
    /// Note constants are 1-based, from C = 1 up to C3 = 25, which is two octaves of semitones.
    /// TransposeTo25Tones compares them with m_nSoundIndex + 1, because the transposed melody
    /// indices start at 0.
    /// </summary>
    public static int eSound_C = 1;
    public static int eSound_Cis = 2;
    public static int eSound_D = 3;
    public static int eSound_Dis = 4;
    public static int eSound_E = 5;
    public static int eSound_F = 6;
    public static int eSound_Fis = 7;
    public static int eSound_G = 8;
    public static int eSound_Gis = 9;
    public static int eSound_A = 10;
    public static int eSound_Ais = 11;
    public static int eSound_B = 12;
    public static int eSound_C2 = 13;
    public static int eSound_Cis2 = 14;
    public static int eSound_D2 = 15;
    public static int eSound_Dis2 = 16;
    public static int eSound_E2 = 17;
    public static int eSound_F2 = 18;
    public static int eSound_Fis2 = 19;
    public static int eSound_G2 = 20;
    public static int eSound_Gis2 = 21;
    public static int eSound_A2 = 22;
    public static int eSound_Ais2 = 23;
    public static int eSound_B2 = 24;
    public static int eSound_C3 = 25;


    /*
     * Declared public due to internal calculations.
     * They are not meant to be assigned any value outside the current logic.
     */
    [HideInInspector] public GameModeType CurrentGameMode;
    /// <summary>
    /// While true, OnTouchEvent returns at once. PauseGameplay sets it and ResumeGameplay restores
    /// the saved value.
    /// </summary>
    [HideInInspector] public bool IgnoreTaps;
    /// <summary>
    /// Matters only in the editor. When true, taps in UserTaps neither advance m_nCurrentItem nor
    /// move LastTapPosition, so the same note can be tapped again and again.
    /// </summary>
    [HideInInspector] public bool IgnoreTapsCounting = false;
    /// <summary>
    /// When true, UpdateReady skips the two panel calls it would make at 0.4 s.
    /// </summary>
    [HideInInspector] public bool SuppressNowYouHint = false;
    /// <summary>
    /// When true, OffsetTouchPositionX keeps x at least two tolerances away from either screen
    /// edge.
    /// </summary>
    [HideInInspector] public bool ClampTouchPosition = false;
    /// <summary>
    /// Screen x of the previous accepted tap. Every relative check measures from it: higher, lower
    /// or same, the interval windows, and the hint position.
    /// </summary>
    [HideInInspector] public float LastTapPosition = 0.0f;

    /// <summary>
    /// The type of the last tap received by the script.
    /// </summary>
    [HideInInspector] public TapType TapType;

    /// <summary>
    /// Awake falls back to Camera.main. This camera does every screen-to-world conversion for
    /// particle positions.
    /// </summary>
    public Camera GameplayCamera;

    [SerializeField] private GameObject _touchParticlePrefab;
    [SerializeField] private GameObject _genericGoodParticlePrefab;
    [SerializeField] private GameObject _genericBadParticlePrefab;
    [SerializeField] private GameObject _metronomeParticlePrefab;
    [SerializeField] private GameObject _tempoGoodParticlePrefab;
    [SerializeField] private GameObject _tempoBadParticlePrefab;
    /// <summary>
    /// Its InitializeParticle gets NaN for a correct tap, or a computed ratio for a tap in the
    /// right direction but outside the window.
    /// </summary>
    [SerializeField] private IntervalParticleBehaviour _intervalParticleBehaviourPrefab;

    /// <summary>
    /// Indicates the divergence of the badly played note from the currently played one.
    /// </summary>
    [SerializeField, Range(1, 12)] private int _badSoundDivergence = 2;
    /// <summary>
    /// Determines the allowed time scope in which the user will NOT receive the off-rythm annotation.
    /// The lower the value, the more strict the balance of the rythm mode.
    /// </summary>
    [SerializeField, Range(0.0f, 1.0f)] private float _metronomeOffRythmTolerance = 0.15f;

    /*
     * These 2 arrays determine the allowed tapping ranges in the interval mode.
     * minToneTapDist determines the minimal desired distance to hit, and maxToneTapDist is analogous in terms of the maximal distance. 
     */
    private float[] minToneTapDist;
    /// <summary>
    /// LoadDataFromXML fills both arrays. Index n is an interval of n semitones, and the values are
    /// fractions of the screen width.
    /// </summary>
    private float[] maxToneTapDist;
    /// <summary>
    /// Pixel dead zone equal to 1/25 of the screen width, for example 40 px on a 1000 px screen. In
    /// basic mode a same-note tap must land within it, and a higher or lower tap must move further
    /// than it.
    /// </summary>
    private readonly float _sameToneTolerance = Screen.width / 25f;
    /// <summary>
    /// Built by PrepareTrack. Each entry holds the note index, its absolute time, the time since
    /// the previous note and an approved flag.
    /// </summary>
    private List<SoundItemData> m_CurrentMelody = null;

    private int m_nMetronomeType = eMetronome_Sound;

    /// <summary>
    /// Index of the note the next tap must play. StartUser leaves it at 1, so UserTapEvent can
    /// always read the note before it at m_nCurrentItem - 1.
    /// </summary>
    private int m_nCurrentItem = 0;
    /// <summary>
    /// Seconds since the last mode change, note or tap. Each Update method adds Time.deltaTime and
    /// tests this timer against its thresholds.
    /// </summary>
    private float m_fCurrentItemTime = 0;
    /// <summary>
    /// Beat counter. UpdateMetronome signals a tick only when it is divisible by m_nBeatMod.
    /// </summary>
    private int m_nBitCounter = 0;
    /// <summary>
    /// Phase within the current metronome step. UpdateMetronome subtracts m_fBeatTime instead of
    /// zeroing it, so the leftover time carries into the next step.
    /// </summary>
    private float m_fCurrentBeatTime = 0;
    /// <summary>
    /// Length in seconds of one metronome step. PrepareTrack sets it to half a beat.
    /// </summary>
    private float m_fBeatTime = 0.5f;
    private int m_nBeatMod = 1;
    private bool m_bVersionWithTempo = false;
    private bool intervalsMode = false;

    /// <summary>
    /// Scratch vector shared by every particle spawn. Each use overwrites it, so a spawn takes
    /// whatever position was last written into it.
    /// </summary>
    private Vector3 m_vecTmp = new Vector3();

    /// <summary>
    /// Only ClearGrid reads or writes this array.
    /// </summary>
    private GameObject[] arrGridObjects;
    /// <summary>
    /// At most one touch particle exists at a time, because SetTouchParticle destroys the previous
    /// one first.
    /// </summary>
    private GameObject touchParticleObject = null;
    /// <summary>
    /// Switched off while the rocket selection screen is open, and back on when it closes.
    /// </summary>
    private bool _tapInputAllowed = true;

    /// <summary>
    /// Direction of the step from the current note to the next one: -1, 0 or +1, or Int32.MaxValue
    /// when the current note is the last. For example, indices 5 then 9 give Clamp(4) = 1.
    /// </summary>
    public int NextToneRelativeHeight
    {
        get
        {
            var currentSoundIndex = m_CurrentMelody[m_nCurrentItem].m_nSoundIndex;
            if (m_nCurrentItem == m_CurrentMelody.Count - 1) return Int32.MaxValue;
            var nextSoundIndex = m_CurrentMelody[m_nCurrentItem + 1].m_nSoundIndex;
            return Mathf.Clamp(nextSoundIndex-currentSoundIndex,-1, 1);
        }
    }

    /// <summary>
    /// Gives 0 until PrepareTrack has built the melody.
    /// </summary>
    public int NotesCount
    {
        get { return m_CurrentMelody != null ? m_CurrentMelody.Count : 0; }
    }

    /// <summary>
    /// True only when neither the intervals flag nor the tempo flag is set. Both of those flags can
    /// be set together.
    /// </summary>
    public bool IsBasicMode
    {
        get { return !intervalsMode && !IsRythmMode; }
    }

    public bool IsRythmMode
    {
        get { return m_bVersionWithTempo; }
    }

    public bool IsIntervalsMode
    {
        get { return intervalsMode; }
    }

    public HudCanvasScript HudCanvasScript
    {
        // Looks up the first HudCanvasScript in the scene on first access and caches it.
        get { return _hudCanvasScript ?? (_hudCanvasScript = FindObjectOfType<HudCanvasScript>()); }
    }

    private HudCanvasScript _hudCanvasScript;

    /// <summary>
    /// AutoPlayStarted is raised by StartAuto and AutoPlayEnded by StartReady.
    /// </summary>
    public event Action AutoPlayStarted;
    public event Action AutoPlayEnded;
    public event Action<GameModeType> GameModeChanged;
    /// <summary>
    /// UserTap gets the raw tap before routing. UserTapped gets it afterwards, with x passed
    /// through OffsetTouchPositionX.
    /// </summary>
    public event Action<Vector2> UserTap;
    public event Action<Vector2> UserTapped;

    #region MonoBehaviour API

    /// <summary>
    /// Sets the singleton before anything else and loads the tap windows. Those windows must exist
    /// before any interval tap is judged.
    /// </summary>
    protected override void Awake()
    {
        Instance = this;

        if (GameplayCamera == null)
        {
            GameplayCamera = Camera.main;
        }

        LoadDataFromXML();
    }

    // Use this for initialization
    void Start()
    {
        // The mode flags are copied from GameData once. Afterwards only ChangeMetronome updates
        // the metronome type here.
        m_nMetronomeType = GameData.m_nMetronomeType;
        m_bVersionWithTempo = GameData.m_bTempoVersion;
        intervalsMode = GameData.m_bIntervalVersion;
        touchParticleObject = null;
        // Keeps the selected instrument preloaded when the character changes. OnDestroy removes
        // this handler.
        GameData.CharacterChanged += OnCharacterChanged;
        PrepareTrack();
        GameplayAudioManager.Instance.PreloadInstrument(GameData.GetSelectedInstrument());
        // Levels 25 and 50 clear the new-pack flag for slot 0 or slot 1 of the selected galaxy.
        if (GameData.SelectedLevel == 25)
        {
            GameData.ClearNewPackLevel(GameData.SelectedGalaxy, 0);
        }
        else if (GameData.SelectedLevel == 50)
        {
            GameData.ClearNewPackLevel(GameData.SelectedGalaxy, 1);
        }
        // Runs last, because StartIntro reads the melody size that PrepareTrack has just filled.
        StartIntro();
    }

    private void OnCharacterChanged(int i)
    {
        GameplayAudioManager.Instance.PreloadInstrument(GameData.GetSelectedInstrument());
    }

    private void OnDestroy()
    {
        GameData.CharacterChanged -= OnCharacterChanged;
    }

    #endregion

    #region Initialization methods

    /// <summary>
    /// Loads "Midi/" plus the song's file name, reads its tempo, picks the melody track, and turns
    /// that track's Note On events into m_CurrentMelody with times in seconds. It then transposes
    /// the melody and, in the tempo version, takes the beat length from the first two notes.
    /// </summary>
    private void PrepareTrack()
    {
        var song = new MidiFile("Midi/" + GameData.CurrentSongData.FileName);

        //Extract the tempo from the song.
        var bpm = 120.0f;
        // Only track 0 is searched for the Set Tempo meta event. Without one, bpm stays at 120.
        for (var i = 0; i < song.Tracks[0].MidiEvents.Length; i++)
        {
            if (song.Tracks[0].MidiEvents[i].Command == 0xff) //The 0xff command indicates it's probably a meta event.
            {
                var metaEvent = song.Tracks[0].MidiEvents[i] as MetaNumberEvent;
                if (metaEvent != null && metaEvent.MetaStatus == 0x51)
                {
                    //We're sure it's the tempo event. Now we need to calc the bpm.
                    var tempoVal = metaEvent.Value;
                    // The MIDI tempo value is microseconds per quarter note, so 500000 gives 120
                    // bpm.
                    bpm = 60000000.0f / tempoVal; //Microseconds in minute divided by tempo. 
                    break;
                }
            }
        }

        // The melody track is the first track that holds any Note On (0x90) event.
        var activeTrack = -1;
        //Find the active track in the song.
        for (var i = 0; i < song.Tracks.Length; i++)
        {
            //Just find the first track that has a NoteOn command. That will be our melody track.
            for (var j = 0; j < song.Tracks[i].MidiEvents.Length; j++)
            {
                if (song.Tracks[i].MidiEvents[j].Command == 0x90)
                {
                    activeTrack = i;
                    break;
                }
            }
            if (activeTrack >= 0)
            {
                break;
            }
        }

        m_CurrentMelody = new List<SoundItemData>();

        //Extract the given tempo factor and beat time.
        GameData.m_fTempoFactor = 60000.0f / (bpm * song.Division) / 1000.0f;
        // Seconds per beat, 0.5 s at 120 bpm. It is then halved to 0.25 s with a mod of 2, so
        // UpdateMetronome signals on every second step, once per beat.
        m_fBeatTime = (60000.0f / (bpm) / 1000.0f);
        //Assume that on setting a beat is twice as long as the tick time of MIDI.
        m_fBeatTime *= 0.5f;
        m_nBeatMod = 2;

        //Find the first non-zero note on the track.
        var firstNonZeroIndex = -1;
        // Accumulation starts at the first Note On, so the delta times of earlier events are
        // dropped. The first note's time is only its own delta.
        for (var j = 0; j < song.Tracks[activeTrack].MidiEvents.Length; j++)
        {
            if (song.Tracks[activeTrack].MidiEvents[j].Command == 0x90)
            {
                firstNonZeroIndex = j;
                break;
            }
        }

        //Extract all notes, ignoring Off commands.
        var ticksNow = 0;
        // Every event adds its delta ticks, but only Note On events add a note. Note Off and meta
        // events only move time forward.
        for (var j = firstNonZeroIndex; j < song.Tracks[activeTrack].MidiEvents.Length; j++)
        {
            ticksNow += song.Tracks[activeTrack].MidiEvents[j].DeltaTime;

            if (song.Tracks[activeTrack].MidiEvents[j].Command == 0x90) //Note on command.
            {
                var noteVal = song.Tracks[activeTrack].MidiEvents[j].Data1;
                // Data1 is the MIDI note number. The time is the absolute tick count converted to
                // seconds.
                AddSound(noteVal, GameData.m_fTempoFactor * ticksNow);
            }
        }

        // The return value is not used here. Playback works on the shifted indices either way.
        TransposeTo25Tones();

        //If the selected version has tempo - read the beat time and Mod from the melody track.
        //Only for the Medium version.
        if (m_bVersionWithTempo)
        {
            // Tick times of the first and second Note On events.
            int t1 = -1;
            int t2 = -1;

            ticksNow = 0;

            // This only logs. Processing carries on whatever the track count is.
            if (song.Tracks.Length <= 1)
                UnityEngine.Debug.LogError("Current song probably has only one track, please check the midi file.");

            for (var j = firstNonZeroIndex; j < song.Tracks[activeTrack].MidiEvents.Length; j++)
            {
                ticksNow += song.Tracks[activeTrack].MidiEvents[j].DeltaTime;
                if (song.Tracks[activeTrack].MidiEvents[j].Command == 0x90)
                {
                    if (t1 < 0)
                        t1 = ticksNow;
                    else
                    if (t2 < 0)
                    {
                        t2 = ticksNow;
                        break;
                    }
                }
            }

            // Used only when the track has at least two Note On events. Otherwise the beat derived
            // from bpm above stays.
            if (t1 >= 0 && t2 >= 0)
            {
                /*
                 * We assume that the time of the beat is twice as long as the 
                 * time scale of the track, hence halving the m_fBeatTime value.
                 * Of course, we also assume that beat Mod will have to be equal to 2.
                 */
                m_fBeatTime = (t2 - t1) * GameData.m_fTempoFactor;
                // The step is half the gap between the first two notes. For example, a gap of 480
                // ticks at 0.00104 s per tick is 0.5 s, so the step is 0.25 s.
                m_fBeatTime *= 0.5f;
                m_nBeatMod = 2;
            }
        }
    }

    /// <summary>
    /// Setup the properly readable tresholds from the XML;
    /// </summary>
    private void LoadDataFromXML()
    {
        // GameData.Load supplies nrOfTresholds and tresholdsSize. Window i runs from the sum of
        // the sizes before it to that sum plus its own size, so sizes 0.02, 0.03, 0.03 give [0,
        // 0.02], [0.02, 0.05] and [0.05, 0.08]. The arrays are indexed by interval size, so they
        // need an entry for every interval the melody uses.
        GameData.Load();
        minToneTapDist = new float[GameData.nrOfTresholds];
        maxToneTapDist = new float[GameData.nrOfTresholds];
        for (int i = 0; i < GameData.nrOfTresholds; i++)
        {
            if (i == 0)
            {
                minToneTapDist[i] = 0.0f;
                maxToneTapDist[i] = GameData.tresholdsSize[i];
            }
            else
            {
                minToneTapDist[i] = maxToneTapDist[i - 1];
                maxToneTapDist[i] = minToneTapDist[i] + GameData.tresholdsSize[i];
            }
        }
    }
    #endregion

    #region Particle system

    /// <summary>
    /// Puts the touch particle at the tap's x, halfway up the screen, converted to world space with
    /// z forced to 6.
    /// </summary>
    public void SetTouchParticle(float touchPosX)
    {
        StopTouchParticle();
        m_vecTmp.x = touchPosX;
        m_vecTmp.y = Screen.height / 2;
        m_vecTmp.z = 0.0f;
        m_vecTmp = GameplayCamera.ScreenToWorldPoint(m_vecTmp);
        m_vecTmp.z = 6.0f;
        touchParticleObject = Instantiate(_touchParticlePrefab, m_vecTmp, Quaternion.identity) as GameObject;
    }

    /// <summary>
    /// Safe to call when no touch particle exists. StartIntro, StartReady and the final taps all
    /// call it.
    /// </summary>
    public void StopTouchParticle()
    {
        if (touchParticleObject != null)
        {
            DestroyObject(touchParticleObject);
            touchParticleObject = null;
        }
    }
    #endregion

    #region Touch logic

    /// <summary>
    /// Taps at or above 85% of the screen height are dropped; Unity mouse y counts up from the
    /// bottom. A tap during Auto cuts playback short and plays the NowYou sound, and during Intro
    /// it goes straight to waiting. While waiting it starts the user's turn, and during UserTaps it
    /// is judged. In Finish or Paused only the two events are raised.
    /// </summary>
    private void OnTouchEvent(float x, float y)
    {
        if (!GameData.m_bInteractiveGamePlay || IgnoreTaps)
            return;

        // For example, with a height of 1000 only taps with y below 850 get past here.
        if (y < 0.85f * Screen.height)
        {
            if (UserTap != null)
                UserTap(new Vector2(x, y));

            if (IgnoreTaps)
            {
                TapType = TapType.Ignored;
            }
            else if (CurrentGameMode == GameModeType.Auto)
            {
                GameplayAudioManager.Instance.PlaySound(GameplaySoundType.NowYou);
                TapType = TapType.Undetermined;
                StartReady();
            }
            else if (CurrentGameMode == GameModeType.Intro)
            {
                TapType = TapType.Undetermined;
                StartReady();
            }
            else if (CurrentGameMode == GameModeType.WaitingForUser)
            {
                // The first tap is always correct for pitch. Its position becomes the reference
                // for the next tap.
                TapType = TapType.FirstCorrect;
                var offsetX = OffsetTouchPositionX(x);
                StartUser(offsetX, y);
                LastTapPosition = offsetX;
            }
            else if (CurrentGameMode == GameModeType.UserTaps)
            {
                UserTapEvent(x, y);
                // Updated only after UserTapEvent, because the judging must measure from the
                // previous tap's position.
                if (!Application.isEditor || !IgnoreTapsCounting)
                    LastTapPosition = OffsetTouchPositionX(x);
            }

            if (UserTapped != null)
                UserTapped(new Vector2(OffsetTouchPositionX(x), y));
        }
    }

    /// <summary>
    /// For example, width 1000 and tolerance 40 clamp x into [80, 920]. When clamping is off, x is
    /// returned unchanged.
    /// </summary>
    public float OffsetTouchPositionX(float posX)
    {
        if (ClampTouchPosition)
            posX = Mathf.Clamp(posX, _sameToneTolerance*2, Screen.width - _sameToneTolerance*2);

        return  posX;
    }

    #endregion

    #region Notation

    /// <summary>
    /// Cycles Sound, Visual, None and back to Sound. The value is also written to GameData, so it
    /// carries over.
    /// </summary>
    public void ChangeMetronome()
    {
        GameData.m_nMetronomeType += 1;
        GameData.m_nMetronomeType = GameData.m_nMetronomeType % 3;
        m_nMetronomeType = GameData.m_nMetronomeType;
    }

    public int GetMetronomeType()
    {
        return m_nMetronomeType;
    }

    #endregion

    #region Music track logic


    /// <summary>
    /// The first note's gap equals its absolute time, so auto playback waits that long before the
    /// first tone. For example, times 0.5, 1.0 and 1.75 give gaps of 0.5, 0.5 and 0.75.
    /// </summary>
    private void AddSound(int nSoundIndex, float fTime)
    {
        SoundItemData soundDataNow = new SoundItemData(nSoundIndex, fTime);
        if (m_CurrentMelody.Count == 0)
        {
            soundDataNow.m_fTimeFromPrev = soundDataNow.m_fTime;
            m_CurrentMelody.Add(soundDataNow);
        }
        else
        {
            soundDataNow.m_fTimeFromPrev = soundDataNow.m_fTime - m_CurrentMelody[m_CurrentMelody.Count - 1].m_fTime;
            m_CurrentMelody.Add(soundDataNow);
        }
    }

    /// <summary>
    /// Shifts the whole melody down by whole octaves, so the lowest note lands in 0 to 11. For
    /// example, a range of 62 to 76 has offset 5 × 12 = 60 and becomes 2 to 16. If the range is
    /// wider than 24 semitones it logs, returns 0 and shifts nothing; otherwise it returns 1.
    /// </summary>
    private int TransposeTo25Tones()
    {
        //Wyliczamy zakres nut.
        int nMelodyMin = 200; //25 tonow to 24 skoki = 2 oktawy.
        int nMelodyMax = -1;
        int nMelodySize = m_CurrentMelody.Count;

        for (int i = 0; i < nMelodySize; ++i)
        {
            int nNow = m_CurrentMelody[i].m_nSoundIndex;
            if (nNow < nMelodyMin)
                nMelodyMin = nNow;
            if (nNow > nMelodyMax)
                nMelodyMax = nNow;
        }

        if (nMelodyMax - nMelodyMin > 24)
        {
            UnityEngine.Debug.LogError("ZBYT DUZA ROZPIETOSC TONOW (WIECEJ NIZ 2 OKTAWY) !!!!!!!!");
            return 0;
        }

        //Modyfikujemy wszystko o taka oktawe zeby nam nie przekroczyc 25 tonow.
        int nOctaveMul = nMelodyMin / 12;
        // Integer division rounds down to whole octaves, so the relative intervals never change.
        int nOffset = nOctaveMul * 12;
        for (int i = 0; i < nMelodySize; ++i)
            m_CurrentMelody[i].m_nSoundIndex -= nOffset;

        //Sprawdzamy ile es-ow i os-ow nam wyszlo.
        int nSharpsCounter = 0;
        for (int i = 0; i < nMelodySize; ++i)
        {
            // The +1 lines the 0-based index up with the 1-based eSound constants.
            int nNow = m_CurrentMelody[i].m_nSoundIndex + 1;
            if (nNow == eSound_Cis || nNow == eSound_Dis || nNow == eSound_Fis || nNow == eSound_Gis || nNow == eSound_Ais
                || nNow == eSound_Cis2 || nNow == eSound_Dis2 || nNow == eSound_Fis2 || nNow == eSound_Gis2 || nNow == eSound_Ais2)
                nSharpsCounter++;
        }

        return 1;
    }

    /// <summary>
    /// Marks every note approved again. BadSoundEvent clears the flag for each note the user
    /// misses.
    /// </summary>
    public void ResetTrack()
    {
        for (int i = 0; i < m_CurrentMelody.Count; ++i)
            m_CurrentMelody[i].m_bApproved = true;
    }

    #endregion

    #region Intro

    /// <summary>
    /// Resets the timers, particles, approval flags and GameData counters for a new attempt. In the
    /// tempo version it also restarts the beat counter.
    /// </summary>
    public void StartIntro()
    {
        SwitchGameMode(GameModeType.Intro);

        m_fCurrentItemTime = 0.0f;
        m_nCurrentItem = 0;

        StopTouchParticle();
        DestroyParticles();

        ResetTrack();

        // Sets the totals and counters that are read through GameData.
        GameData.m_bInteractiveGamePlay = true;
        GameData.m_nSoundsSize = m_CurrentMelody.Count;
        GameData.m_nGoodSounds = 0;
        GameData.m_nCurrentSound = 0;


        if (m_bVersionWithTempo)
        {
            m_nBitCounter = 1;
            m_fCurrentBeatTime = 0.0f;
        }
    }

    /// <summary>
    /// Fires its panel call once, on the frame where the timer crosses 0.3 s: the previous value is
    /// below 0.3 and the new one is at least 0.3. For example, 0.28 to 0.30 fires and 0.30 to 0.32
    /// does not. After 1 s it starts auto play.
    /// </summary>
    private void UpdateIntro()
    {
        m_fCurrentItemTime += Time.deltaTime;
        if (m_fCurrentItemTime - Time.deltaTime < 0.3f && m_fCurrentItemTime >= 0.3f)
        {
            if (GenericPanel.CurrentPanel != null)
                GenericPanel.CurrentPanel.OnExternalMethod(1);
        }
        if (m_fCurrentItemTime > 1.0f)
            StartAuto();
    }
    #endregion
    #region Auto
    /// <summary>
    /// Restarts auto playback from the first note and raises AutoPlayStarted. In the tempo version
    /// it also resets the beat phase.
    /// </summary>
    public void StartAuto()
    {
        SwitchGameMode(GameModeType.Auto);

        _autoPlayCurrentSound = 0;
        m_fCurrentItemTime = 0.0f;
        _autoModeDone = false;
        GameData.m_nCurrentSound = 0;
        if (AutoPlayStarted != null)
            AutoPlayStarted();

        // When time is stopped, both timers start at -0.25 s. Once time runs, the first note and
        // the first step each wait an extra quarter second.
        if (Time.timeScale <= Single.Epsilon)
        {
            m_fCurrentBeatTime = m_fCurrentItemTime = -0.25f;
        }

        // The visual metronome draws its first mark at once, while the sound metronome plays
        // nothing here. The counter restarts at 1, so with a mod of 2 the first step is silent and
        // the second one signals.
        if (m_bVersionWithTempo && Time.timeScale > 0.0f)
        {
            if (m_nMetronomeType == eMetronome_Sound)
            {
            }
            else
                if (m_nMetronomeType == eMetronome_Visual)
                {
                    //Robimy tutaj podnoszoną kreskę (w tle).
                    m_vecTmp.x = Screen.width / 2;
                    m_vecTmp.y = Screen.height / 5;
                    m_vecTmp.z = 0.0f;
                    m_vecTmp = GameplayCamera.ScreenToWorldPoint(m_vecTmp);
                    m_vecTmp.z = 18.0f;
                    GameObject vert = Instantiate(_metronomeParticlePrefab, m_vecTmp, Quaternion.identity) as GameObject;
                    DestroyObject(vert, 2.0f);
                }

            m_nBitCounter = 1;
            m_fCurrentBeatTime = 0.0f;
        }
    }

    /// <summary>
    /// The timer counts from the last played note. When it reaches the next note's gap, the note
    /// plays and the timer goes to 0, so any overshoot is dropped. After the last note it sends
    /// panel code 2 on each step, then waits 0.5 s and calls StartReady.
    /// </summary>
    private void UpdateAuto()
    {
        m_fCurrentItemTime += Time.deltaTime;

        if (_autoPlayCurrentSound < m_CurrentMelody.Count)
        {
            if (m_fCurrentItemTime >= m_CurrentMelody[_autoPlayCurrentSound].m_fTimeFromPrev)
            {
                PlayTone(m_CurrentMelody[_autoPlayCurrentSound].m_nSoundIndex);
                m_fCurrentItemTime = 0.0f;
                _autoPlayCurrentSound++;
                GameData.m_nCurrentSound++;
                if (GenericPanel.CurrentPanel != null) GenericPanel.CurrentPanel.OnExternalMethod(10);
            }

            // The metronome only advances while notes remain to be played.
            UpdateMetronome();
        }
        else
        {
            // Resets the timer only once, so the 0.5 s wait is measured from the end of the
            // melody.
            if (!_autoModeDone)
            {
                _autoModeDone = true;
                m_fCurrentItemTime = 0.0f;
            }
            if (GenericPanel.CurrentPanel != null)
                GenericPanel.CurrentPanel.OnExternalMethod(2);

            if (m_fCurrentItemTime > 0.5f)
                StartReady();
        }
    }

    #region Metronome

    /// <summary>
    /// Signals on every step when the mod is 1, otherwise only when the counter is divisible by the
    /// mod. With a 0.25 s step and a mod of 2, counter 1 is silent at 0.25 s and counter 2 signals
    /// at 0.5 s, and so on. At most one step passes per call.
    /// </summary>
    private void UpdateMetronome()
    {
        if (!m_bVersionWithTempo)
            return;

        m_fCurrentBeatTime += Time.deltaTime;
        if (m_fCurrentBeatTime >= m_fBeatTime)
        {
            // The visual mark sits at the screen's horizontal centre, one fifth of the way up, at
            // world z 18. It is destroyed after 2 s.
            if (m_nBeatMod == 1)
            {
                if (m_nMetronomeType == eMetronome_Sound)
                {
                    GameplayAudioManager.Instance.PlaySound(GameplaySoundType.GoodMetronome);
                }
                else
                    if (m_nMetronomeType == eMetronome_Visual)
                    {
                        //Robimy tutaj podnoszoną kreskę (w tle).
                        m_vecTmp.x = Screen.width / 2;
                        m_vecTmp.y = Screen.height / 5;
                        m_vecTmp.z = 0.0f;
                        m_vecTmp = GameplayCamera.ScreenToWorldPoint(m_vecTmp);
                        m_vecTmp.z = 18.0f;
                        GameObject vert = Instantiate(_metronomeParticlePrefab, m_vecTmp, Quaternion.identity) as GameObject;
                        DestroyObject(vert, 2.0f);
                    }
            }
            else
            {
                //W tym wypadku ogólna zasada jest taka że burczymy dźwiękiem calla tylko na aktualnym beat'cie.
                if (m_nBitCounter % m_nBeatMod == 0)
                {
                    if (m_nMetronomeType == eMetronome_Sound)
                    {
                        GameplayAudioManager.Instance.PlaySound(GameplaySoundType.GoodMetronome);
                    }
                    else
                        if (m_nMetronomeType == eMetronome_Visual)
                        {
                            //Robimy tutaj podnoszoną kreskę (w tle).
                            m_vecTmp.x = Screen.width / 2;
                            m_vecTmp.y = Screen.height / 5;
                            m_vecTmp.z = 0.0f;
                            m_vecTmp = GameplayCamera.ScreenToWorldPoint(m_vecTmp);
                            m_vecTmp.z = 18.0f;
                            GameObject vert = Instantiate(_metronomeParticlePrefab, m_vecTmp, Quaternion.identity) as GameObject;
                            DestroyObject(vert, 2.0f);
                        }
                }
            }
            m_nBitCounter++;

            m_fCurrentBeatTime -= m_fBeatTime;
        }
    }
    #endregion

    #endregion

    #region Ready
    /// <summary>
    /// Enters WaitingForUser, clears all particles and resets the counters, then raises
    /// AutoPlayEnded. The beat phase is not reset, so the metronome keeps its timing from auto
    /// play.
    /// </summary>
    public void StartReady()
    {
        StopTouchParticle();
        DestroyParticles();

        //Tutaj zapala sie napis "No cie"
        SwitchGameMode(GameModeType.WaitingForUser);
        m_fCurrentItemTime = 0.0f;
        m_nCurrentItem = 0;
        _autoModeDone = false;
        GameData.m_nGoodSounds = 0;
        GameData.m_nCurrentSound = 0;
        if (GenericPanel.CurrentPanel != null) GenericPanel.CurrentPanel.OnExternalMethod(10);

        if (AutoPlayEnded != null)
            AutoPlayEnded();

    }

    /// <summary>
    /// Keeps the metronome running while waiting. Once, at 0.4 s, it sends panel codes 3 and 19
    /// unless the hint is suppressed.
    /// </summary>
    public void UpdateReady()
    {
        m_fCurrentItemTime += Time.deltaTime;

        if (m_bVersionWithTempo)
            UpdateMetronome();

        if (m_fCurrentItemTime - Time.deltaTime < 0.4f && m_fCurrentItemTime >= 0.4f)
        {
            //Puscic event na tym czasie zeby pokazac "Now you".
            if (!SuppressNowYouHint && GenericPanel.CurrentPanel != null)
            {
                GenericPanel.CurrentPanel.OnExternalMethod(3);
                GenericPanel.CurrentPanel.OnExternalMethod(19);
            }
        }
    }
    #endregion
    #region User
    /// <summary>
    /// Handles the first tap: it always plays the first note and counts it correct for pitch. In
    /// the tempo version the tap is judged only on its beat phase. It leaves m_nCurrentItem at 1
    /// and restarts the timer for the next tap.
    /// </summary>
    public void StartUser(float fPosX, float fPosY)
    {
        if (GenericPanel.CurrentPanel != null) GenericPanel.CurrentPanel.OnExternalMethod(2);

        SwitchGameMode(GameModeType.UserTaps);
        GameData.m_nGoodSounds = 0;
        GameData.m_nCurrentSound = 0;

        if (GenericPanel.CurrentPanel != null)
            GenericPanel.CurrentPanel.OnExternalMethod(10);

        m_nCurrentItem = 0;

        var isFirstToneCorrect = false;

        //Odtwarzamy ton i ustawiamy particle tonu nastepnego.
        if (intervalsMode == false)
        {
            PlayTone(m_CurrentMelody[m_nCurrentItem].m_nSoundIndex);
            GameData.m_nCurrentSound++;
            if (GenericPanel.CurrentPanel != null) GenericPanel.CurrentPanel.OnExternalMethod(10);
            isFirstToneCorrect = true;
        }
        else
        {
            isFirstToneCorrect = true;
            PlayTone(m_CurrentMelody[m_nCurrentItem].m_nSoundIndex);
            GameData.m_nCurrentSound++;
            if (GenericPanel.CurrentPanel != null) GenericPanel.CurrentPanel.OnExternalMethod(10);
        }

        // The touch particle appears only if more notes follow. With a one-note melody it is
        // removed instead.
        if (GameData.m_nCurrentSound < m_CurrentMelody.Count) { SetTouchParticle(fPosX); }
        else { StopTouchParticle(); }

        var isMetronomeCorrect = true;
        var isSingleTap = false;

        if (m_bVersionWithTempo)
        {
            if (m_nMetronomeType == eMetronome_Sound || m_nMetronomeType == eMetronome_Visual)
            {
                // With a mod of 1, a tap counts as on beat when it is within tolerance before the
                // next step, or within tolerance after the last one.
                if (m_nBeatMod == 1)
                {
                    float fDiff = Mathf.Abs(m_fCurrentBeatTime - m_fBeatTime);

                    if (fDiff < _metronomeOffRythmTolerance || m_fCurrentBeatTime < _metronomeOffRythmTolerance)
                        isSingleTap = true;
                }
                else
                {
                    // With a mod of 2, a tap just before the next step counts only when the
                    // counter is even, while a tap just after the last step counts in any case.
                    // For example, with a 0.5 s step and 0.15 tolerance: phase 0.4 with an even
                    // counter gives a diff of 0.1, on beat. Phase 0.3 gives a diff of 0.2 and is
                    // not under 0.15, so it is off beat.
                    float fDiff = Mathf.Abs(m_fCurrentBeatTime - m_fBeatTime);

                    if (m_nBitCounter % 2 == 0 && fDiff < _metronomeOffRythmTolerance)
                        isSingleTap = true;
                    else
                        if (m_fCurrentBeatTime < _metronomeOffRythmTolerance)
                            isSingleTap = true;
                }

                if (isMetronomeCorrect && isSingleTap)
                {
                    if (m_bVersionWithTempo)
                    {
                        // Tempo particles here use m_vecTmp as it stands, before it is set to the
                        // tap position further down.
                        GameObject goodParticle = Instantiate(_tempoGoodParticlePrefab, m_vecTmp, Quaternion.identity) as GameObject;
                        if (goodParticle != null)
                        {
                            DestroyObject(goodParticle, 2.0f);
                        }
                    }
                }
                else
                {
                    //Burcz? i ruszaj?ce si? fale zielone na maksa.
                    BadSoundEvent();

                    // An off-beat first tap marks the note unapproved and plays the bad metronome
                    // sound.
                    GameplayAudioManager.Instance.PlaySound(GameplaySoundType.BadMetronome);

                    GameObject badParticle = Instantiate(_tempoBadParticlePrefab, m_vecTmp, Quaternion.identity) as GameObject;
                    if (badParticle != null)
                    {
                        DestroyObject(badParticle, 2.0f);
                    }
                }
            }
            else
            {
                // With no metronome the first tap is always on beat. The beat phase restarts at
                // this tap, so the user sets the beat.
                isSingleTap = true;

                if (isMetronomeCorrect && isSingleTap)
                {
                    GameObject tempoGoodParticle = Instantiate(_tempoGoodParticlePrefab, m_vecTmp, Quaternion.identity) as GameObject;
                    if (tempoGoodParticle != null)
                    {
                        DestroyObject(tempoGoodParticle, 2.0f);
                    }
                }

                m_nBitCounter = 1;
                m_fCurrentBeatTime = 0.0f;
            }
        }
        else
            isSingleTap = true;

        // Judgement particles appear at the tap's x, halfway up the screen, at world z 8.
        m_vecTmp.x = fPosX;
        m_vecTmp.y = Screen.height / 2;
        m_vecTmp.z = 0.0f;
        m_vecTmp = GameplayCamera.ScreenToWorldPoint(m_vecTmp);
        m_vecTmp.z = 8.0f;

        if (isFirstToneCorrect)
        {
            GameObject goodParticle = Instantiate(_genericGoodParticlePrefab, m_vecTmp, Quaternion.identity) as GameObject;
            DestroyObject(goodParticle, 2.0f);
            if (intervalsMode)
            {
                IntervalParticleBehaviour intervalParticle = Instantiate(_intervalParticleBehaviourPrefab, m_vecTmp, Quaternion.identity) as IntervalParticleBehaviour;
                // NaN marks an exact hit, unlike the ratio passed for a near miss in UserTapEvent.
                intervalParticle.InitializeParticle(Single.NaN);
                DestroyObject(intervalParticle.gameObject, 2.0f);

            }
        }

        // Counted as good only when the rhythm check passed as well.
        if (isFirstToneCorrect && isSingleTap)
            GameData.m_nGoodSounds++;

        if (GenericPanel.CurrentPanel != null) GenericPanel.CurrentPanel.OnExternalMethod(10);

        // Moves on to note index 1, so UserTapEvent always has a previous note to compare with.
        m_nCurrentItem++;
        m_fCurrentItemTime = 0.0f;
    }

    private void UpdateUser()
    {
        // The timer measures the time since the last tap, and UserTapEvent compares it with the
        // note's expected gap.
        m_fCurrentItemTime += Time.deltaTime;
        if (m_nCurrentItem <= m_CurrentMelody.Count + 1)
            UpdateMetronome();
    }

    #endregion

    #region Grid
    /// <summary>
    /// Destroys any remaining grid objects and drops the array. Safe to call when no grid exists.
    /// </summary>
    private void ClearGrid()
    {
        if (arrGridObjects == null)
            return;
        for (int i = 0; i < arrGridObjects.Length; ++i)
        {
            if (arrGridObjects[i] != null)
            {
                DestroyObject(arrGridObjects[i]);
                arrGridObjects[i] = null;
            }

        }
        arrGridObjects = null;
    }

    #endregion

    #region User Taps
    private int _currentPlayedIndex;
    /// <summary>
    /// Index of the next note in auto playback. It is separate from m_nCurrentItem, which tracks
    /// the user's taps.
    /// </summary>
    private int _autoPlayCurrentSound;
    private bool _autoModeDone;

    //To jest MEGA WAZNE - TU SIE WSZYSTKO ROZGRYWA!!!
    private void UserTapEvent(float fPosX, float fPosY)
    {
        // Judges one tap on three separate checks: pitch direction or distance
        // (bIsToneTapCorrect), time since the previous tap against the note's gap
        // (bIsMetronomeCorrect), and beat phase (bIsSingleTap). Only a tap that passes all three
        // counts as good. Any failure marks the note unapproved through BadSoundEvent.
        bool bIsToneTapCorrect = false;
        float fCenterOfMatchingTap = 0;

        // Pixel distance from the previous tap, which is measured before LastTapPosition is
        // updated.
        float tapPositionDifference = Mathf.Abs(fPosX - LastTapPosition);
        int lastSoundIndex = m_CurrentMelody[m_nCurrentItem - 1].m_nSoundIndex;
        int newSoundIndex = m_CurrentMelody[m_nCurrentItem].m_nSoundIndex;

        // Intervals mode: the tap must land in the window for this interval size. The window is a
        // band of screen-width fractions placed on the side of the previous tap that matches the
        // melody's direction.
        if (IsIntervalsMode)
        {
            var intervalLength = Mathf.Abs(newSoundIndex - lastSoundIndex);

            float tapDistanceMinRange = minToneTapDist[intervalLength]; //tap distnaces, floats from 0.0 to 0.05
            float tapDistanceMaxRange = maxToneTapDist[intervalLength];

            // For example, a 60 px move on a 1000 px screen gives 0.06.
            float realTapDistance = tapPositionDifference / Screen.width; //float from 0.0 to 0.2

            // Inside the band, the tap is correct if it moved in the melody's direction, or in
            // either direction when the note repeats. Mathf.Sign(0) is 1, so for a repeated note
            // the centre lies to the right.
            if (realTapDistance >= tapDistanceMinRange && realTapDistance <= tapDistanceMaxRange)
            {
                if (newSoundIndex > lastSoundIndex && fPosX > LastTapPosition)
                    bIsToneTapCorrect = true;
                else if (newSoundIndex < lastSoundIndex && fPosX < LastTapPosition)
                    bIsToneTapCorrect = true;
                if (newSoundIndex == lastSoundIndex) //gdy nie wiemy czy nie bedzie 1 na 1 - i dajemy szanse samemu
                    bIsToneTapCorrect = true;
                // The window's centre on the melody's side, for the correct-position hint.
                fCenterOfMatchingTap = LastTapPosition + Mathf.Sign(newSoundIndex - lastSoundIndex) * (tapDistanceMinRange + tapDistanceMaxRange) / 2 * Screen.width;
            }
            else
            {
                // Outside the band, the window grows by half of whatever is left of maxErrorMargin
                // after the band's width, and never by less than 0. For example, a margin of 0.08
                // and a band of 0.02 to 0.05 (width 0.03) add 0.025.
                float fAllowedMarginError = (GameData.maxErrorMargin - (tapDistanceMaxRange - tapDistanceMinRange)) / 2;

                if (fAllowedMarginError < 0)
                    fAllowedMarginError = 0;

                // An interval of exactly 1 only raises the upper bound. Any other size, including
                // 0, widens both bounds.
                if (Mathf.Abs(newSoundIndex - lastSoundIndex) == 1) //Same or 2 seconds
                    tapDistanceMaxRange = tapDistanceMaxRange + fAllowedMarginError;
                else //3 or more 
                {
                    tapDistanceMinRange = tapDistanceMinRange - fAllowedMarginError;
                    tapDistanceMaxRange = tapDistanceMaxRange + fAllowedMarginError;
                }

                // A rising note puts the widened window to the right of the previous tap; any
                // other step puts it to the left. For example, previous tap 400, width 1000,
                // window 0.02 to 0.075: [420, 475], where a tap at 460 is correct and the centre
                // is 447.5.
                if (newSoundIndex > lastSoundIndex)
                {
                    float fPosLo = LastTapPosition + (tapDistanceMinRange * Screen.width);
                    float fPosHi = LastTapPosition + (tapDistanceMaxRange * Screen.width);
                    if (fPosX >= fPosLo && fPosX <= fPosHi)
                        bIsToneTapCorrect = true;
                    fCenterOfMatchingTap = (fPosLo + fPosHi) / 2f;
                }
                else
                {
                    float fPosLo = LastTapPosition - (tapDistanceMaxRange * Screen.width);
                    float fPosHi = LastTapPosition - (tapDistanceMinRange * Screen.width);

                    if (fPosX >= fPosLo && fPosX <= fPosHi)
                        bIsToneTapCorrect = true;
                    fCenterOfMatchingTap = (fPosLo + fPosHi) / 2f;
                }
            }

            // The correct note always plays. A wrong tap also plays the diverging bad tone over
            // it.
            PlayTone(m_CurrentMelody[m_nCurrentItem].m_nSoundIndex);

            //Jesli ton jest guno to gramy nastepny normalnie, ostatnio znany jest pos bazowy.
            if (!bIsToneTapCorrect)
                PlayBadTone(m_CurrentMelody[m_nCurrentItem].m_nSoundIndex);
        }
        else
        {
            // Basic mode: a higher note needs a tap right of the previous one by more than the
            // tolerance, and a lower note the mirror case. A repeated note needs a tap within the
            // tolerance. For example, with tolerance 40 and previous tap 400, a higher note needs
            // x > 440.
            if (m_CurrentMelody[m_nCurrentItem].m_nSoundIndex > m_CurrentMelody[m_nCurrentItem - 1].m_nSoundIndex)
            {
                //Ton wyzej = powinien tapnac w pos.x wiekszy niz LastTapPosition ORAZ musi sie roznic o jakiego displaya!
                bIsToneTapCorrect = fPosX > LastTapPosition && tapPositionDifference > _sameToneTolerance;
            }
            else
            if (m_CurrentMelody[m_nCurrentItem].m_nSoundIndex < m_CurrentMelody[m_nCurrentItem - 1].m_nSoundIndex) //tone lower
            {
                //Ton nizej = powinien tapnac w pos.x mniejszy niz LastTapPosition ORAZ musi sie roznic o jakiego displaya!
                bIsToneTapCorrect = fPosX < LastTapPosition && tapPositionDifference > _sameToneTolerance;
            }
            else //tone same => same pos.x, with small difference
                bIsToneTapCorrect = tapPositionDifference < _sameToneTolerance;

            PlayTone(m_CurrentMelody[m_nCurrentItem].m_nSoundIndex);

            //Jesli ton jest guno to gramy nastepny normalnie, ostatnio znany jest pos bazowy.
            if (!bIsToneTapCorrect)
                PlayBadTone(m_CurrentMelody[m_nCurrentItem].m_nSoundIndex);
        }
        bool bIsMetronomeCorrect = false;
        bool bIsSingleTap = false;
        // Without tempo, both timing checks pass automatically.
        if (!m_bVersionWithTempo)
        {
            bIsMetronomeCorrect = true;
            bIsSingleTap = true;
        }
        else
        {
            // The time since the last tap must match the note's gap within tolerance. For example,
            // a 0.5 s gap tapped after 0.6 s gives a diff of 0.1, which is under 0.15 and passes.
            float fTimeDiff = Mathf.Abs(m_CurrentMelody[m_nCurrentItem].m_fTimeFromPrev - m_fCurrentItemTime);
            if (fTimeDiff < _metronomeOffRythmTolerance)
                bIsMetronomeCorrect = true;

            // The same beat-phase test as StartUser, except that with a mod of 2 the counter's
            // parity is not checked here.
            float fDiff = Mathf.Abs(m_fCurrentBeatTime - m_fBeatTime);
            if (m_nBeatMod == 1)
            {
                if (fDiff < _metronomeOffRythmTolerance || m_fCurrentBeatTime < _metronomeOffRythmTolerance)
                    bIsSingleTap = true;
            }
            else
            {
                if (fDiff < _metronomeOffRythmTolerance)
                    bIsSingleTap = true;
                else
                    if (m_fCurrentBeatTime < _metronomeOffRythmTolerance)
                        bIsSingleTap = true;
            }

            // With no metronome the beat phase is waived, but the gap check above still applies.
            if (m_nMetronomeType == eMetronome_None)
            {
                bIsSingleTap = true;
            }
        }

        // Feedback uses the possibly clamped x, while the judging above used the raw tap.
        float fCallPosX = OffsetTouchPositionX(fPosX);

        //Ustawiamy dla ostatniego tonu musimy ustawic particle next na OFF bo inaczej bedzie swiecil caly czas.
        if (GameData.m_nCurrentSound + 1 < m_CurrentMelody.Count) { SetTouchParticle(fCallPosX); }
        else { StopTouchParticle(); }

        //Robimy sprite nad calkami, propsujemy go odpowiednio.
        //Correct: ruszajace sie zielone calki i labelka.
        //Bad: ruszajace sie czerwone calki i labelka.
        m_vecTmp.x = fCallPosX;
        // Particles go at the clamped tap x, halfway up the screen, at world z 8.
        m_vecTmp.y = Screen.height / 2;
        m_vecTmp.z = 0.0f;
        m_vecTmp = GameplayCamera.ScreenToWorldPoint(m_vecTmp);
        m_vecTmp.z = 8.0f;

        // Right pitch: bad timing still shows the bad tempo particle and marks the note
        // unapproved. The pitch particle that follows depends on the mode.
        if (bIsToneTapCorrect)
        {
            if (bIsMetronomeCorrect && bIsSingleTap)
            {
                if (m_bVersionWithTempo)
                {
                    GameObject tempoGoodParticle = Instantiate(_tempoGoodParticlePrefab, m_vecTmp, Quaternion.identity) as GameObject;
                    if (tempoGoodParticle != null)
                    {
                        DestroyObject(tempoGoodParticle, 2.0f);
                    }
                }
            }
            else
            {
                //Burcz? i ruszaj?ce si? fale zielone na maksa z etykiet?, 
                //ta ikonka nie podlega odtworzeniu.
                BadSoundEvent();

                GameObject tempoBadParticle = Instantiate(_tempoBadParticlePrefab, m_vecTmp, Quaternion.identity) as GameObject;
                if (tempoBadParticle != null)
                {
                    DestroyObject(tempoBadParticle, 2.0f);
                }
            }

            if (IsIntervalsMode)
            {
                IntervalParticleBehaviour intervalParticle = Instantiate(_intervalParticleBehaviourPrefab, m_vecTmp, Quaternion.identity) as IntervalParticleBehaviour;
                intervalParticle.InitializeParticle(Single.NaN); 
                DestroyObject(intervalParticle.gameObject, 2.0f);
            }
            else
            {
                GameObject goodParticle = Instantiate(_genericGoodParticlePrefab, m_vecTmp, Quaternion.identity) as GameObject;
                DestroyObject(goodParticle, 2.0f);
            }
        } //massive else -> error.
        else
        {
            //Wiemy ze byl b³¹d, mo¿liwe ¿e czasowy.
            if (bIsMetronomeCorrect && bIsSingleTap)
            {
                // Wrong pitch: timing feedback is shown anyway. The good tempo particle appears
                // only in the tempo version; outside it both timing flags are always true.
                if (m_bVersionWithTempo)
                {
                    GameObject tempoGoodParticle = Instantiate(_tempoGoodParticlePrefab, m_vecTmp, Quaternion.identity) as GameObject;
                    if (tempoGoodParticle != null)
                    {
                        DestroyObject(tempoGoodParticle, 2.0f);
                    }
                }
            }
            else
            {
                GameObject badParticle = Instantiate(_tempoBadParticlePrefab, m_vecTmp, Quaternion.identity) as GameObject;
                if (badParticle != null)
                {
                    DestroyObject(badParticle, 2.0f);
                }
            }

            //Jeœli w interval mode i zmiana jest w dobr¹ stronê - rysujemy przestrzeñ b³êdu oraz œlad interwa³u od miejsca b³êdu.
            //"LastTapPosition" to miejsce klikniêcia poprzedniej nuty, "fPosX" to miejsce gdzie klikn¹³eœ najs³abszego interwa³u, "fCenterOfMatchingTap" to miejsce gdzie powinien kliknac.
            if (IsIntervalsMode)
            {
                // Right direction but outside the window: the interval particle gets a ratio,
                // above 1 for overshooting the centre and below 1 for falling short. Overshoot is
                // scaled by the distance from the centre to the screen edge, undershoot by the
                // distance from the previous tap to the centre. For example, rising, previous 400,
                // centre 450: a tap at 500 gives 1 + 50/550 ≈ 1.09, and a tap at 420 gives 1 -
                // 30/50 = 0.4.
                if ((newSoundIndex > lastSoundIndex && fPosX > LastTapPosition) ||
                    (newSoundIndex < lastSoundIndex && fPosX < LastTapPosition))
                {
                    IntervalParticleBehaviour intervalParticle = Instantiate(_intervalParticleBehaviourPrefab, m_vecTmp, Quaternion.identity) as IntervalParticleBehaviour;
                    DestroyObject(intervalParticle.gameObject, 2.0f);

                    float tapOffset = Mathf.Abs(fPosX - fCenterOfMatchingTap);

                    float screenDist;
                    float toneSpecCoeff;

                    if (newSoundIndex > lastSoundIndex)
                    {
                        if (fCenterOfMatchingTap < fPosX)
                        {
                            screenDist = Screen.width - fCenterOfMatchingTap;
                            toneSpecCoeff = (tapOffset / screenDist) + 1;
                        }
                        else
                        {
                            screenDist = fCenterOfMatchingTap - LastTapPosition;
                            toneSpecCoeff = 1 - (tapOffset / screenDist);
                        }
                    }
                    else
                    {
                        if (fCenterOfMatchingTap < fPosX)
                        {
                            screenDist = LastTapPosition - fCenterOfMatchingTap;
                            toneSpecCoeff = 1 - (tapOffset / screenDist);
                        }
                        else
                        {
                            // A falling overshoot is scaled by the centre's distance from the
                            // screen's left edge.
                            screenDist = fCenterOfMatchingTap;
                            toneSpecCoeff = (tapOffset / screenDist) + 1;
                        }
                    }

                    intervalParticle.InitializeParticle(toneSpecCoeff);
                }
                else
                {
                    // A tap in the wrong direction gets the generic bad particle instead.
                    GameObject badParticle = Instantiate(_genericBadParticlePrefab, m_vecTmp, Quaternion.identity) as GameObject;
                    DestroyObject(badParticle, 2.0f);
                }

                BadSoundEvent();

                // When enabled, a good particle also marks the centre of the window the tap should
                // have hit.
                if (GameData.m_bShowCorrect)
                {
                    m_vecTmp.x = fCenterOfMatchingTap;
                    m_vecTmp.y = Screen.height / 2;
                    m_vecTmp.z = 0.0f;
                    m_vecTmp = GameplayCamera.ScreenToWorldPoint(m_vecTmp);
                    m_vecTmp.z = 8.0f;

                    GameObject goodParticle = Instantiate(_genericGoodParticlePrefab, m_vecTmp, Quaternion.identity) as GameObject;
                    DestroyObject(goodParticle, 2.0f);
                }
            }
            else
            {
                // Basic mode: any wrong pitch gets the generic bad particle and marks the note
                // unapproved.
                GameObject badParticle = Instantiate(_genericBadParticlePrefab, m_vecTmp, Quaternion.identity) as GameObject;
                DestroyObject(badParticle, 2.0f);
                BadSoundEvent();
            }
        }

        // Reset after every tap, so the next gap is measured from tap to tap.
        m_fCurrentItemTime = 0.0f;

        // In the editor with IgnoreTapsCounting set, the same note stays current and can be
        // retried.
        if (!Application.isEditor || !IgnoreTapsCounting)
        { m_nCurrentItem++; }

        if (bIsMetronomeCorrect && bIsSingleTap && bIsToneTapCorrect)
            GameData.m_nGoodSounds++;

        // The sound counter always advances, even when m_nCurrentItem does not.
        GameData.m_nCurrentSound++;
        if (GenericPanel.CurrentPanel != null) GenericPanel.CurrentPanel.OnExternalMethod(10);

        // The round finishes once a tap has been judged for every note.
        if (m_nCurrentItem >= m_CurrentMelody.Count)
            StartFinish();
    }
    #endregion

    /// <summary>
    /// Sends panel code 2, if a panel is open.
    /// </summary>
    public void ClearDescriptions()
    {
        if (GenericPanel.CurrentPanel != null)
        {
            GenericPanel.CurrentPanel.OnExternalMethod(2);
        }
    }

    /// <summary>
    /// Removing the handler before adding it keeps repeated openings from subscribing it twice. Tap
    /// input stays off until the panel closes.
    /// </summary>
    public void CharacterSelectionOpened(SelectRocketScreen selectRocketScreen)
    {
        ToggleTapInput(false);
        selectRocketScreen.PanelClosed -= OnSelectRocketScreenPanelClosed;
        selectRocketScreen.PanelClosed += OnSelectRocketScreenPanelClosed;
    }

    /// <summary>
    /// Calls the HUD's OnRepeat, then allows taps again.
    /// </summary>
    private void OnSelectRocketScreenPanelClosed()
    {
        HudCanvasScript.OnRepeat();
        ToggleTapInput(true);
    }

    private void ToggleTapInput(bool newState)
    {
        _tapInputAllowed = newState;
    }

    /// <summary>
    /// For example, divergence 2: index 5 plays 3, and index 1 plays 3.
    /// </summary>
    private void PlayBadTone(int currentSoundIndex)
    {
        if(currentSoundIndex-_badSoundDivergence >= 0)
            PlayTone(currentSoundIndex - _badSoundDivergence);
        else
            PlayTone(currentSoundIndex + _badSoundDivergence);
    }

    public void PlayTone(int toneIndex)
    {
        GameplayAudioManager.Instance.PlayTone(toneIndex);
    }

    #region Finish
    /// <summary>
    /// Finish has no exit of its own. UpdateFinish only sends one panel call.
    /// </summary>
    public void StartFinish()
    {
        SwitchGameMode(GameModeType.Finish);

        m_fCurrentItemTime = 0.0f;
    }

    private void UpdateFinish()
    {
        // Sends panel code 5 once, on the step where the timer crosses 1.5 s.
        m_fCurrentItemTime += Time.deltaTime;
        if (m_fCurrentItemTime - Time.deltaTime < 1.5f && m_fCurrentItemTime >= 1.5f)
        {
            if (GenericPanel.CurrentPanel != null) GenericPanel.CurrentPanel.OnExternalMethod(5);
        }
    }
    #endregion

    /// <summary>
    /// Mode timers advance in FixedUpdate, where Time.deltaTime is the fixed step. In Paused
    /// nothing runs, so every timer stays where it was.
    /// </summary>
    void FixedUpdate()
    {
        switch (CurrentGameMode)
        {
            case GameModeType.Intro:                UpdateIntro();      break;
            case GameModeType.Auto:                 UpdateAuto();       break;
            case GameModeType.WaitingForUser:       UpdateReady();      break;
            case GameModeType.UserTaps:             UpdateUser();       break;
            case GameModeType.Finish:               UpdateFinish();     break;
            case GameModeType.Paused:                                   break;
        }
    }

    private void Update()
    {
        // Taps are polled once per frame from the left mouse button and passed on in screen
        // pixels.
        if (_tapInputAllowed && Input.GetMouseButtonDown(0))
        {
            OnTouchEvent(Input.mousePosition.x, Input.mousePosition.y);
        }
    }

    private void BadSoundEvent()
    {
        // Marks the note at m_nCurrentItem, which is the note being judged, because the index only
        // advances afterwards.
        m_CurrentMelody[m_nCurrentItem].m_bApproved = false;
    }

    /// <summary>
    /// Destroys all spawned particles.
    /// </summary>
    public void DestroyParticles()
    {
        // Finds every active DynamicParticleMarker in the scene and destroys its GameObject.
        DynamicParticleMarker[] particles = FindObjectsOfType<DynamicParticleMarker>();
        if(particles != null)
        {
            for (int i = 0; i < particles.Length; ++i)
            {
                DestroyObject(particles[i].gameObject);
            }
        }
    }

    private void SwitchGameMode(GameModeType newGameMode)
    {
        // The only path that raises GameModeChanged. PauseGameplay and ResumeGameplay write
        // CurrentGameMode directly, so they raise no event.
        CurrentGameMode = newGameMode;
        if (GameModeChanged != null)
        {
            GameModeChanged(CurrentGameMode);
        }
    }

    #region informational classes

    public int GetCurrentToneIndex()
    {
        return m_nCurrentItem;
    }

    public int GetMelodySize()
    {
        return m_CurrentMelody.Count;
    }

    public SoundItemData GetMelodyTone(int nIndex)
    {
        // Reads the melody list directly, with no bounds check of its own.
        return m_CurrentMelody[nIndex];
    }

    public int GetCurrentSoundIndex()
    {
        return m_CurrentMelody[m_nCurrentItem].m_nSoundIndex;
    }

    /// <summary>
    /// Returns the position along with the radius of the area triggered by the correct tap in such position.
    /// </summary>
    /// <returns></returns>
    public Vector3 GetNextCorrectTapPosition(out float radius)
    {
        // Returns the world-space centre where the next tap should land, with the radius in world
        // units through the out parameter. Outside pure intervals mode the centre lies one and a
        // half tolerances beyond the previous tap; for example, tolerance 40, previous 400 and a
        // higher note give 460 with a radius of 20 px.
        int lastSoundIndex = m_CurrentMelody[m_nCurrentItem - 1].m_nSoundIndex;
        int nextSoundIndex = m_CurrentMelody[m_nCurrentItem].m_nSoundIndex;

        Vector3 idealTapPosition = new Vector3(0, Screen.height / 2, 0);
        if (!intervalsMode || m_bVersionWithTempo)
        {
            radius = _sameToneTolerance / 2;
            if (lastSoundIndex < nextSoundIndex)
                idealTapPosition.x = LastTapPosition + _sameToneTolerance + radius;
            else if (lastSoundIndex > nextSoundIndex)
                idealTapPosition.x = LastTapPosition - _sameToneTolerance - radius;
            else
                idealTapPosition.x = LastTapPosition;
        }
        else
        {
            // In intervals mode without tempo, the radius is the full window width. For example, a
            // window of 0.02 to 0.05 on 1000 px gives a radius of 30 and a centre of 400 + 20 + 15
            // = 435 for a higher note.
            var relativeInterval = Mathf.Abs(nextSoundIndex - lastSoundIndex);
            var xTolerancyLeftScale = minToneTapDist[relativeInterval]*Screen.width; //internal range.
            var xTolerancyRightScale = maxToneTapDist[relativeInterval]*Screen.width;
            radius = xTolerancyRightScale - xTolerancyLeftScale;
            if (lastSoundIndex < nextSoundIndex)
                idealTapPosition.x = LastTapPosition + xTolerancyLeftScale + radius/2;
            else if (lastSoundIndex > nextSoundIndex)
                idealTapPosition.x = LastTapPosition - xTolerancyLeftScale - radius/2;
            else
                idealTapPosition.x = LastTapPosition;
        }

        // The pixel radius becomes a world distance by projecting a point that far to the right
        // and measuring the difference in world x.
        var areaMaxPos = idealTapPosition;
        areaMaxPos.x += radius;

        idealTapPosition = GameplayCamera.ScreenToWorldPoint(idealTapPosition);
        idealTapPosition.z = 0;
        areaMaxPos = GameplayCamera.ScreenToWorldPoint(areaMaxPos);
        radius = Math.Abs(areaMaxPos.x - idealTapPosition.x);

        return idealTapPosition;
    }

    public TapType IsCorrectTapPosition(float userTapX)
    {
        // Only classifies a tap and changes no state. Outside UserTaps, or without both a previous
        // and a current note, it returns FirstCorrect.
        if(m_nCurrentItem <=0 || m_nCurrentItem >= m_CurrentMelody.Count || CurrentGameMode != GameModeType.UserTaps)
            return TapType.FirstCorrect;
        TapType gameTapProcessingType;
        var currentSoundIndex = m_CurrentMelody[m_nCurrentItem].m_nSoundIndex;
        var lastSoundIndex = m_CurrentMelody[m_nCurrentItem-1].m_nSoundIndex;
        var intervalSize = currentSoundIndex - lastSoundIndex;
        float tapPositionDifference = Mathf.Abs(userTapX - LastTapPosition);

        if (IsBasicMode)
        {
            if (intervalSize > 0)
            {
                // For example, a higher note with the previous tap at 400 and tolerance 40: x >
                // 440 is HigherCorrect, 360 < x ≤ 440 is SameWrong, and lower is LowerWrong.
                if (userTapX > LastTapPosition + _sameToneTolerance)
                {
                    gameTapProcessingType = TapType.HigherCorrect;
                }
                else if (userTapX <= LastTapPosition + _sameToneTolerance && userTapX > LastTapPosition - _sameToneTolerance)
                {
                    gameTapProcessingType = TapType.SameWrong;
                }
                else
                {
                    gameTapProcessingType = TapType.LowerWrong;
                }
            }
            else if (intervalSize < 0)
            {
                if (userTapX < LastTapPosition - _sameToneTolerance)
                {
                    gameTapProcessingType = TapType.LowerCorrect;
                }
                else if (userTapX >= LastTapPosition - _sameToneTolerance && userTapX < LastTapPosition + _sameToneTolerance)
                {
                    gameTapProcessingType = TapType.SameWrong;
                }
                else
                {
                    gameTapProcessingType = TapType.HigherWrong;
                }
            }
            else
            {
                if (tapPositionDifference < _sameToneTolerance)
                {
                    gameTapProcessingType = TapType.SameCorrect;
                }
                else if (userTapX > LastTapPosition)
                {
                    gameTapProcessingType = TapType.HigherWrong;
                }
                else
                {
                    gameTapProcessingType = TapType.LowerWrong;
                }
            }
        }
        else
        {
            // Every mode other than basic, tempo without intervals included, uses the interval
            // windows here, without the error margin UserTapEvent adds. A tap outside the window
            // is classified by its side of the previous tap, with the tolerance as a dead zone.
            intervalSize = Math.Abs(intervalSize);
            var tapDistanceMinRange = minToneTapDist[intervalSize];//tap distnaces, floats from 0.0 to 0.05
            var tapDistanceMaxRange = maxToneTapDist[intervalSize];
            float rangeXMin, rangeXMax;
            if (currentSoundIndex > lastSoundIndex)
            {
                rangeXMin = LastTapPosition + (tapDistanceMinRange * Screen.width);
                rangeXMax = LastTapPosition + (tapDistanceMaxRange * Screen.width);
            }
            else
            {
                rangeXMin = LastTapPosition - (tapDistanceMaxRange * Screen.width);
                rangeXMax = LastTapPosition - (tapDistanceMinRange * Screen.width);
            }
            if (userTapX >= rangeXMin && userTapX <= rangeXMax)
            {
                //tapping position is correct = user found the correct area
                if (currentSoundIndex > lastSoundIndex)
                    gameTapProcessingType = TapType.HigherCorrect;
                else if (currentSoundIndex < lastSoundIndex)
                    gameTapProcessingType = TapType.LowerCorrect;
                else
                    gameTapProcessingType = TapType.SameCorrect;
            }
            else if (userTapX < LastTapPosition - _sameToneTolerance)
                gameTapProcessingType = TapType.LowerWrong;
            else if (userTapX >= LastTapPosition - _sameToneTolerance && userTapX < LastTapPosition + _sameToneTolerance)
                gameTapProcessingType = TapType.SameWrong;
            else
                gameTapProcessingType = TapType.HigherWrong;
        }
        return gameTapProcessingType;
    }

    private Vector3 ScreenXAxisToWorldXAxis(Vector3 screenPosition)
    {
        // Uses Camera.main rather than GameplayCamera. The input's y and z are copied back over
        // the result.
        Vector3 clickLocationWorldSpace = Camera.main.ScreenToWorldPoint(screenPosition);
        clickLocationWorldSpace.y = screenPosition.y;//for some mysterious reason the height is sometimes modified from the original, that's why we set it again here
        clickLocationWorldSpace.z = screenPosition.z;
        return clickLocationWorldSpace;
    }

    private float ScreenWidthToWorldWidth(float screenWidth)
    {
        // Returns the absolute world x of the given screen x at the bottom edge.
        var clickLocationWorldSpace = ScreenXAxisToWorldXAxis(new Vector3(screenWidth, 0, 0));
        return Math.Abs(clickLocationWorldSpace.x);
    }

    #endregion

    #region utilities

    //Hack to set this with revert functionality if necessary.
    private GameModeType _currentGameModeType;
    /// <summary>
    /// Hold the mode and the IgnoreTaps value saved by PauseGameplay, for ResumeGameplay to
    /// restore.
    /// </summary>
    private bool _currentTapIgnoreState;

    public void PauseGameplay()
    {
        // Saves the mode and the tap state, then freezes updates and taps. Calls must pair with
        // ResumeGameplay, because a second pause would save Paused over the real mode.
        _currentGameModeType = CurrentGameMode;
        CurrentGameMode = GameModeType.Paused;
        _currentTapIgnoreState = IgnoreTaps;
        IgnoreTaps = true;
    }

    public void ResumeGameplay()
    {
        // Restores exactly what PauseGameplay saved, without raising GameModeChanged.
        CurrentGameMode = _currentGameModeType;
        IgnoreTaps = _currentTapIgnoreState;
    }

    #endregion
}
