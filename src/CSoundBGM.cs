using UnityEngine;

/// <summary>
/// BGM channel with two lines: 0 for the music, 1 for the song's vocal beside it (CMusicMain).
/// The line is the handle. A BGM plays until it is stopped.
/// </summary>
public class CSoundBGM : CSoundBase
{
	public CSoundBGM()
	{
		m_name = "BGM";
		// BGM は止めるまで鳴り続ける
		m_fCueLength = 0.0f;
	}

	public void Create(GameObject a_SoundPrefab, Transform a_Parent)
	{
		Create((int)eSoundMax.eBGM_MAX, a_SoundPrefab, a_Parent);
	}

	public enum eSoundMax
	{
		eBGM_MAX = 2,
	}
}
