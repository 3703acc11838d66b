//--------------------------------------------------
//
// CNoticeParam.cs
// メニューなどのお知らせ系パラメータークラス
// 
//--------------------------------------------------

using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Caches notice data for menus: the new-notice counts, a list of information entries and the
/// current target. Each of these is replaced through its setter.
/// </summary>
public class CNoticeParam
{	
	/// <summary>
	/// DummyInit uses this as the sample count of new friends.
	/// </summary>
	private const int kNOTICE_MAX = 5;

	private List<CAsGetInformationList>	m_InformationParam = new List<CAsGetInformationList>();

	private CAsGetNewInformation m_NewNoticeParam = new CAsGetNewInformation();

	private CAsGetTarget m_TargetParam = new CAsGetTarget();

	public CAsGetNewInformation GetNewNoticeParam()
	{
		return m_NewNoticeParam;
	}
	
	public void SetNewNoticeParam( CAsGetNewInformation a_Param )
	{
		m_NewNoticeParam = a_Param;
	}

	/// <summary>
	/// a_iNum must lie between 0 and GetInformationMax() - 1. The list throws for any other index.
	/// </summary>
	public CAsGetInformationList GetInformationParam( int a_iNum )
	{
		return m_InformationParam[a_iNum];
	}

	public void AddInformationParam( CAsGetInformationList a_Param )
	{
		m_InformationParam.Add( a_Param );
	}

	public void InformationParamClear()
	{
		m_InformationParam.Clear();
	}

	public int GetInformationMax()
	{
		return m_InformationParam.Count;
	}

	public CAsGetTarget GetTargetParam()
	{
		return m_TargetParam;
	}
	
	public void SetTargetParam( CAsGetTarget a_Param )
	{
		m_TargetParam = a_Param;
	}

	public void DummyInit()
	{
		// Reads the count from the present cache, so CPresentParam must be filled first for this
		// sample to show a non-zero count.
		m_NewNoticeParam.present_count					= CMonoSingleton<CParamManager>.Instance.m_PresentParam.GetPresentMax();
		m_NewNoticeParam.friend_new_count				= kNOTICE_MAX;
		m_NewNoticeParam.information_count				= 3;
		m_NewNoticeParam.target_name					= "達成したチャレンジがあります。報酬を受け取りましょう！";
		m_NewNoticeParam.target_move_scene				= 12;

		// Each call adds five entries, so calling it twice leaves ten. information_count above
		// stays 3 whatever the list holds.
		for( int loop = 0; loop < 5; loop++ )
		{
			CAsGetInformationList wk = new CAsGetInformationList();
			wk.move_scene = 22;
			m_InformationParam.Add( wk );
		}

		m_TargetParam.name				= "ストーリーを読もう！";
		m_TargetParam.move_scene		= 4;
	}
}
