//--------------------------------------------------
//
// CPresentParam.cs
// 
// 
//--------------------------------------------------

using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds the present box entries. CNoticeParam also reads GetPresentMax for its present count.
/// </summary>
public class CPresentParam
{
	/// <summary>
	/// Must not exceed the four names in m_PresentNameTable, because DummyInit indexes that table
	/// with the loop counter.
	/// </summary>
	private const int kPRESENT_MAX = 4;

	private List<CAsGetPresentBox> m_PresentParam = new List<CAsGetPresentBox>();

	private string[] m_PresentNameTable =
	{
		"眼鏡", "ピアス", "ジャージ(上)", "ジャージ(下)",
	};

	public CAsGetPresentBox GetPresentData(int a_iNum)
	{
		return m_PresentParam[a_iNum];
	}

	public void AddPresentData(CAsGetPresentBox a_Param)
	{
		m_PresentParam.Add(a_Param);
	}

	public int GetPresentMax()
	{
		return m_PresentParam.Count;
	}

	public void PresentDataAllClear()
	{
		m_PresentParam.Clear();
	}

	public void DummyInit()
	{
		for( int loop = 0; loop < kPRESENT_MAX; loop++ )
		{
			CAsGetPresentBox wk = new CAsGetPresentBox();
			wk.name = m_PresentNameTable[loop];
			// The sample quantities run from 0 to 3, following the loop counter.
			wk.num = loop;
			m_PresentParam.Add( wk );
		}
	}
}
