/*
 * Switches scenes one at a time. ChangeScene checks the request and starts a coroutine that waits
 * a frame, optionally fades the screen in with CFadeManager and waits for it, and loads the scene
 * by name. It then adds the scene's class, looked up by name in CSceneList.m_SceneInfo, to a new
 * root object named after the scene. m_bChangeScene blocks further requests from the start of
 * ChangeScene until that class has been added.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// シーン切り替え管理。フェードで画面を覆い、CSceneBase.LoadSceneWithParam でシーンを読み、
/// 新しいシーンのルートオブジェクトに CSceneList.m_SceneInfo の生成クラスを付ける。
/// シーンIDは CSceneList.eSCENE の値。
/// </summary>
public class CSceneManager : CMonoSingleton<CSceneManager>
{
	/// <summary>
	/// シーン切り替え終了時関数.
	/// </summary>
	public delegate void ChangeEndFunc();

	/// <summary>
	/// Because eMAX is outside the table, IsSameScene is false for every valid ID, so the first
	/// ChangeScene is never skipped as a repeat.
	/// </summary>
	private int		m_iSceneID				= (int)CSceneList.eSCENE.eMAX;	// 現在のシーンID(まだ無い時は表の外の eMAX)
	private int		m_iNextSceneID			= -1;		// 切り替え先のシーンID
	private bool	m_bChangeScene			= false;	// 切り替え中
	private bool	m_bApplySameSceneOnce	= false;	// 同じシーンへの切り替えを一度だけ許す

	/// <summary>
	/// アプリ起動時にプレイヤーから呼ばれる。起動シーンに常駐するサウンド、テーブル、通信と端末情報を先に作り(次のフレームで Start)、タイトルシーンへ。
	/// </summary>
	public static void StartApp()
	{
		CMonoSingleton<CSoundManager>.Instance.enabled = true;
		CMonoSingleton<CTableManager>.Instance.enabled = true;
		CMonoSingleton<CNetworkManager>.Instance.enabled = true;
		CMonoSingleton<CDeviceManager>.Instance.enabled = true;
		CMonoSingleton<CSceneManager>.Instance.ChangeScene( (int)CSceneList.eSCENE.eTITLE );
	}

	/// <summary>
	/// If no listed class has an instance in the open scene, m_iSceneID stays at eMAX.
	/// </summary>
	public override void OnInitialize()
	{
		// シーンを跨いで切り替えを続けるため
		DontDestroyOnLoad( gameObject );

		// シーンから直接起動された時は、そのシーンの生成クラスから現在のシーンIDを決める
		for( int i = 0; i < CSceneList.m_SceneInfo.Length; i++ )
		{
			// System.Type.GetType with a name that is not assembly-qualified only searches the
			// calling assembly and mscorlib, so m_className must resolve that way to be found here
			// and in ChangeSceneProc.
			System.Type type = System.Type.GetType( CSceneList.m_SceneInfo[ i ].m_className );
			if( type != null && FindObjectOfType( type ) != null )
			{
				m_iSceneID = i;
				break;
			}
		}
	}

	/// <summary>
	/// シーン切り替え。a_bFade が true なら a_fFadeTime 秒で画面を覆ってから読む
	/// (覆いを外すのは新しいシーンの FadeOut)。
	/// 切り替え中の要求、範囲外のID、今と同じシーン(SetApplySameSceneOnce で一度だけ許可)は無視する。
	/// </summary>
	public void ChangeScene( int a_iSceneID, CSceneBase.CCreateSceneParameter a_Param = null, bool a_bFade = false, float a_fFadeTime = 0.2f, int a_iFadeType = 0, ChangeEndFunc a_EndFunc = null )
	{
		if( a_iSceneID < 0 || a_iSceneID >= (int)CSceneList.eSCENE.eMAX )
		{
			Debug.LogWarning( "ChangeScene: invalid scene id " + a_iSceneID );
			return;
		}
		if( m_bChangeScene )
		{
			Debug.LogWarning( "ChangeScene: already changing to " + m_iNextSceneID + ", ignored " + a_iSceneID );
			return;
		}
		// The once flag is read and cleared only after the ID and busy checks, so a request
		// rejected by those keeps it for the next call, while any request that reaches here uses
		// it up.
		bool bApplySame = m_bApplySameSceneOnce;
		m_bApplySameSceneOnce = false;
		if( IsSameScene( a_iSceneID ) && !bApplySame )
		{
			return;
		}

		m_bChangeScene = true;
		m_iNextSceneID = a_iSceneID;
		StartCoroutine( ChangeSceneProc( a_iSceneID, a_Param, a_bFade, a_fFadeTime, a_iFadeType, a_EndFunc ) );
	}

	private IEnumerator ChangeSceneProc( int a_iSceneID, CSceneBase.CCreateSceneParameter a_Param, bool a_bFade, float a_fFadeTime, int a_iFadeType, ChangeEndFunc a_EndFunc )
	{
		// 呼び出し元のフレームを最後まで進めてから切り替える
		yield return null;

		if( a_bFade )
		{
			CMonoSingleton<CFadeManager>.Instance.FadeIn( a_fFadeTime, a_iFadeType );
			while( CMonoSingleton<CFadeManager>.Instance.IsFade() )
			{
				yield return null;
			}
		}

		CSceneList.stSceneInfo info = CSceneList.m_SceneInfo[ a_iSceneID ];
		Debug.Log( "ChangeScene: " + info.m_sceneName );
		// Set before loading, so the new ID is already current when the scene's class is added.
		m_iSceneID = a_iSceneID;
		CSceneBase.LoadSceneWithParam( a_Param, info.m_sceneName );

		// シーン名のルートオブジェクトに生成クラスを付ける
		GameObject root = new GameObject( info.m_sceneName );
		System.Type type = System.Type.GetType( info.m_className );
		if( type != null && typeof( MonoBehaviour ).IsAssignableFrom( type ) )
		{
			root.AddComponent( type );
		}
		else
		{
			Debug.LogError( "ChangeScene: no class " + info.m_className + " for scene " + info.m_sceneName );
		}

		// Cleared before the callback, so a_EndFunc may itself call ChangeScene without being
		// rejected as busy.
		m_bChangeScene = false;
		if( a_EndFunc != null )
		{
			a_EndFunc();
		}
	}

	/// <summary>
	/// 切り替え中か.
	/// </summary>
	public bool GetChangeSceneFlag()
	{
		return m_bChangeScene;
	}

	/// <summary>
	/// 切り替えが終わっているか.
	/// </summary>
	public bool IsChangeSceneEnd()
	{
		return !m_bChangeScene;
	}

	/// <summary>
	/// 現在のシーンID(読み込み後は新しいシーンのID).
	/// </summary>
	public int GetSceneID()
	{
		return m_iSceneID;
	}

	public bool IsSameScene( int a_iSceneID )
	{
		return m_iSceneID == a_iSceneID;
	}

	/// <summary>
	/// 次の ChangeScene だけ、今と同じシーンへの切り替えを許す.
	/// </summary>
	public void SetApplySameSceneOnce( bool a_bApply )
	{
		m_bApplySameSceneOnce = a_bApply;
	}
}
