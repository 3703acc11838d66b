//--------------------------------------------------
//
// COptionParam.cs
// オプション画面のパラメータークラス
// 
//--------------------------------------------------

using UnityEngine;

/// <summary>
/// Option settings kept in one COptionParamData. The properties wrap its fields, and LoadFile and
/// SaveFile move the values to and from the user save record.
/// </summary>
public class COptionParam
{
	public class COptionParamData
	{
		public bool	m_bAutoVoiceDownload	= false;
		public int m_iVolumeBgm				= 10;
		public int m_iVolumeVoice			= 10;
		public int m_iVolumeSe				= 10;
	}

	private COptionParamData	m_OptionParam	= new COptionParamData();

	// 自動ボイスダウンロードフラグ
	public bool AutoVoiceDownload
	{
		set { m_OptionParam.m_bAutoVoiceDownload = value; }
		get { return m_OptionParam.m_bAutoVoiceDownload; }
	}

	// BGM音量
	public int VolumeBGM
	{
		set { m_OptionParam.m_iVolumeBgm = value; }
		get { return m_OptionParam.m_iVolumeBgm; }
	}

	// ボイス音量
	public int VolumeVoice
	{
		set { m_OptionParam.m_iVolumeVoice = value; }
		get { return m_OptionParam.m_iVolumeVoice; }
	}

	// SE音量
	public int VolumeSe
	{
		set { m_OptionParam.m_iVolumeSe = value; }
		get { return m_OptionParam.m_iVolumeSe; }
	}

	/// <summary>
	/// Writes only the voice download flag, as 1 or 0, and then saves. The volume values are not
	/// written back by this method. Returns false without saving when no user record is held.
	/// </summary>
	public bool SaveFile()
	{
		bool bRet = false;

		CUserParameter wk2 = CMonoSingleton<CSaveDataManager>.Instance.GetData<CUserParameter>( CSaveDataManager.eDATA_TYPE.eUSER_DATA );

		if( wk2 != null )
		{
			wk2.autoVoiceDownload = (AutoVoiceDownload) ? 1 : 0;

			CMonoSingleton<CSaveDataManager>.Instance.Save( CSaveDataManager.eDATA_TYPE.eUSER_DATA );

			bRet = true;
		}
		return bRet;
	}

	public bool LoadFile()
	{
		bool bRet = false;

		// Load runs before GetData so that the record read next is the one just loaded.
		CMonoSingleton<CSaveDataManager>.Instance.Load<CUserParameter>( CSaveDataManager.eDATA_TYPE.eUSER_DATA );

		CUserParameter wk2 = CMonoSingleton<CSaveDataManager>.Instance.GetData<CUserParameter>( CSaveDataManager.eDATA_TYPE.eUSER_DATA );

		if( wk2 != null )
		{
			// Only the value 1 reads as true; 0 and any other value read as false.
			AutoVoiceDownload = wk2.autoVoiceDownload == 1 ? true : false;
			VolumeBGM = wk2.musicVolume;
			VolumeVoice = wk2.voiceVolume;
			VolumeSe = wk2.seVolume;

			bRet = true;
		}

		return bRet;
	}

	/// <summary>
	/// Resets only the download flag. The volumes keep their current values.
	/// </summary>
	public void DummyInit()
	{
		m_OptionParam.m_bAutoVoiceDownload = false;
	}
}
