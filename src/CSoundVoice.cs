/*
 * Voice group: names itself VOICE and creates six playback slots from the shared prefab.
 */
using UnityEngine;

public class CSoundVoice : CSoundBase
{
    public CSoundVoice()
    {
        m_name = "VOICE";
    }

    public void Create(GameObject a_SoundPrefab, Transform a_Parent)
    {
        Create((int)eSoundMax.eVOICE_MAX, a_SoundPrefab, a_Parent);
    }

    public enum eSoundMax
    {
        eVOICE_MAX = 6,
    }
}
