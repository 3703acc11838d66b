using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base of the BGM, SE and voice channels: a fixed number of slots, each a CriAtomSource made from
/// the sound prefab. A handle is a slot's index; -1 is no slot.
/// </summary>
public class CSoundBase
{
	private const int kINVALID_HANDLE = -1;

	// チャンネル名 (スロットのオブジェクト名に付ける)
	protected string m_name = "";
	/// <summary>
	/// Seconds a cue that does not loop lasts on this channel's sources. There is no cue data here,
	/// so CriAtomSource.cueLength stands in for it; 0 or less plays until stopped.
	/// </summary>
	protected float m_fCueLength = 3.0f;

	// 再生スロット
	private class CSlot
	{
		public CriAtomSource m_Source;
		public CriAtomExPlayback m_Playback;
		public int m_iFileID = -1;
		public int m_iCueID = -1;
		public float m_fPlayTime;		// 再生開始時刻 (空きが無い時に一番古いものを使う)
	}
	private CSlot[] m_Slot = new CSlot[0];

	/// <summary>
	/// Makes a_iMax slots under a_Parent, each a copy of a_SoundPrefab holding a CriAtomSource.
	/// </summary>
	public void Create(int a_iMax, GameObject a_SoundPrefab, Transform a_Parent)
	{
		m_Slot = new CSlot[a_iMax];
		for (int i = 0; i < a_iMax; ++i)
		{
			GameObject obj = (a_SoundPrefab != null) ? (GameObject)Object.Instantiate(a_SoundPrefab) : new GameObject();
			obj.name = m_name + i;
			obj.transform.parent = a_Parent;

			CSlot slot = new CSlot();
			slot.m_Source = obj.GetComponent<CriAtomSource>();
			if (slot.m_Source == null)
			{
				slot.m_Source = obj.AddComponent<CriAtomSource>();
			}
			slot.m_Source.cueLength = m_fCueLength;
			m_Slot[i] = slot;
		}
	}

	/// <summary>
	/// Stops every slot and destroys their objects.
	/// </summary>
	public void Release()
	{
		foreach (CSlot slot in m_Slot)
		{
			if (slot.m_Source != null)
			{
				slot.m_Source.Stop();
				Object.Destroy(slot.m_Source.gameObject);
			}
		}
		m_Slot = new CSlot[0];
	}

	/// <summary>
	/// Plays a cue of the cue sheet a_FilePath on slot a_Handle, or, with -1, on a free slot (the one
	/// played longest ago when all are busy). Whatever that slot played is stopped first. Returns the
	/// slot used, -1 when there is none.
	/// </summary>
	public int Play(int a_FileID, int a_CueID, string a_FilePath, float a_fVolume, bool a_Loop, int a_StartTime, int a_Handle, bool a_isLowLatency)
	{
		int iHandle = (a_Handle < 0) ? GetFreeHandle() : a_Handle;
		if (IsValidHandle(iHandle) == false)
		{
			return kINVALID_HANDLE;
		}

		CSlot slot = m_Slot[iHandle];
		CriAtomSource source = slot.m_Source;
		source.Stop();
		// 前の一時停止が残っていれば解除してから鳴らす
		source.Pause(false);
		source.cueSheet = a_FilePath;
		source.volume = a_fVolume;
		source.loop = a_Loop;
		source.startTime = a_StartTime;
		source.androidUseLowLatencyVoicePool = a_isLowLatency;
		slot.m_Playback = source.Play(a_CueID);
		slot.m_iFileID = a_FileID;
		slot.m_iCueID = a_CueID;
		slot.m_fPlayTime = Time.time;
		return iHandle;
	}

	/// <summary>
	/// Whether slot a_Handle is playing this file's cue now.
	/// </summary>
	public bool IsSame(int a_Handle, int a_FileID, int a_CueID)
	{
		if (IsPlaying(a_Handle) == false)
		{
			return false;
		}
		return m_Slot[a_Handle].m_iFileID == a_FileID && m_Slot[a_Handle].m_iCueID == a_CueID;
	}

	/// <summary>
	/// True from Play until it is stopped or its cue ends; a paused playback still counts.
	/// </summary>
	public bool IsPlaying(int a_Handle)
	{
		if (IsValidHandle(a_Handle) == false || m_Slot[a_Handle].m_Playback == null)
		{
			return false;
		}
		return m_Slot[a_Handle].m_Playback.GetStatus() != CriAtomExPlayback.Status.Removed;
	}

	/// <summary>
	/// True once nothing plays on the slot any more (ended or stopped), and for a slot that never played.
	/// </summary>
	public bool IsPlayEnd(int a_Handle)
	{
		return IsPlaying(a_Handle) == false;
	}

	/// <summary>
	/// Time played in ms, counted from the start time given to Play; 0 for a slot that never played.
	/// </summary>
	public System.Int64 GetTime(int a_Handle)
	{
		if (IsValidHandle(a_Handle) == false || m_Slot[a_Handle].m_Playback == null)
		{
			return 0;
		}
		return m_Slot[a_Handle].m_Playback.GetTime();
	}

	public void Stop(int a_Handle)
	{
		if (IsValidHandle(a_Handle))
		{
			m_Slot[a_Handle].m_Source.Stop();
		}
	}

	/// <summary>
	/// Stops every slot that is playing this file's cue.
	/// </summary>
	public void Stop(int a_FileID, int a_CueID)
	{
		foreach (int handle in FindHandle(a_FileID, a_CueID))
		{
			Stop(handle);
		}
	}

	public void Pause(int a_Handle, bool a_bPause)
	{
		if (IsValidHandle(a_Handle))
		{
			m_Slot[a_Handle].m_Source.Pause(a_bPause);
		}
	}

	/// <summary>
	/// Toggles the pause.
	/// </summary>
	public void Pause(int a_Handle)
	{
		Pause(a_Handle, !IsPause(a_Handle));
	}

	public bool IsPause(int a_Handle)
	{
		if (IsValidHandle(a_Handle) == false)
		{
			return false;
		}
		return m_Slot[a_Handle].m_Source.IsPaused();
	}

	/// <summary>
	/// Sets the slot's volume; it reaches what is playing there at once and what plays there next.
	/// </summary>
	public void SetVolume(int a_Handle, float a_fVol)
	{
		if (IsValidHandle(a_Handle))
		{
			m_Slot[a_Handle].m_Source.volume = a_fVol;
		}
	}

	/// <summary>
	/// Sets the volume of every slot playing this file's cue.
	/// </summary>
	public void SetVolume(int a_FileID, int a_CueID, float a_fVol)
	{
		foreach (int handle in FindHandle(a_FileID, a_CueID))
		{
			SetVolume(handle, a_fVol);
		}
	}

	/// <summary>
	/// The slot's volume; 0 for no slot.
	/// </summary>
	public float GetVolume(int a_Handle)
	{
		if (IsValidHandle(a_Handle) == false)
		{
			return 0.0f;
		}
		return m_Slot[a_Handle].m_Source.volume;
	}

	/// <summary>
	/// The volume of the first slot playing this file's cue; 0 when none plays it.
	/// </summary>
	public float GetVolume(int a_FileID, int a_CueID)
	{
		List<int> handles = FindHandle(a_FileID, a_CueID);
		if (handles.Count == 0)
		{
			return 0.0f;
		}
		return GetVolume(handles[0]);
	}

	/// <summary>
	/// The slots playing now.
	/// </summary>
	public List<int> GetPlayingHandle()
	{
		List<int> list = new List<int>();
		for (int i = 0; i < m_Slot.Length; ++i)
		{
			if (IsPlaying(i))
			{
				list.Add(i);
			}
		}
		return list;
	}

	//-----------------------------------------------------------
	//private
	//-----------------------------------------------------------
	private bool IsValidHandle(int a_Handle)
	{
		return a_Handle >= 0 && a_Handle < m_Slot.Length;
	}

	// 空きスロット。全部使用中なら一番古く鳴らしたもの
	private int GetFreeHandle()
	{
		int iOldest = kINVALID_HANDLE;
		for (int i = 0; i < m_Slot.Length; ++i)
		{
			if (IsPlaying(i) == false)
			{
				return i;
			}
			if (iOldest == kINVALID_HANDLE || m_Slot[i].m_fPlayTime < m_Slot[iOldest].m_fPlayTime)
			{
				iOldest = i;
			}
		}
		return iOldest;
	}

	// このファイルのキューを再生中のスロット
	private List<int> FindHandle(int a_FileID, int a_CueID)
	{
		List<int> list = new List<int>();
		for (int i = 0; i < m_Slot.Length; ++i)
		{
			if (IsSame(i, a_FileID, a_CueID))
			{
				list.Add(i);
			}
		}
		return list;
	}
}
