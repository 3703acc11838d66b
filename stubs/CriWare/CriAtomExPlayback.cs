// Stand-in for CRI ADX2's CriAtomExPlayback: one playback's cue, volume, pause and status, its time measured with Time.time; nothing is heard.
using UnityEngine;

public class CriAtomExPlayback
{
	public enum Status
	{
		Playing,
		Removed,
	}

	public readonly string cueSheet;
	public readonly int cueId;
	public readonly bool loop;
	/// <summary>The volume it plays at (its source's).</summary>
	public float volume;

	readonly long m_StartTime;
	readonly float m_Length;
	float m_PlayedFrom;
	float m_PausedAt;
	bool m_Paused;
	bool m_Stopped;
	long m_StoppedTime;

	internal CriAtomExPlayback(string cueSheet, int cueId, float volume, bool loop, long startTime, float length)
	{
		this.cueSheet = cueSheet;
		this.cueId = cueId;
		this.volume = volume;
		this.loop = loop;
		m_StartTime = startTime;
		m_Length = length;
		m_PlayedFrom = Time.time;
	}

	/// <summary>Playing from Play until Stop, or, not looping with a length, until the length is reached.</summary>
	public Status GetStatus()
	{
		if (!m_Stopped && !loop && m_Length > 0f && Position() >= (long)(m_Length * 1000f))
		{
			m_StoppedTime = (long)(m_Length * 1000f);
			m_Stopped = true;
		}
		return m_Stopped ? Status.Removed : Status.Playing;
	}

	/// <summary>Time played in ms, from the start time; it stands still while paused and after the end.</summary>
	public long GetTime()
	{
		return GetStatus() == Status.Removed ? m_StoppedTime : Position();
	}

	public void Stop()
	{
		if (GetStatus() == Status.Removed) return;
		m_StoppedTime = Position();
		m_Stopped = true;
	}

	internal void SetPause(bool sw)
	{
		if (sw == m_Paused) return;
		if (sw) m_PausedAt = Time.time;
		else m_PlayedFrom += Time.time - m_PausedAt;
		m_Paused = sw;
	}

	long Position()
	{
		float now = m_Paused ? m_PausedAt : Time.time;
		return m_StartTime + (long)((now - m_PlayedFrom) * 1000f);
	}
}
