//----------------------------------------------
//	CLipData.cs
//      口パク1本分のデータ
//----------------------------------------------

/// <summary>
/// One lip track: the mouth shape (CLip.eTYPE value) of each 1/60 s frame, from frame 0 to the end
/// of the track.
/// </summary>
public class CLipData
{
	private byte[] m_Frames = new byte[0];	// フレーム毎の口の形

	public CLipData(byte[] a_Frames)
	{
		if (a_Frames != null)
		{
			m_Frames = a_Frames;
		}
	}

	/// <summary>
	/// 指定フレームの口の形。範囲外(終了後)は-1
	/// </summary>
	public int GetData(int a_iFrame)
	{
		if (a_iFrame < 0 || a_iFrame >= m_Frames.Length)
		{
			return -1;
		}
		return m_Frames[a_iFrame];
	}

	/// <summary>
	/// 指定フレームから次に口の形が変わるまでのフレーム数(変わらなければ終わりまで)
	/// </summary>
	public int GetDeltaFrameNextLip(int a_iFrame)
	{
		if (a_iFrame < 0 || a_iFrame >= m_Frames.Length)
		{
			return -1;
		}
		byte now = m_Frames[a_iFrame];
		int next = a_iFrame + 1;
		while (next < m_Frames.Length && m_Frames[next] == now)
		{
			next++;
		}
		return next - a_iFrame;
	}
}
