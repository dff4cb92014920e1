/*
 * Records one sound by index and time; new items start approved, and m_fTimeFromPrev is left at
 * zero.
 */
using UnityEngine;

public class SoundItemData
{
    public SoundItemData(int nSoundIndex, float fTime)
    {
        m_nSoundIndex = nSoundIndex;
        m_fTime = fTime;
        m_bApproved = true;
    }
	
    public float m_fTime;
    public float m_fTimeFromPrev;
    public int m_nSoundIndex;
    public bool m_bApproved;	
}
