/*
 * Keeps the game's global state in static fields and saves it. Profiles, settings and the selected
 * profile are written to gamedata.dat under the persistent data path with BinaryFormatter.
 * WriteData and ReadData must use exactly the same fixed field order. Most level, galaxy,
 * instrument and pack-level calls look up the current profile and forward to it, returning a
 * default or doing nothing when no profile is selected. Load reads tuning values from params.xml
 * or falls back to built-in defaults. LoadSongsData builds the per-mode song tables from XML
 * resources and is triggered lazily by CurrentSongData.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.LocalizationSystem;
using UnityEngine;

using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml;

public class GameData
{
	// Constants
	public const int eMaxMode = 4;
	/// <summary>
	/// Number of levels per mode. With eMaxMode, it limits GetAllStars to 4 × 75 = 300 levels.
	/// </summary>
	public const int eMaxLevel = 75;
	public const int eMaxInstruments = 13;
	public const int MaximumNotesToFind = 675;

	public static int[] eStarsToUnlockGalaxy = { 0, 100, 200, 3000 };

    // Profile data
	private static List<ProfileData> m_ProfilesList = new List<ProfileData>();
	/// <summary>
	/// -1 means no profile is selected; any other value is an index into the profile list.
	/// </summary>
	public static int CurrentProfileIndex = -1;

	// Data
    public static SongData[][] SongsData;

	// Game data
	public static int m_nMainMenuStartScreen = 0;
	public static int m_nForcedLevel = 0;
	public static int SelectedGalaxy = 0;
	public static int SelectedLevel = 0;
    public static bool m_bTempoVersion = false;
    public static bool m_bIntervalVersion = false;
    public static float m_fTempoFactor = 1.0f;
    public static bool m_bInteractiveGamePlay = false;
    public static bool m_bChangeOffsetInIntervalVersion = true;
	public static int m_nMetronomeType = 2;
	public static float m_fMusicVolume = 1.0f;
	public static float m_fSoundVolume = 1.0f;
	/// <summary>
	/// AddProfile sets this to 1 around ProfileData.Reset and then restores it. Load's default path
	/// sets it to 0.
	/// </summary>
	public static int m_nUnlockAllLevels = 0;
    public static bool m_bShowCorrect = false;
	public static int m_nGridMode = 3;

	// Titles
	public static string[] titlesGalaxy1;
	public static string[] titlesGalaxy2;
	public static string[] titlesGalaxy3;
	public static string[] titlesGalaxy4;

	// Treshold size
	public static int m_nSoundsSize;
	public static int m_nGoodSounds;
	public static int m_nCurrentSound;
	/// <summary>
	/// Length of tresholdsSize; Load always sets the two together.
	/// </summary>
	public static int nrOfTresholds;
	public static float[] tresholdsSize;
	public static float maxErrorMargin;


    public static event Action<int> CharacterChanged;

    // private static  data
    private static string _currentLanguageName;

    #region Propertyes

    /// <summary>
    /// Falls back to the system language whenever the stored name is null or empty, so readers and
    /// WriteData always get a name.
    /// </summary>
    public static string CurrentLanguageName
    {
        get
        {
            if (string.IsNullOrEmpty(_currentLanguageName))
            {
                _currentLanguageName = LocalizationParameters.SystemLanguage;
            }
            return _currentLanguageName;
        }
        set { _currentLanguageName = value; }
    }

    public static bool IsLevelTutorial
    {
        get
        {
            // The tutorial levels are the first four levels of galaxy 0.
            return SelectedGalaxy == 0 && (SelectedLevel == 0 || SelectedLevel == 1 || SelectedLevel == 2 || SelectedLevel == 3);
        }
    }

    /// <summary>
    /// Loads every song table on first use. SelectedGalaxy and SelectedLevel must be valid indexes
    /// into those tables.
    /// </summary>
    public static SongData CurrentSongData
    {
        get
        {
            if (SongsData == null)
                LoadSongsData();

            return SongsData[SelectedGalaxy][SelectedLevel];
        }
    }
    #endregion




	/**
	 * Initializes data.
	 */
	public static void Init()
	{
		// A fresh list keeps ReadData, which appends, from duplicating profiles that are already
		// loaded.
		m_ProfilesList = new List<ProfileData>();
		CurrentProfileIndex = -1;

		// Read stored data
		ReadData();
	}

	/**
	 * Writes game data to file.
	 */
	public static void WriteData()
	{
		Debug.Log("WriteData to " + Application.persistentDataPath + "/gamedata.dat");

		// The order of the writes is the file format: language, music volume, sound volume,
		// profile count, each profile, then the current index. ReadData reads in the same order,
		// so any change must be made in both methods.
		BinaryFormatter bf = new BinaryFormatter();
		// File.Create replaces any earlier save.
		FileStream fs = File.Create(Application.persistentDataPath + "/gamedata.dat");

		// Write current language 
        bf.Serialize(fs, CurrentLanguageName);
		// Write current settings
		bf.Serialize(fs, m_fMusicVolume);
		bf.Serialize(fs, m_fSoundVolume);

		// Write profiles count
		bf.Serialize(fs, m_ProfilesList.Count);
		// Write profiles
		for (int i = 0; i < m_ProfilesList.Count; i++)
			m_ProfilesList[i].WriteData(bf, fs);

		// Write current profile index
		bf.Serialize(fs, CurrentProfileIndex);

		fs.Close();
	}

	/**
	 * Read game data from file.
	 */
	public static void ReadData()
	{
		Debug.Log("ReadData from " + Application.persistentDataPath + "/gamedata.dat");
		if (File.Exists(Application.persistentDataPath + "/gamedata.dat"))
		{
			FileStream fs = null;
			try
			{
				BinaryFormatter bf = new BinaryFormatter();
				fs = File.Open(Application.persistentDataPath + "/gamedata.dat", FileMode.Open);

				// Read current language 
				CurrentLanguageName = (string)bf.Deserialize(fs);

				// Read settings
				m_fMusicVolume = (float)bf.Deserialize(fs);
				m_fSoundVolume = (float)bf.Deserialize(fs);

				// Read profiles count
				int nCount = (int)bf.Deserialize(fs);
				// Read profiles
				for (int i = 0; i < nCount; i++)
				{
					// Reset runs before ReadData, so each profile starts from its defaults.
					ProfileData profileData = new ProfileData();
					profileData.Reset();
					profileData.ReadData(bf, fs);
					m_ProfilesList.Add(profileData);
				}
				// Read current profile index
				CurrentProfileIndex = (int)bf.Deserialize(fs);

				fs.Close();
			}
			catch (Exception)
			{
				// Any read or cast failure only closes the file. Values and profiles already read
				// stay in place.
				if (fs != null)
					fs.Close();
			}
		}
		else
		{
			Debug.Log("No file....");
		}
	}

    #region Profile functions

    /**
	 * Returns profiles count value.
	 */
    public static int GetProfilesCount()
	{
		return m_ProfilesList.Count;
	}

    /**
	 * Returns selected profile index.
	 */
    public static int GetCurrentProfileIndex()
	{
		return CurrentProfileIndex;
	}

    /**
	 * Returns selected profile data.
	 */
    public static ProfileData GetCurrentProfile()
    {
        // Returns null when nothing is selected or the list is empty.
        if (CurrentProfileIndex < 0)
			return null;
		if (m_ProfilesList == null)
			return null;
		if (m_ProfilesList.Count == 0)
			return null;

		return m_ProfilesList[CurrentProfileIndex]; 
    }

    /**
	 * Returns profile data.
	 */
    public static ProfileData GetProfile(int nIndex)
    {
        // An out-of-range index returns null instead of throwing.
        if (nIndex >= 0 && nIndex < m_ProfilesList.Count)
            return m_ProfilesList[nIndex];

		return null;
    }

    /**
	 * Adds new profile data and returns created profile.
	 */
    public static ProfileData AddProfile(string strNick)
    {
        ProfileData profileData = new ProfileData();

		// For the listed nicks, Reset runs with m_nUnlockAllLevels forced to 1, and the nick "k"
		// counts only in the editor. The previous value is restored afterwards. These comparisons
		// ignore case.
		if (strNick.Equals("G4m35p01 345y", StringComparison.OrdinalIgnoreCase) || strNick.Equals("Fgianmde", StringComparison.OrdinalIgnoreCase) ||
			(Application.isEditor && strNick.Equals("k", StringComparison.OrdinalIgnoreCase)))
		{
			int nUnlockAllLevels = m_nUnlockAllLevels;
			m_nUnlockAllLevels = 1;
			profileData.Reset();
			m_nUnlockAllLevels = nUnlockAllLevels;
		}
		else
        	profileData.Reset();
        profileData.m_szNick = strNick;

        // Nicks are not checked for duplicates; lookups by nick then find the first match.
        m_ProfilesList.Add(profileData);
        return profileData;
    }

    /**
	 * Selects profile.
	 */
    public static void SelectProfile(string strNick)
    {
        // Selects the first profile whose nick matches exactly, with case sensitivity. No match
        // clears the selection to -1.
        for (int i = 0; i < m_ProfilesList.Count; i++)
        {
            if (m_ProfilesList[i].m_szNick.Equals(strNick))
            {
				CurrentProfileIndex = i;
                return;
            }
        }

		CurrentProfileIndex = -1;
    }

    /**
	 * Selects profile nick.
	 */
    public static string GetCurrentProfileNick()
    {
        if (CurrentProfileIndex < 0)
			return string.Empty;
		if (m_ProfilesList == null)
			return string.Empty;
		if (m_ProfilesList.Count == 0)
			return string.Empty;

		return m_ProfilesList[CurrentProfileIndex].m_szNick; 
    }

    /**
	 * Removes profile with specified nick.
	 */
    public static void RemoveProfile(string strNick)
    {
        // Keeps the selection by nick. For example, with A, B, C and C selected (index 2),
        // removing A leaves B, C, and re-selecting C gives 1. Removing the selected profile leaves
        // no selection unless another profile has the same nick.
        if (CurrentProfileIndex >= 0 && CurrentProfileIndex < m_ProfilesList.Count)
        {
            string strSelectedNick = m_ProfilesList[CurrentProfileIndex].m_szNick;
            for (int i = 0; i < m_ProfilesList.Count; i++)
            {
                if (m_ProfilesList[i].m_szNick.Equals(strNick))
                {
                    m_ProfilesList.RemoveAt(i);
                    break;
                }
            }
            SelectProfile(strSelectedNick);
        }
        else
        {
            // Without a valid selection, removes the first match and clears the selection.
            for (int i = 0; i < m_ProfilesList.Count; i++)
            {
                if (m_ProfilesList[i].m_szNick.Equals(strNick))
                {
                    m_ProfilesList.RemoveAt(i);
                    break;
                }
            }
            CurrentProfileIndex = -1;
        }
    }

    /**
	 * Finds profile index for nick.
	 */
	public static int FindProfileIndex(string strNick)
	{
		// Returns the first exact nick match, or -1.
		for (int i = 0; i < m_ProfilesList.Count; i++)
		{
			if (m_ProfilesList[i].m_szNick.Equals(strNick))
            {
				return i;
            }
		}
		return -1;
	}

    #endregion// Profile functions

    #region Level functions

    /**
	 * Returns level stars count value.
	 */
    public static int GetLevelStars(int nMode, int nLevel)
    {
        ProfileData profileData = GetCurrentProfile();
        if (profileData == null)
			return 0;

		return profileData.GetLevelStars(nMode, nLevel);
    }

    /**
	 * Returns level unlocked state.
	 */
    public static bool IsLevelUnlocked(int nMode, int nLevel)
    {
        return true;
    }

    /// <summary>
    /// Returns the first level of the mode that has no stars; for example, 3 when levels 0 to 2
    /// have stars. Returns 0 when every level has stars or no profile is selected.
    /// </summary>
    public static int GetCurrentLevelForGalaxy(int nMode)
    {
        ProfileData profileData = GetCurrentProfile();
        if (profileData == null)
            return 0;

        for (int i = 0; i < GameData.eMaxLevel; i++)
        {
            if (profileData.GetLevelStars(nMode, i) == 0)
                return i;
        }
        return 0;
    }

    /**
	 * Unlocks level for profile.
	 */
	public static void UnlockLevel(int nMode, int nLevel)
	{
        ProfileData profileData = GetCurrentProfile();
        if (profileData == null)
			return;

		// Reaching level 25 or 50 of a mode marks pack level 0 or 1 as new.
		profileData.UnlockLevel( nMode, nLevel );
		// Add new song to playlist in menu
		if( nLevel == 25 )
			NewPackLevel( nMode, 0 );
		else if( nLevel == 50 )
			NewPackLevel( nMode, 1 );
	}

    /**
	 * Set level stars count value for profile.
	 */
	public static void SetLevelStars(int nMode, int nLevel, int nStars)
	{
        ProfileData profileData = GetCurrentProfile();
        if (profileData == null)
			return;

        profileData.SetLevelStars(nMode, nLevel, nStars);
	}

	/// <summary>
	/// Adds up stars over every mode and level of the current profile. Returns 0 when no profile is
	/// selected.
	/// </summary>
	public static int GetAllStars()
	{
		int nStars = 0;
		for (int i = 0; i < GameData.eMaxMode; i++)
		{
			for (int j = 0; j < GameData.eMaxLevel; j++)
			{
				nStars += GetLevelStars(i, j);
			}
		}
		return nStars;
	}

    #endregion// Level functions

    #region Galaxy functions

	public static bool IsGalaxyUnlocked(int nGalaxy)
	{
        return true;
	}

    /**
	 * Returns galaxy used state for profile.
	 */
    public static bool IsGalaxyUsed(int nGalaxy)
    {
        ProfileData profileData = GetCurrentProfile();
        if (profileData == null)
			return false;

		return profileData.IsGalaxyUsed(nGalaxy);
    }

    /**
	 * Use galaxy for profile.
	 */
    public static void UseGalaxy(int nGalaxy)
    {
        ProfileData profileData = GetCurrentProfile();
        if (profileData == null)
			return;

		profileData.UseGalaxy(nGalaxy);
    }

    #endregion// Galaxy functions

    #region Instrument functions

	/**
	 * Returns unused instrument state for profile.
	 */
	public static bool IsUnusedInstrument()
	{
		ProfileData profileData = GetCurrentProfile();
		if (profileData == null)
			return false;
		
		return profileData.IsUnusedInstrument();
	}

    /**
	 * Unlocks instrument for profile.
	 */
    public static void UnlockInstrument(int nIndex)
    {
        ProfileData profileData = GetCurrentProfile();
        if (profileData == null)
			return;

		profileData.UnlockInstrument(nIndex);
    }

    /**
	 * Returns instrument unlocked state for profile.
	 */
    public static bool IsInstrumentUnlocked(int nIndex)
    {
        return true;
    }

    /**
	 * Selects instrument for profile.
	 */
    public static void SelectInstrument(int nIndex)
    {
        ProfileData profileData = GetCurrentProfile();
        if (profileData == null)
			return;

		// CharacterChanged fires after the selection is stored. It does not fire when there is no
		// profile.
		profileData.SelectInstrument(nIndex);
        if (CharacterChanged != null)
            CharacterChanged(nIndex);
    }

    /**
	 * Returns selected instrument for profile.
	 */
    public static int GetSelectedInstrument()
    {
        ProfileData profileData = GetCurrentProfile();
        if (profileData == null)
			return 0;

		return profileData.GetSelectedInstrument();
    }

    /**
	 * Use instrument for profile.
	 */
    public static void UseInstrument(int nIndex)
    {
        ProfileData profileData = GetCurrentProfile();
        if (profileData == null)
			return;

		profileData.UseInstrument(nIndex);
    }

    /**
	 * Returns instrument used state for profile.
	 */
    public static bool IsUsedInstrument(int nIndex)
    {
        ProfileData profileData = GetCurrentProfile();
        if (profileData == null)
			return false;

		return profileData.IsUsedInstrument(nIndex);
    }

    #endregion// Instrument functions

    #region Pack Level functions

	/**
	 * Returns pack level state for profile.
	 */
	public static bool IsNewPackLevel(int nMode, int nLevel)
	{
		ProfileData profileData = GetCurrentProfile();
		if (profileData == null)
			return false;
		
		return profileData.IsNewPackLevel(nMode, nLevel);
	}

	/**
	 * Add pack level as new for profile.
	 */
	public static void NewPackLevel(int nMode, int nLevel)
	{
		ProfileData profileData = GetCurrentProfile();
		if (profileData == null)
			return;

		profileData.NewPackLevel(nMode, nLevel);
	}

	/**
	 * Clear pack level as new for profile.
	 */
	public static void ClearNewPackLevel(int nMode, int nLevel)
	{
		ProfileData profileData = GetCurrentProfile();
		if (profileData == null)
			return;

		profileData.ClearNewPackLevel(nMode, nLevel);
	}

    #endregion// Pack Level functions

	/**
	 * Loads default params or params from file.
	 */
	public static void Load()
	{
		// Without params.xml under Application.dataPath, Load uses built-in defaults: fifteen
		// thresholds, an error margin of 0.1 and the unlock-all flag cleared.
		string path = Application.dataPath + "/params.xml";
		if (!File.Exists(path))
		{
            m_nUnlockAllLevels = 0;
            maxErrorMargin = 0.1f;
            nrOfTresholds = 15;
            tresholdsSize = new float[nrOfTresholds];
            tresholdsSize[0] = 0.04375f;
            tresholdsSize[1] = 0.0625f;
            tresholdsSize[2] = 0.05625f;
            tresholdsSize[3] = 0.05f;
            tresholdsSize[4] = 0.04375f;
            tresholdsSize[5] = 0.0375f;
            tresholdsSize[6] = 0.03125f;
            tresholdsSize[7] = 0.025f;
            tresholdsSize[8] = 0.01875f;
            tresholdsSize[9] = 0.01625f;
            tresholdsSize[10] = 0.015f;
            tresholdsSize[11] = 0.01375f;
            tresholdsSize[12] = 0.0125f;
            tresholdsSize[13] = 0.01125f;
            tresholdsSize[14] = 0.01f;
            return;
		}

		// With the file present, each value changes only if its node exists. int.Parse and
		// float.Parse throw on text that is not a number.
		XmlDocument xp = new XmlDocument();
		xp.Load(path);
		
		XmlNode xnParams = xp.SelectSingleNode("Params");
		if (xnParams != null)
		{	
			// ShowCorrect is on for any value above 0.
			XmlNode xn = xnParams.SelectSingleNode("ShowCorrect");
			if (xn != null)
                m_bShowCorrect = int.Parse(xn.InnerText) > 0 ? true : false;
			xn = xnParams.SelectSingleNode("NrOfTones");
			if (xn != null)
			{
				// NrOfTones replaces the threshold array, so any range missing from the file reads
				// as 0.
				nrOfTresholds = int.Parse(xn.InnerText);
				tresholdsSize = new float[nrOfTresholds];
			}
			// The invariant culture makes a dot the decimal separator whatever the device locale.
			xn = xnParams.SelectSingleNode("MaxErrorMargin");
			if (xn != null)
				maxErrorMargin = float.Parse(xn.InnerText, System.Globalization.CultureInfo.InvariantCulture);
			for (int i = 0; i < nrOfTresholds; i++)
			{
				// Nodes are numbered from 1, so ScreenToneRange1 fills index 0.
				string strNode = "ScreenToneRange"+(i+1);
				xn = xnParams.SelectSingleNode(strNode);
				if (xn != null)
				{
					tresholdsSize[i] = float.Parse(xn.InnerText, System.Globalization.CultureInfo.InvariantCulture);
				}
			}
		}
	}

    /// <summary>
    /// Reads one text asset per mode, Resources LevelsData/Mode1 to Mode4, into the tables for
    /// modes 0 to 3.
    /// </summary>
    public static void LoadSongsData()
    {
        SongsData = new SongData[eMaxMode][];
        for (int i = 0; i < SongsData.Length; i++)
        {
            TextAsset levelsData = Resources.Load<TextAsset>(string.Format("LevelsData/Mode{0}", (i + 1)));
            XmlDocument xp = new XmlDocument();
            xp.LoadXml(levelsData.text);
            SongsData[i] = ParseLevelsDataXml(xp, i);
        }
    }
    /// <summary>
    /// Returns null when the Songs root is missing. Otherwise returns one SongData per Song element
    /// in file order, indexed by position, and a missing child node leaves its field unset.
    /// </summary>
    private static SongData[] ParseLevelsDataXml(XmlDocument xmlDocument, int modeIndex)
    {
        XmlNode xnSongs = xmlDocument.SelectSingleNode("Songs");
        if (xnSongs == null)
            return null;

        XmlNodeList xnlSongs = xnSongs.SelectNodes("Song");

        if (xnlSongs == null)
            return null;

        SongData[] songs = new SongData[xnlSongs.Count];
        for (int i = 0; i < xnlSongs.Count; i++)
        {
            SongData song = new SongData(modeIndex, i);
            XmlNode xnSong = xnlSongs[i];
            XmlNode xn = xnSong.SelectSingleNode("Name");
            if (xn != null)
                song.SongName = xn.InnerText;
            xn = xnSong.SelectSingleNode("Author");
            if (xn != null)
                song.AuthorName = xn.InnerText;
            xn = xnSong.SelectSingleNode("Fragment");
            if (xn != null)
                song.SongFragment = xn.InnerText;
            xn = xnSong.SelectSingleNode("FileName");
            if (xn != null)
                song.FileName = xn.InnerText;
            songs[i] = song;
        }

        return songs;
    }
}
