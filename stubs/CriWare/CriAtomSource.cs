// Stand-in for CRI ADX2's CriAtomSource component: keeps its settings and the playbacks it starts, at its volume and pause; nothing is heard.
using System.Collections.Generic;
using UnityEngine;

public class CriAtomSource : MonoBehaviour
{
	public string cueSheet = "";
	public bool loop = false;
	/// <summary>Where a playback starts, in ms.</summary>
	public long startTime = 0;
	public bool androidUseLowLatencyVoicePool = false;
	/// <summary>Stand-in only: there is no cue data, so a playback that does not loop ends after this many seconds; 0 or less plays until stopped.</summary>
	public float cueLength = 3f;

	float m_Volume = 1f;
	bool m_Paused = false;
	List<CriAtomExPlayback> m_Playbacks = new List<CriAtomExPlayback>();

	/// <summary>Applies to the playbacks going on as well as the next ones.</summary>
	public float volume
	{
		get { return m_Volume; }
		set
		{
			m_Volume = value;
			foreach (CriAtomExPlayback p in m_Playbacks) p.volume = value;
		}
	}

	public CriAtomExPlayback Play(int cueId)
	{
		m_Playbacks.RemoveAll(p => p.GetStatus() == CriAtomExPlayback.Status.Removed);
		CriAtomExPlayback playback = new CriAtomExPlayback(cueSheet, cueId, m_Volume, loop, startTime, cueLength);
		if (m_Paused) playback.SetPause(true);
		m_Playbacks.Add(playback);
		return playback;
	}

	/// <summary>Stand-in only: what it plays now (not stopped, not ended).</summary>
	public List<CriAtomExPlayback> playbacks
	{
		get { return m_Playbacks.FindAll(p => p.GetStatus() == CriAtomExPlayback.Status.Playing); }
	}

	/// <summary>The cue sheet is gone: its playbacks stop.</summary>
	internal void StopCueSheet(string name)
	{
		foreach (CriAtomExPlayback p in m_Playbacks)
			if (p.cueSheet == name) p.Stop();
	}

	public void Stop()
	{
		foreach (CriAtomExPlayback p in m_Playbacks) p.Stop();
		m_Playbacks.Clear();
	}

	public void Pause(bool sw)
	{
		m_Paused = sw;
		foreach (CriAtomExPlayback p in m_Playbacks) p.SetPause(sw);
	}

	public bool IsPaused()
	{
		return m_Paused;
	}
}
