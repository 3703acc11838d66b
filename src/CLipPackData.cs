using System.Collections.Generic;
//----------------------------------------------
//	CLipPackData.cs
//      口パクデータのパック
//----------------------------------------------

/// <summary>
/// A pack of lip tracks read from one lip resource. Layout (little endian): int32 track count,
/// then for each track an int32 frame count followed by one byte per frame (the CLip.eTYPE mouth
/// shape of that 1/60 s frame). Lip IDs count from 1; GetData takes the 0-based entry.
/// </summary>
public class CLipPackData
{
	public enum eIDSetup
	{
		eDefault = 1,	// 最初の口パク
	};

	private List<CLipData> m_DataList = new List<CLipData>();
	private bool m_bData = false;

	/// <summary>
	/// バイナリから読み込む
	/// </summary>
	public void Set(byte[] a_Bytes)
	{
		Release();
		if (a_Bytes == null || a_Bytes.Length < 4)
		{
			return;
		}

		int pos = 0;
		int num = ReadInt(a_Bytes, ref pos);
		for (int i = 0; i < num && pos + 4 <= a_Bytes.Length; i++)
		{
			int frameNum = ReadInt(a_Bytes, ref pos);
			if (frameNum < 0 || pos + frameNum > a_Bytes.Length)
			{
				break;
			}
			byte[] frames = new byte[frameNum];
			System.Array.Copy(a_Bytes, pos, frames, 0, frameNum);
			pos += frameNum;
			m_DataList.Add(new CLipData(frames));
		}
		m_bData = true;
	}

	/// <summary>
	/// 読み込み済みか
	/// </summary>
	public bool IsData()
	{
		return m_bData;
	}

	/// <summary>
	/// 指定番号(0から)の口パク。無ければnull
	/// </summary>
	public CLipData GetData(int a_iIndex)
	{
		if (a_iIndex < 0 || a_iIndex >= m_DataList.Count)
		{
			return null;
		}
		return m_DataList[a_iIndex];
	}

	/// <summary>
	/// 解放
	/// </summary>
	public void Release()
	{
		m_DataList.Clear();
		m_bData = false;
	}

	private static int ReadInt(byte[] a_Bytes, ref int a_iPos)
	{
		int value = a_Bytes[a_iPos] | (a_Bytes[a_iPos + 1] << 8) | (a_Bytes[a_iPos + 2] << 16) | (a_Bytes[a_iPos + 3] << 24);
		a_iPos += 4;
		return value;
	}
}
