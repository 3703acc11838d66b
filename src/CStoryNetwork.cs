using UnityEngine;

/// <summary>
/// Fetches the story list (with each story's read status) for the story scene.
/// </summary>
public class CStoryNetwork : CSceneNetworkBase
{
	public enum eREQUEST_TYPE
	{
		eREQUEST_STORY_LIST = 0,	// ストーリー一覧
	}

	private CGetStoryListRequest m_GetStoryListRequest = new CGetStoryListRequest();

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
			case eREQUEST_TYPE.eREQUEST_STORY_LIST:
				CMonoSingleton<CNetworkManager>.Instance.Request( m_GetStoryListRequest );
				m_Request.Add( m_GetStoryListRequest );
				break;
		}

		m_bRequest = true;
	}
}
