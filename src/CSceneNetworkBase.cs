/*
 * Tracks one batch of network requests per component and reports when it is done. Each frame
 * Update waits until every request in the batch has ended. It then collects each status code other
 * than 10000 that is not on the exclusion list, registers those requests with CNetworkErrorManager
 * and enters error mode. In error mode it waits for the error manager to finish, then requeues the
 * requests on its retry list or gives up. isRequest and GetStatusCodes expose the result to the
 * scene code.
 */
using UnityEngine;
using System.Collections.Generic;

public class CSceneNetworkBase : MonoBehaviour {
	/// <summary>
	/// Set by a subclass's Request; cleared only in Update, when a batch ends without recorded
	/// errors or when the error manager offers no retries.
	/// </summary>
	protected bool	m_bRequest		= false;		//通信中フラグ
	/// <summary>
	/// While set, Update waits on CNetworkErrorManager instead of polling the batch.
	/// </summary>
	protected bool	m_bRequestError	= false;		//リクエスト失敗フラグ

	//リクエスト情報
	protected List<CRequestBase>	m_Request		= new List<CRequestBase>();	//通信インスタンスリスト

	//ステータスコードリスト
	protected List<int>				m_Status		= new List<int>();	//取ってきたステータスコードリスト

	//除外ステータスコードリスト
	protected List<int>				m_ExclusionStatus = new List<int>();	//除外ステータスコードリスト

	//*****************************************
	// Public  : リクエスト
	// Private : None
	// Param   : a_iType : リクエストタイプ (各継承クラスのENUMをintに変換してください)
	//*****************************************
	public virtual void Request( int a_iType ) {
	}

	//*****************************************
	// Public  : Unity関数
	// Private : None
	// Param   : None
	//*****************************************
	protected void Update() {
		//予約なければスルー
		if( !m_bRequest ) {
			return;
		}

		//リトライONならリトライ
		if( m_bRequestError ) {
			//リトライ終了
			if( CMonoSingleton<CNetworkErrorManager>.Instance.IsEnd() ) {
				// When the retry list is not empty, its requests form a new batch and request mode
				// continues. An empty list ends request mode and leaves m_Status with the failing
				// codes, so callers can see them.
				m_bRequestError				= false;

				//リトライ希望通信があったら
				if( CMonoSingleton<CNetworkErrorManager>.Instance.GetRetryList().Count > 0 ) {
					for( int i = 0; i < CMonoSingleton<CNetworkErrorManager>.Instance.GetRetryList().Count; ++i ) {
						//リクエストキューイング
						CMonoSingleton<CNetworkManager>.Instance.Request( CMonoSingleton<CNetworkErrorManager>.Instance.GetRetryList()[ i ], 2 );
						m_Request.Add( CMonoSingleton<CNetworkErrorManager>.Instance.GetRetryList()[ i ] );
					}
				}
				//リトライ希望通信がなかったらどうしようもないから終了
				else {
					m_bRequest					= false;
				}
			}
			return;
		}

		//NW中ON
		CMonoSingleton<CNetworkManager>.Instance.SetNetworkCheck( true );

		//通信待ち
		bool bEnd = false;
		// Polling continues while any request in the batch has not ended; bEnd is true in that
		// case, so the method returns and tries again next frame.
		foreach( CRequestBase KeyRequest in m_Request ) {
			if( !KeyRequest.IsRequestEnd() ) {
				bEnd = true;
				break;
			}
		}
		if( bEnd ) {
			return;
		}

		//リトライFLG解除
		m_bRequestError		= false;

		//通信終了
		m_Status.Clear();
		// Code 10000 counts as success here. Example: a batch returning 10000 and 400, with 400 on
		// the exclusion list, leaves m_Status empty and no error flag, so the request ends as a
		// success.
		foreach( CRequestBase KeyRequest in m_Request ) {
			//通信エラー
			if( KeyRequest.GetStatusCode() != 10000 ) {
				//除外リストとチェック
				bool bExist = false;
				foreach( int Value in m_ExclusionStatus ) {
					if( KeyRequest.GetStatusCode() == Value ) {
						bExist = true;
						break;
					}
				}
				if( !bExist ) {
					m_Status.Add( KeyRequest.GetStatusCode() );

					//通信エラーをコモンエレメントに登録(登録の中でリトライカウント減算)
					CMonoSingleton<CNetworkErrorManager>.Instance.Add( KeyRequest );
					m_bRequestError				= true;
				}
			}

			//お知らせウィンドウ登録
			CMonoSingleton<CNoticeWindowManager>.Instance.AddParam( KeyRequest.GetNotification() );
		}
		// Notices are registered for every request whatever its status, and the batch is emptied
		// so that retries start a fresh one.
		m_Request.Clear();

		//リトライ成功
		if( !m_bRequestError ) {
			m_bRequest = false;
		}

		//NW中OFF
		CMonoSingleton<CNetworkManager>.Instance.SetNetworkCheck( false );
	}

	//*****************************************
	// Public  : リクエスト
	// Private : None
	// Param   : None
	//*****************************************
	public bool isRequest() {
		return m_bRequest;
	}

	//*****************************************
	// Public  : ステータスコードリスト取得
	// Private : None
	// Param   : None
	//*****************************************
	public List<int> GetStatusCodes() {
		// The method returns the field's own list, which Update clears and refills when the next
		// batch completes.
		return m_Status;
	}

	/*----------------------------------------------------------------------------

		通信エラー除外コードリスト

	-----------------------------------------------------------------------------*/
	//*****************************************
	// Public  : リストをクリア
	// Private : None
	// Param   : なし
	//*****************************************
	public void ClearExclusionList() {
		m_ExclusionStatus.Clear();
	}

	//*****************************************
	// Public  : リストに追加
	// Private : None
	// Param   : なし
	//*****************************************
	public void AddExclusionList( int a_StatusCode ) {
		// Duplicates are allowed; entries stay in effect across requests until ClearExclusionList
		// is called.
		m_ExclusionStatus.Add( a_StatusCode );
	}
}
