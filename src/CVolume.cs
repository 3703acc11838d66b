/*
 * Keeps three volume sliders in step with integer levels 0 to 10. SetNow writes the stored levels
 * to the bars, and GetNow reads them back. When GetNow finds a level has changed, it saves it to
 * the option parameters and gives audible feedback: BGM volume is reapplied, a voice sample plays
 * for the selected character, or a fixed sound effect plays. StopSound stops any sample still
 * tracked.
 */
using UnityEngine;

public class CVolume : MonoBehaviour
{
	/// <summary>
	/// A value of -1 means no sample has been played yet.
	/// </summary>
	private int m_iSeHandle = -1;
	private int m_iVoiceHandle = -1;
	/// <summary>
	/// Volume (Music)
	/// </summary>
	public UISlider		m_MusicBar;
	/// <summary>
	/// Volume (Voice)
	/// </summary>
	public UISlider		m_VoiceBar;
	/// <summary>
	/// Volume (SE)
	/// </summary>
	public UISlider		m_SeBar;

	public CSetting		m_Parent;

	// 音量設定値
	public int			m_MusicVol = 10;
	public int			m_VoiceVol = 10;
	public int			m_SeVol = 10;
	
	// Use this for initialization
	void	Start()
	{
	
	}
	
	/// <summary>
	/// Read the volume from the bars.
	/// </summary>
	public void	GetNow()
	{
		int	iPreMusicVol = m_MusicVol;
		int	iPreSeVol = m_SeVol;
		int	iPreVoiceVol = m_VoiceVol;
		// The 0.01 offset absorbs float error: a bar at 0.6999 gives (0.6999 + 0.01) * 10 = 7.099,
		// which truncates to 7 rather than 6.
		m_MusicVol = (int)((m_MusicBar.value + 0.01) * 10);
		m_VoiceVol = (int)((m_VoiceBar.value + 0.01) * 10);
		m_SeVol = (int)((m_SeBar.value + 0.01) * 10);

		// 設定値に変更があれば反映させる
		if (iPreMusicVol != m_MusicVol)
		{
			// BGM音量
			CMonoSingleton<CParamManager>.Instance.m_OptionParam.VolumeBGM = m_MusicVol;
			CMonoSingleton<CSoundManager>.Instance.SetVolume(CSoundManager.eSoundType.eST_BGM, 0, 1.0f, true);
		}
		if (iPreVoiceVol != m_VoiceVol)
		{
			// ボイス音量
			CMonoSingleton<CParamManager>.Instance.m_OptionParam.VolumeVoice = m_VoiceVol;

			// Stops the previous voice sample first, so repeated changes do not stack samples.
			if(m_iVoiceHandle != -1)
			{
				CMonoSingleton<CSoundManager>.Instance.Stop(CSoundManager.eSoundType.eST_VOICE, m_iVoiceHandle);
			}

			CAsGetMyCharacter	material = CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetSelectIdolParam();
			// If the character has no sample entry, the new volume is still saved but nothing
			// plays.
			if (m_Parent.GetVoiceSampleParam(material.mst_character_id) != null)
			{
				int	iCueSheet	= m_Parent.GetVoiceSampleParam(material.mst_character_id).Pack;

				int	iCueId = 0;
				// Class ids 1, 2 and 3 select ClassS, ClassC and ClassK; any other id leaves cue
				// 0.
				if (material.mst_class_id == 1)
				{
					iCueId = m_Parent.GetVoiceSampleParam(material.mst_character_id).ClassS;
				}
				else if (material.mst_class_id == 2)
				{
					iCueId = m_Parent.GetVoiceSampleParam(material.mst_character_id).ClassC;
				}
				else if (material.mst_class_id == 3)
				{
					iCueId = m_Parent.GetVoiceSampleParam(material.mst_character_id).ClassK;
				}

				m_iVoiceHandle = CMonoSingleton<CSoundManager>.Instance.Play(CSoundManager.eSoundType.eST_VOICE, iCueSheet	, iCueId, false, 0, false, 0);
			}
		}
		if (iPreSeVol != m_SeVol)
		{
			// SE音量
			CMonoSingleton<CParamManager>.Instance.m_OptionParam.VolumeSe = m_SeVol;

			if(m_iSeHandle != -1)
			{
				CMonoSingleton<CSoundManager>.Instance.Stop(CSoundManager.eSoundType.eST_SE, m_iSeHandle);
			}

			// The handle is kept so the next change, or StopSound, can stop this sample.
			m_iSeHandle = CMonoSingleton<CSoundManager>.Instance.Play(CSoundManager.eSoundType.eST_SE, 8, 3, false, 0, false, 0);
		}
	}
	
	/// <summary>
	/// Set the bars from the volume.
	/// </summary>
	public void	SetNow()
	{
		// Volume (Music)
		m_MusicBar.value = m_MusicVol / 10.0f;
		// Volume (Voice)
		m_VoiceBar.value = m_VoiceVol / 10.0f;
		// Volume (SE)
		m_SeBar.value = m_SeVol / 10.0f;
	}

	/// <summary>
	/// Stops the last tracked samples but leaves the handles unchanged.
	/// </summary>
	public void	StopSound()
	{
		if(m_iVoiceHandle != -1)
		{
			CMonoSingleton<CSoundManager>.Instance.Stop(CSoundManager.eSoundType.eST_VOICE, m_iVoiceHandle);
		}

		if(m_iSeHandle != -1)
		{
			CMonoSingleton<CSoundManager>.Instance.Stop(CSoundManager.eSoundType.eST_SE, m_iSeHandle);
		}
	}
}
