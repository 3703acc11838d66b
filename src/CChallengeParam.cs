/*
 * Keeps an ordered list of challenge records and offers append, clear, read by index, total count
 * and count by challenge_type over it. Records come in one at a time through AddChallengeParam, or
 * as a batch of placeholders from DummyInit. Neither clears the list first, so ChallengeParamClear
 * must run before a refill to avoid duplicates. Valid indices for GetChallengeParam run from 0 to
 * GetChallengeParamMax minus 1.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// チャレンジ保持
/// </summary>
public class CChallengeParam
{
	const int kCHALLENGE_MAX					= 10;

	List<CAsGetChallengeList> m_ChallengeParam	= new List<CAsGetChallengeList>();				// チャレンジパラメータ (配列)
	
	// ------------------------------------------------------------
	// 初期化
	// constract
	// ------------------------------------------------------------
	public CChallengeParam()
	{
	}
	
	// ------------------------------------------------------------
	// ダミーデータ代入
	// dummy initialize
	// ------------------------------------------------------------
	public void	DummyInit()
	{
		// Appends without clearing, so two calls leave 20 records with ids "0" to "9" each present
		// twice.
		for( int i = 0 ; i < kCHALLENGE_MAX ; i++ ) 
		{
			CAsGetChallengeList l_Param = new CAsGetChallengeList();
			l_Param.usr_challenge_id 		= i.ToString();
			l_Param.name 					= "チャレンジ"+i.ToString();
			l_Param.detail 					= "０１２３４５６７８９";
			// The int overload of Random.Range excludes its upper bound, so challenge_type is 1 to
			// 4 and never 5.
			l_Param.challenge_type			= UnityEngine.Random.Range( 1 , 5 );
			l_Param.reward_resource_id		= 20;
			l_Param.reward_sprite_name		= "tex_21thum_item_00_drink_01";
			l_Param.reward_name				= CDefine.kSTONE_NAME;
			l_Param.reward_num				= 1;
			l_Param.status					= 0;
			l_Param.reward_flag				= 0;
			l_Param.execution_num			= kCHALLENGE_MAX;
			l_Param.condition_num			= kCHALLENGE_MAX;

			m_ChallengeParam.Add( l_Param );
		}
	}
	
	// ------------------------------------------------------------
	// パラメータ追加
	// add param
	// a_Param				: パラメータ
	// ------------------------------------------------------------
	public void	AddChallengeParam( CAsGetChallengeList a_Param )
	{
		m_ChallengeParam.Add( a_Param );
	}
	
	// ------------------------------------------------------------
	// 全クリア
	// clear
	// ------------------------------------------------------------
	public void	ChallengeParamClear()
	{
		m_ChallengeParam.Clear();
	}
	
	// ------------------------------------------------------------
	// チャレンジパラメータ取得
	// get param
	// a_iNum		: 番号
	// ------------------------------------------------------------
	public CAsGetChallengeList	GetChallengeParam( int a_iNum )
	{
		// No bounds check here; an index below 0 or not below Count throws
		// ArgumentOutOfRangeException.
		return ( m_ChallengeParam[a_iNum] );
	}

	public int GetChallengeParamMax()
	{
		return ( m_ChallengeParam.Count );
	}

	public int	GetChallengeParamMaxByType( int a_iType )
	{
		int l_iNum	= 0;

		for( int i = 0 ; i < m_ChallengeParam.Count ; i++ ) 
		{
			// Linear scan over the whole list: for types 1, 3, 1 and a_iType 1 the result is 2,
			// and an empty list gives 0.
			if( m_ChallengeParam[i].challenge_type == a_iType )
			{
				l_iNum ++;
			}
		}

		return( l_iNum );
	}
}
