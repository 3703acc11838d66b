/*
 * Keeps a static creation parameter that outlives scene loads, and offers one call that stores it
 * and switches scenes.
 */
using UnityEngine;

public class CSceneBase : MonoBehaviour
{
	// パラメータ
	public class CCreateSceneParameter
	{
	}

	// 作成シーンのパラメータ
	protected static CCreateSceneParameter m_CreateParam;


	//謎輝きパーティクル映ったままのシーン移動用に挟む処理
	public static void LoadSceneWithParam( CSceneBase.CCreateSceneParameter a_param, string a_sceneName)
	{
		m_CreateParam = a_param;

		// An empty name only stores the parameter; otherwise the mask is hidden and the background
		// time saved before loading, then the background is attached with false.
		if( a_sceneName != string.Empty ) 
		{
			CMonoSingleton<CControlMask>.Instance.SetActive( false );
			CMonoSingleton<CBackGroundObject>.Instance.SaveTime();
			Application.LoadLevel(a_sceneName);
			CMonoSingleton<CBackGroundObject>.Instance.Attach( false );
		}
	}


	// アプリケーションがフォアグラウンドになった際の呼び出し（シーン更新時に特有の処理を置くために分けておく）
	void OnApplicationPause(bool a_pauseStatus)
	{
	}
}
