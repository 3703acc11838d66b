using UnityEngine;

/// <summary>
/// Tells the server that the story being read has ended (it marks it read and gives its reward the
/// first time). The story is the one in CStoryParam.m_SelectedStoryMstID.
/// </summary>
public class CAdventureNetwork : CSceneNetworkBase
{
	public enum eREQUEST_TYPE
	{
		eREQUEST_END_STORY = 0,	// ストーリー終了
	}

	private CEndStoryRequest m_EndStoryRequest = new CEndStoryRequest();

	// 更新
	private void Update()
	{
		// 親クラス更新
		base.Update();
	}

	public override void Request( int a_iType )
	{
		if( m_bRequest == true )
		{
			return;
		}

		switch( (eREQUEST_TYPE)a_iType )
		{
			case eREQUEST_TYPE.eREQUEST_END_STORY:
				CMonoSingleton<CNetworkManager>.Instance.Request( m_EndStoryRequest );
				m_Request.Add( m_EndStoryRequest );
				break;
		}

		m_bRequest = true;
	}
}
