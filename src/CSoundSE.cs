/*
 * Sound effect group: names itself SE and creates six playback slots from the shared prefab.
 */
using UnityEngine;

public class CSoundSE : CSoundBase
{
    public CSoundSE()
    {
        m_name = "SE";
    }

    public void Create(GameObject a_SoundPrefab, Transform a_Parent)
    {
        Create((int)eSoundMax.eSE_MAX, a_SoundPrefab, a_Parent);
    }

    public enum eSoundMax
    {
        eSE_MAX = 6,
    }
}
