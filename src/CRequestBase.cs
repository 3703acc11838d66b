/*
 * Base for server requests. Subclasses supply the AMF request through GetRequest and override the
 * Success, Error, TimeOut and EndCallBack hooks, which CNetworkManager calls before setting the
 * status code and end flag. Callers poll IsRequestEnd and GetStatusCode, and CNetworkErrorManager
 * shows GetErrorMessage. A further callback stored by SetEndCallback runs through
 * AddedEndCallback.
 */
using UnityEngine;
using AnimationOrTween;

/// <summary>
/// サーバーリクエスト基底クラス.
/// </summary>
public class CRequestBase
{
	public delegate void EndCallbackDelegate(int a_ID, string a_sTransaction, object arg);
	
	protected EndCallbackDelegate	m_EndCallback = null;
	protected object				m_EndCallbackArg = null;
	
	//! サーバーお知らせ
	protected CAsNotification		m_Notification;
	
	/// <summary>
	/// Starts true, so a request never sent reads as ended with NO_ERROR; CNetworkManager.Request
	/// sets it false before sending.
	/// </summary>
	protected bool	m_IsRequestEnd = true;
	protected string	m_ServerMessage = string.Empty;
	protected int		m_iStatusCode	= CNetworkError.NO_ERROR;
	
	/// <summary>コンストラクタ</summary>
	public CRequestBase()
	{
	}
	
	/// <summary>
	/// UCSSRequestを取得します.
	/// </summary>
	public virtual Ucss.AMFRequest GetRequest()
	{
		return null;
	}
	
	/// <summary>
	/// セッションを取得します.
	/// </summary>
	public CAsSession GetSession()
	{
		// Built fresh on each call, so it carries the current session, resource version and the
		// sequence that CNetworkManager updates from successful responses. app_version is fixed at
		// 1.
		return (new CAsSession{session_id = CMonoSingleton<CParamManager>.Instance.m_LoginParam.SessionCode ,
			usr_player_id = CMonoSingleton<CParamManager>.Instance.m_LoginParam.PlayerID ,app_version = 1,
			res_version = CAppSetting.Instance.ResVersion,sequence = CAppSetting.Instance.Sequence});
	}
	
	/// <summary>
	/// 終了コールバック
	/// </summary>
	public virtual void EndCallBack( int a_iID, string a_sTransaction ){}
	/// <summary>
	/// リクエスト成功処理
	/// </summary>
	/// <param name="a_result">A_Result.</param>
	/// <param name="a_sTransactionId">A_S transaction identifier.</param>
	public virtual void Success( CAsResult a_result, string a_sTransactionId ){}
	/// <summary>
	/// 通信エラー処理
	/// </summary>
	/// <param name="a_sError">A_S error.</param>
	/// <param name="a_sTransactionId">A_S transaction identifier.</param>
	public virtual void Error( string a_sError, string a_sTransactionId ){}
	/// <summary>
	/// タイムアウト処理
	/// </summary>
	/// <param name="a_sTransactionId">A_S transaction identifier.</param>
	public virtual void TimeOut( string a_sTransactionId ){}
	
	/// <summary>
	/// 通信結果のコールバックを設定.
	/// </summary>
    /// <param name="endCallBack">End call back.</param>
    /// <param name="arg">Argument.</param>
    public void SetEndCallback( EndCallbackDelegate endCallback, object arg )
    {
    	m_EndCallback = endCallback;
    	m_EndCallbackArg = arg;
    }
    
    /// <summary>
    /// 登録済みの通信結果のコールバックを呼ぶ.
    /// </summary>
    public void AddedEndCallback(int a_iID, string a_sTransaction)
    {
    	// CNetworkManager calls this only on a successful response. Its re-login flow uses it to
    	// resend the original request.
    	if (m_EndCallback != null)
    	{
    		m_EndCallback(a_iID, a_sTransaction, m_EndCallbackArg);
    	}
    }
	
	/// <summary>
	/// 通信が終了しているかを返す.
	/// </summary>
	/// <returns>true:終了.</returns>
	public bool IsRequestEnd()
	{
		return m_IsRequestEnd;
	}
	
	public void setIsRequestEnd( bool end = true )
	{
		m_IsRequestEnd = end;
	}
	
	public void SetStatusCode( int a_iStatusCode )
	{
		m_iStatusCode = a_iStatusCode;
	}
	
	public int GetStatusCode()
	{
		// While a send is in flight this logs an error and returns -1, so check IsRequestEnd
		// first.
		if( m_IsRequestEnd == false )
		{
			Debug.LogError("Error:Not communicating end");
			return -1;
		}
		
		return m_iStatusCode;
	}

    //! サーバーから送られてくるエラーメッセージを保存
    public void setMessage(string message)
    {
        m_ServerMessage = message;
    }

    //! サーバーからのエラーメッセージ or デフォルトのエラーメッセージを取得
    public string GetErrorMessage()
    {
        if (!string.IsNullOrEmpty(m_ServerMessage))
        {
            return m_ServerMessage;
        }
        // With no server message, the default text for the current status code is used.
        return CNetworkError.getDefaultMessage(m_iStatusCode);
    }
    
	//! お知らせの取得.
	public CAsNotification GetNotification()
	{
		return m_Notification;
	}
	
	//! サーバーから受信したお知らせのデータを保存.
	public void SetNotification( CAsNotification a_Notification )
	{
		m_Notification = a_Notification;
	}
}
