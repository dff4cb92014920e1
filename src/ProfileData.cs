/*
 * Holds one player's saved progress: stars per mode and level, a used flag per galaxy (mode), a
 * state per instrument, two new-pack flags per mode and a nickname. Reset fills the defaults,
 * which depend on GameData.m_nUnlockAllLevels, and the query and update methods keep the state
 * codes noted below. WriteData and ReadData stream every field as a separate BinaryFormatter
 * object in one fixed order, so the two must change together.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public class ProfileData
{
    public int m_nInstrumentIndex;
    /// <summary>
    /// Per-instrument state: 0 not unlocked, 1 unlocked but not yet used, 2 used; the methods below
    /// only move a state upward.
    /// </summary>
    public int[] m_arrInstrumentState;

    public string m_szNick;

    /// <summary>
    /// Level state per mode and level: -1 locked, 0 to 3 the best star count reached.
    /// </summary>
    public int[,] m_arrLevelState;
    public bool[] m_arrGalaxyUse;
    /// <summary>
    /// Second index is 0 or 1. The state starts at 0, becomes 1 through NewPackLevel, which acts
    /// only from 0, and becomes 2 through ClearNewPackLevel.
    /// </summary>
    public int[,] m_arrNewPackLevelState;

    /// <summary>
    /// The arrays are allocated here because Reset writes into m_arrGalaxyUse, m_arrInstrumentState
    /// and m_arrNewPackLevelState without allocating them.
    /// </summary>
    public ProfileData()
    {
        m_nInstrumentIndex = 0;
        m_arrLevelState = new int[GameData.eMaxMode, GameData.eMaxLevel];

        m_szNick = "YOU";
        m_arrGalaxyUse = new bool[GameData.eMaxMode];
        m_arrInstrumentState = new int[GameData.eMaxInstruments];
        m_arrNewPackLevelState = new int[GameData.eMaxMode, 2];
        Reset();
    }

    public void Reset()
    {
        m_nInstrumentIndex = 0;
        m_arrLevelState = new int[GameData.eMaxMode, GameData.eMaxLevel];
        int nStartState = -1;
        // With unlock-all set, every level starts at 3 stars. Otherwise all levels start locked
        // and the first level of modes 0 to 3 is opened below, which needs eMaxMode of at least 4.
        if(GameData.m_nUnlockAllLevels > 0)
            nStartState = 3;

        for(int g = 0; g < GameData.eMaxMode; ++g)
        {
            m_arrGalaxyUse[g] = false;
            for(int i = 0; i < GameData.eMaxLevel; ++i)
            {
                m_arrLevelState[g, i] = nStartState;
            }
        }
        m_arrGalaxyUse[0] = true;
        if(GameData.m_nUnlockAllLevels == 0)
        {
            m_arrLevelState[0, 0] = 0;
            m_arrLevelState[1, 0] = 0;
            m_arrLevelState[2, 0] = 0;
            m_arrLevelState[3, 0] = 0;
        }

        for(int i = 0; i < GameData.eMaxInstruments; ++i)
            m_arrInstrumentState[i] = 0;
        // Instrument 0 starts used and selected; instrument 1 starts unlocked but unused.
        m_arrInstrumentState[0] = 2;
        m_arrInstrumentState[1] = 1;
        m_nInstrumentIndex = 0;

        nStartState = 0;
        if(GameData.m_nUnlockAllLevels > 0)
            nStartState = 2;
        m_arrNewPackLevelState[0, 0] = nStartState;
        m_arrNewPackLevelState[0, 1] = nStartState;
        m_arrNewPackLevelState[1, 0] = nStartState;
        m_arrNewPackLevelState[1, 1] = nStartState;
        m_arrNewPackLevelState[2, 0] = nStartState;
        m_arrNewPackLevelState[2, 1] = nStartState;
        m_arrNewPackLevelState[3, 0] = nStartState;
        m_arrNewPackLevelState[3, 1] = nStartState;

        if(GameData.m_nUnlockAllLevels > 0)
        {
            for(int i = 1; i < GameData.eMaxInstruments; ++i)
                m_arrInstrumentState[i] = 1;
        }
    }

    public void WriteData(BinaryFormatter bf, FileStream file)
    {
        bf.Serialize(file, m_nInstrumentIndex);

        for(int i = 0; i < GameData.eMaxInstruments; ++i)
            bf.Serialize(file, m_arrInstrumentState[i]);

        for(int g = 0; g < GameData.eMaxMode; ++g)
            bf.Serialize(file, m_arrGalaxyUse[g]);

        for(int g = 0; g < GameData.eMaxMode; ++g)
            for(int i = 0; i < GameData.eMaxLevel; ++i)
                bf.Serialize(file, m_arrLevelState[g, i]);

        for(int g = 0; g < GameData.eMaxMode; ++g)
            for(int i = 0; i < 2; ++i)
                bf.Serialize(file, m_arrNewPackLevelState[g, i]);

        bf.Serialize(file, m_szNick);
    }

    /// <summary>
    /// Reads in exactly WriteData's order into arrays already sized by the constructor; a file
    /// written with other GameData sizes misaligns every later field.
    /// </summary>
    public void ReadData(BinaryFormatter bf, FileStream file)
    {
        m_nInstrumentIndex = (int)bf.Deserialize(file);

        for(int i = 0; i < GameData.eMaxInstruments; ++i)
            m_arrInstrumentState[i] = (int)bf.Deserialize(file);

        for(int g = 0; g < GameData.eMaxMode; ++g)
            m_arrGalaxyUse[g] = (bool)bf.Deserialize(file);

        for(int g = 0; g < GameData.eMaxMode; ++g)
            for(int i = 0; i < GameData.eMaxLevel; ++i)
                m_arrLevelState[g, i] = (int)bf.Deserialize(file);

        for(int g = 0; g < GameData.eMaxMode; ++g)
            for(int i = 0; i < 2; ++i)
                m_arrNewPackLevelState[g, i] = (int)bf.Deserialize(file);

        m_szNick = string.Empty;
        m_szNick = (string)bf.Deserialize(file);
    }

    public bool IsNewPackLevel(int nMode, int nLevel)
    {
        return (m_arrNewPackLevelState[nMode, nLevel] == 1);
    }

    public void NewPackLevel(int nMode, int nLevel)
    {
        if(m_arrNewPackLevelState[nMode, nLevel] == 0)
            m_arrNewPackLevelState[nMode, nLevel] = 1;
    }

    public void ClearNewPackLevel(int nMode, int nLevel)
    {
        m_arrNewPackLevelState[nMode, nLevel] = 2;
    }

    public bool IsGalaxyUsed(int nMode)
    {
        return m_arrGalaxyUse[nMode];
    }

    public void UseGalaxy(int nMode)
    {
        m_arrGalaxyUse[nMode] = true;
    }

    public bool IsLevelUnlocked(int nMode, int nLevel)
    {
        return true;
    }

    /// <summary>
    /// Clamping makes a locked level (-1) read as 0 stars; invalid indices also give 0.
    /// </summary>
    public int GetLevelStars(int nMode, int nLevel)
    {
        if(nMode >= 0 && nMode < GameData.eMaxMode)
        {
            if(nLevel >= 0 && nLevel < GameData.eMaxLevel)
            {
                int nValue = m_arrLevelState[nMode, nLevel];
                nValue = Mathf.Clamp(nValue, 0, 3);
                return nValue;
            }
        }
        return 0;
    }

    public void SetLevelStars(int nMode, int nLevel, int nStars)
    {
        if(nMode >= 0 && nMode < GameData.eMaxMode)
        {
            if(nLevel >= 0 && nLevel < GameData.eMaxLevel)
            {
                // Only a better result is stored. With 2 saved, 1 leaves it at 2 and 3 raises it;
                // 0 on a locked level (-1) unlocks it.
                if(nStars >= 0 && nStars < 4)
                {
                    int nValue = m_arrLevelState[nMode, nLevel];
                    if(nStars > nValue)
                        m_arrLevelState[nMode, nLevel] = nStars;
                }
            }
        }
    }

    public void UnlockLevel(int nMode, int nLevel)
    {
        if(nMode >= 0 && nMode < GameData.eMaxMode)
        {
            if(nLevel >= 0 && nLevel < GameData.eMaxLevel)
            {
                // Only a locked level changes, so stars already earned survive.
                int nValue = m_arrLevelState[nMode, nLevel];
                if(nValue < 0)
                    m_arrLevelState[nMode, nLevel] = 0;
            }
        }
    }

    /// <summary>
    /// Returns eMaxLevel when every level of the mode is unlocked, and 0 for an invalid mode.
    /// </summary>
    public int GetFirstLockedLevel(int nMode)
    {
        if(nMode >= 0 && nMode < GameData.eMaxMode)
        {
            for(int i = 0; i < GameData.eMaxLevel; ++i)
            {
                int nValue = m_arrLevelState[nMode, i];
                if(nValue < 0)
                    return i;
            }
            return GameData.eMaxLevel;
        }
        else
            return 0;
    }

    public void UnlockInstrument(int nIndex)
    {
        // A used instrument (2) keeps its state.
        if(m_arrInstrumentState[nIndex] < 2)
            m_arrInstrumentState[nIndex] = 1;
    }

    public void UseInstrument(int nIndex)
    {
        if(m_arrInstrumentState[nIndex] > 0)
            m_arrInstrumentState[nIndex] = 2;
    }

    /// <summary>
    /// True if any instrument is unlocked but not yet used (state 1).
    /// </summary>
    public bool IsUnusedInstrument()
    {
        for(int i = 0; i < GameData.eMaxInstruments; ++i)
        {
            if(m_arrInstrumentState[i] == 1)
                return true;
        }
        return false;
    }

    public bool IsUsedInstrument(int nIndex)
    {
        return (m_arrInstrumentState[nIndex] == 2);
    }

    public bool IsInstrumentUnlocked(int nIndex)
    {
        return true;
    }

    /// <summary>
    /// Selection is ignored for an instrument still at 0; otherwise the instrument is marked used
    /// and becomes the selected one.
    /// </summary>
    public void SelectInstrument(int nIndex)
    {
        if(m_arrInstrumentState[nIndex] > 0)
        {
            UseInstrument(nIndex);
            m_nInstrumentIndex = nIndex;
        }
    }

    public int GetSelectedInstrument()
    {
        return m_nInstrumentIndex;
    }
}
