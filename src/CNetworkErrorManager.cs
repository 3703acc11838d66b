/*
 * Shows network error popups one failed request at a time and decides what happens to each
 * request. Callers queue failed requests with Add. Update then runs a state machine stored in
 * m_iProgress: it blocks input with m_CtrlMask, picks a popup by status code and waits for a
 * button. The request is then dropped, moved to the retry list, followed by a question about
 * returning to the title, or followed by a scene change. IsEnd reports the idle state, and after
 * that callers read GetRetryList to resend what the user chose to retry.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 通信エラー処理.
/// </summary>
public class CNetworkErrorManager : CMonoSingleton<CNetworkErrorManager>
{
	/* ***********************************************************
	 * public fields
	 * ***********************************************************/
	//! ポップアップ
	public	CPopup	m_Popup;
	//!　キャッチ用のオブジェクト
	public	GameObject	m_CtrlMask;

	//! 現在通信中のリクエスト
	CRequestBase	m_NowRequest;
	
	List< CRequestBase >	m_Request	= new List<CRequestBase>();
	/// <summary>
	/// Requests the user chose to retry. Cleared when a new round starts and after a scene change,
	/// but kept when the queue just empties so callers can fetch them.
	/// </summary>
	List< CRequestBase >	m_Retry		= new List<CRequestBase>();
	
	int						m_iProgress;
	
	// タイトルへ戻るかの確認中
	bool					m_bGoTitleCheck;
	
	// next scene
	int						m_iNextScene;
	CSceneBase.CCreateSceneParameter	m_SceneParam;
	
	/// <summary>
	/// Order matters, because several steps advance with m_iProgress++ and so each member must
	/// directly follow the state before it.
	/// </summary>
	enum ePROG
	{
		eWAIT,
		eSTART,
		ePOPUP,
		ePOPUP_WAIT,
		ePOPUP_END,
		eRETRY,
		eCHANGE_SCENE,
		eCHANGE_SCENE_END,
	};

	//! 開始
	void Start ()
	{
	}
	
	//! Update
	void Update()
	{
		switch( (ePROG)m_iProgress )
		{
		case ePROG.eWAIT:
			if( 0 < m_Request.Count )
			{
				m_CtrlMask.SetActive( true );
				m_Retry.Clear();
				m_iProgress++;
			}
			break;
		
		case ePROG.eSTART:
			if( 0 < m_Request.Count )
			{
				// The oldest request stays at index 0 while its popup is up. Later states remove
				// it, so returning here handles it again if it was not removed.
				m_NowRequest	= m_Request[0];
				CPopup.ePOPUP_TYPE	PopupType		= CPopup.ePOPUP_TYPE.ePOPUP_TYPE_OK;
				bool				bIsAllUserError	= false;
				bool				bIsCenter		= false;
				
				// The default is an OK popup. The YES/NO group is the retryable set, 35000 gets a
				// centered popup, and any code not listed keeps the OK popup and is dropped after
				// it closes.
				switch( m_NowRequest.GetStatusCode() )
				{
				case 20000:
				case 20003:
				case 20004:
				case CNetworkError.APP_VERSION_ERROR:
					break;
					
				case 20001:
					bIsAllUserError = true;
					break;
					
				case CNetworkError.TIME_OUT:
				case CNetworkError.REQUEST_ERROR:
				case 30002:
				case 30003:
				case 30004:
				case -10010:
				case 34000:
					bIsAllUserError	= true;
					PopupType		= CPopup.ePOPUP_TYPE.ePOPUP_TYPE_YESNO;
					break;
					
				case 35000:
					{
						// フェードの読み込みアイコンを非表示にする.
						CFadeManager.Instance.SetReadIconDraw(false);
					}
					bIsCenter		= true;
					bIsAllUserError	= true;
					break;
					
				// This code shows no popup. It clears the saved live flag, drops the request and
				// stays in eSTART, so the next queued request is handled on the next frame.
				case 32001:
					{
						// ライブ中フラグを折る.
						CSaveDataManager.Instance.Load<CMusicParameter>(CSaveDataManager.eDATA_TYPE.eMUSIC_DATA);
						CSaveDataManager.Instance.Save(CSaveDataManager.eDATA_TYPE.eMUSIC_DATA);
						CMusicParameter	music_param	= CSaveDataManager.Instance.GetData<CMusicParameter>(CSaveDataManager.eDATA_TYPE.eMUSIC_DATA);
						music_param.m_isLive		= false;
						CSaveDataManager.Instance.Save(CSaveDataManager.eDATA_TYPE.eMUSIC_DATA);
					}
					m_Request.Remove(m_NowRequest);
					return;
				}
				
				m_Popup.SetNetworkErrorButton(bIsAllUserError);
				m_Popup.SetCenter(bIsCenter);
				m_Popup.Create( m_NowRequest.GetErrorMessage(), PopupType );
				m_Popup.PlayViewAnimation( true );
				m_CtrlMask.SetActive( true );
				m_iProgress++;
			}
			else
			{
				// With the queue empty the round ends: the mask turns off and progress returns to
				// eWAIT, which makes IsEnd true.
				m_CtrlMask.SetActive( false );
				m_Request.Clear();
				m_iProgress = 0;
			}
			break;
		
		case ePROG.ePOPUP:
			if( m_Popup.IsEndAnimation() == false )
			{
				break;
			}
			m_CtrlMask.SetActive( false );
			m_iProgress++;
			break;
			
		case ePROG.ePOPUP_WAIT:
			if( m_Popup.GetPushButton() != CPopup.ePOPUP_BUTTON_RET.BUTTON_RET_NONE )
			{
				// For APP_VERSION_ERROR any button opens the store page and resets the button, so
				// the popup stays up and this state does not advance for that code.
				if( m_NowRequest.GetStatusCode() == CNetworkError.APP_VERSION_ERROR )
				{
					Application.OpenURL( CAppSetting.Instance.AppStoreURL );
					m_Popup.RestPushButton();
				}
				else
				{
					m_CtrlMask.SetActive( true );
					m_Popup.PlayViewAnimation( false );
					m_iProgress++;
				}
			}
			break;
		
		case ePROG.ePOPUP_END:
			if( m_Popup.IsEndAnimation() == false )
			{
				break;
			}
			if( m_bGoTitleCheck == true )
			{
				m_bGoTitleCheck = false;
				if( m_Popup.GetPushButton() == CPopup.ePOPUP_BUTTON_RET.BUTTON_RET_OK )
				{
					// OK on the title question changes to scene 0 directly. Any other answer
					// returns to eSTART, and because the request is still at index 0, its error
					// popup is shown again.
					CSceneManager.Instance.SetApplySameSceneOnce( true );
					CSceneBase.CCreateSceneParameter	param = new CTitle.CTitleCreateParam();
					(param as CTitle.CTitleCreateParam).m_bIsFade = true;
					CSceneManager.Instance.ChangeScene( 0, param, true, 0f, 0, null );
					m_iProgress = (int)ePROG.eCHANGE_SCENE_END;
				}
				else
				{
					m_iProgress = (int)ePROG.eSTART;
				}
			}
			else
			{
				switch( m_NowRequest.GetStatusCode() )
				{
				case 20000:
				case 20001:
				case 20003:
				case 20004:
				case 35000:
					CFadeManager.Instance.SetReadIconDraw(true);
					m_iNextScene = 0;
					m_iProgress = (int)ePROG.eCHANGE_SCENE;
					break;
					
				case CNetworkError.TIME_OUT:
				case CNetworkError.REQUEST_ERROR:
				case 30002:
				case 30003:
				case 30004:
				case -10010:
				case 34000:
					// OK means retry: the request moves to m_Retry and the next one is handled.
					// Otherwise the same popup is reused to ask about returning to the title;
					// m_bGoTitleCheck flags this, and flow goes back through ePOPUP.
					if( m_Popup.GetPushButton() == CPopup.ePOPUP_BUTTON_RET.BUTTON_RET_OK )
					{
						m_Retry.Add( m_NowRequest );
						m_Request.Remove( m_NowRequest );
						m_iProgress = (int)ePROG.eSTART;
					}
					else
					{
						m_bGoTitleCheck = true;
						m_Popup.SetNetworkErrorButton(false);
						m_Popup.Create( "タイトル画面へ戻ります。\nよろしいですか。", CPopup.ePOPUP_TYPE.ePOPUP_TYPE_YESNO );
						m_Popup.PlayViewAnimation( true );
						m_iProgress = (int)ePROG.ePOPUP;
					}
					break;
					
				default:
					m_Request.Remove( m_NowRequest );
					m_iProgress = (int)ePROG.eSTART;
					break;
				}
			}
			break;
			
		case ePROG.eCHANGE_SCENE:
			m_SceneParam = null;
			// Only scene ids 0 and 30 get a creation parameter; any other id passes null.
			if( m_iNextScene == 0 )
			{
				m_SceneParam = new CTitle.CTitleCreateParam();
				(m_SceneParam as CTitle.CTitleCreateParam).m_bIsFade = true;
			}
			else if( m_iNextScene == 30 )
			{
				m_SceneParam = new CResourceDownloadScene.CResourceDownloadSceneCreateParam();
				(m_SceneParam as CResourceDownloadScene.CResourceDownloadSceneCreateParam).m_bIsFade = true;
			}
			CSceneManager.Instance.SetApplySameSceneOnce( true );
			CSceneManager.Instance.ChangeScene( m_iNextScene, m_SceneParam, true, 0.5f, 0, null );
			m_iProgress = (int)ePROG.eCHANGE_SCENE_END;
			break;
			
		case ePROG.eCHANGE_SCENE_END:
			// Once the scene change completes, everything is cleared, retries included, so a round
			// ending in a scene change leaves nothing to resend.
			if( CSceneManager.Instance.IsChangeSceneEnd() == false )
			{
				break;
			}
			m_CtrlMask.SetActive( false );
			m_Retry.Clear();
			m_Request.Clear();
			m_iProgress = 0;
			break;
		}
	}
	
	//! リクエスト追加
	public void Add( CRequestBase a_Request )
	{
		m_Request.Add( a_Request );
	}
	
	//! 終了してるか
	public bool IsEnd()
	{
		// Progress 0 is eWAIT. A request that was just added still reads as ended until Update
		// first sees it and starts a round.
		return( m_iProgress == 0 );
	}
	
	//! リトライのリクエストリストを取得
	public List< CRequestBase > GetRetryList()
	{
		// Returns the list itself rather than a copy, so a later Clear in Update also empties what
		// the caller holds.
		return( m_Retry );
	}
}
