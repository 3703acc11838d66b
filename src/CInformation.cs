/*
 * Shows the home information banners one at a time. SetBannerData copies the entries with a
 * nonzero resource_id from CNoticeParam. The next and previous buttons cycle through them and wrap
 * around at both ends. A tap stores the shown entry's move_scene in m_iSceneID, then runs the
 * registered event.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ホームのインフォメーションバナー。配信中のインフォメーションのうち画像のある物を1枚ずつ出し、
/// タップで m_iSceneID に移動先を入れて登録関数(CHome.ChangeBannerScene)を呼ぶ。
/// </summary>
public class CInformation : MonoBehaviour
{
	public UISprite				m_Banner;						// バナー画像
	public List<EventDelegate>	m_Event = new List<EventDelegate>();	// タップ時に呼ぶ関数

	[HideInInspector]
	public int					m_iSceneID = -1;				// 移動先シーンID

	private List<CAsGetInformationList>	m_BannerList = new List<CAsGetInformationList>();
	private int							m_iIndex = 0;			// 表示中のバナー

	/// <summary>
	/// CNoticeParam のインフォメーション a_iMax 件からバナーを作る(resource_id が 0 の物は出さない).
	/// </summary>
	public void SetBannerData( int a_iMax )
	{
		m_BannerList.Clear();
		for( int i = 0; i < a_iMax; i++ )
		{
			CAsGetInformationList info = CMonoSingleton<CParamManager>.Instance.m_NoticeParam.GetInformationParam( i );
			if( info.resource_id != 0 )
			{
				m_BannerList.Add( info );
			}
		}
		m_iIndex = 0;
		SetBanner();
	}

	private void SetBanner()
	{
		m_Banner.gameObject.SetActive( m_BannerList.Count > 0 );
		if( m_BannerList.Count > 0 )
		{
			m_Banner.spriteName = m_BannerList[ m_iIndex ].sprite_name;
		}
	}

	//------------------------------------------------------------
	// ボタン

	public void OnClickBanner()
	{
		if( m_BannerList.Count == 0 )
		{
			return;
		}
		m_iSceneID = m_BannerList[ m_iIndex ].move_scene;
		if( m_Event.Count > 0 )
		{
			// The first delegate's first parameter gets this component, so the handler can read
			// m_iSceneID from it.
			EventDelegate.Parameter parameter = m_Event[0].parameters[0];
			parameter.obj = this;
			EventDelegate.Execute( m_Event );
		}
		else
		{
			Debug.LogError( "Not Set Information EventDelegate!" );
		}
	}

	public void OnClickNext()
	{
		if( m_BannerList.Count > 0 )
		{
			m_iIndex = ( m_iIndex + 1 ) % m_BannerList.Count;
			SetBanner();
		}
	}

	public void OnClickPrev()
	{
		if( m_BannerList.Count > 0 )
		{
			// Adding Count before subtracting keeps the index non-negative: with 3 banners, index
			// 0 goes to (0+3-1)%3 = 2.
			m_iIndex = ( m_iIndex + m_BannerList.Count - 1 ) % m_BannerList.Count;
			SetBanner();
		}
	}
}
