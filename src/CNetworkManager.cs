/*
 * Sends server requests over AMF through UCSS and manages their retries. Start initializes the
 * default service, InitApiServer and InitDataServer register two more services once each, and the
 * Change methods choose which service _service sends through. Request wraps a CRequestBase in
 * CRequestData, marks it not ended and sends it via ProcessRequest. Its callbacks either finish
 * the request (status code, callbacks, end flag, removal from _requestList) or set a sleep time
 * that Update counts down before resending. Update also shows a waiting object after 3 seconds of
 * network check.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Security.Cryptography;
using Ucss;

public class CNetworkManager : CMonoSingleton<CNetworkManager>
{
	/// <summary>
	/// When set, timeouts keep retrying whatever the count; error and empty-result paths still stop
	/// at kMaxRetryCount.
	/// </summary>
	public bool m_InfiniteRetry;
	
	bool m_isInitApiServer = false;

    bool m_isInitDataServer = false;

    public bool m_NetworkCheck;
    /// <summary>
    /// Seconds the network check has been on outside fades. Only SetNetworkCheck(false) resets it.
    /// </summary>
    float m_Time;
    [SerializeField]
    GameObject m_2DObject;
	
	public const int kMaxRetryCount = 2;
	public const float kSleepTime = 15.0f;
	public const int kDefaultTimeoutTime = 30;

	/// <summary>
	/// Per-send state. A _sleepTime above 0 means the request waits for a resend, _retryCount is
	/// compared against kMaxRetryCount, and _cancel, set by RequestCancel, is acted on when the
	/// response arrives.
	/// </summary>
	public class CRequestData
	{
		public float	_sleepTime;
		public int		_retryCount;
		public CRequestBase	_request;
		public bool _cancel;

		public CRequestData( CRequestBase a_Request, int retryCount )
		{
			_sleepTime = 0f;
			_retryCount = retryCount;
			_request = a_Request;
			_cancel = false;
		}
	}
	
	List<CRequestData> _requestList = new List<CRequestData>();
	UCSSservices _service = UCSSservices.AMFServicePHP;
	
	[SerializeField]
	bool m_LogVisible = true;
	
	/// <summary>
	/// Maps each sent transaction id to the service it went through, so RemoveTransaction can
	/// remove it from that service on any outcome.
	/// </summary>
	Dictionary<string, UCSSservices> m_TransactionIdHash = new Dictionary<string, UCSSservices>();
	
	void Start ()
	{
		CNetworkDebug.Instance.IsDebugLog = m_LogVisible;
		UCSSconfig.amfDefaultVersion		= 3;
		UCSSconfig.requestDefaultTimeOut	= kDefaultTimeoutTime;
		UCSS.InitService( UCSSprotocols.AMF, UCSSservices.AMFServicePHP, CAppSetting.ServerUrl, OnAMFInited, OnAMFError );
	}

	public void InitApiServer()
	{
		// The flag is set right after InitService, so later calls do nothing, whatever the init
		// result.
		if( m_isInitApiServer == false )
		{
			UCSS.InitService( UCSSprotocols.AMF, UCSSservices.AMFServicePHPForApiServer, CAppSetting.ServerUrl, OnAMFInited, OnAMFError );
			m_isInitApiServer = true;
		}
	}

    public void InitDataServer()
    {
        if (m_isInitDataServer == false)
        {
            UCSS.InitService(UCSSprotocols.AMF, UCSSservices.AMFServicePHPForDataServer, CAppSetting.ResourceServerUrl, OnAMFInited, OnAMFError);
    	    m_isInitDataServer = true;
        }
    }
	
	public void ChangeApiServer()
	{
		if( m_isInitApiServer == false || 
			_service == UCSSservices.AMFServicePHPForApiServer )
		{
			return;
		}

		_service = UCSSservices.AMFServicePHPForApiServer;
	}

    public void ChangeDataServer()
    {
        if (m_isInitDataServer == false || 
            _service == UCSSservices.AMFServicePHPForDataServer)
		{
			return;
		}
		
		_service = UCSSservices.AMFServicePHPForDataServer;
    }
	
	void OnAMFInited()
	{
		Debug.Log("AMF is inited: " + _service);
	}
	
	void OnAMFError(string a_sError, string a_sTransactionId)
	{
		Debug.LogError("[OnAMFError] error = " + a_sError + " (transaction [" + a_sTransactionId + "])");
		
		RemoveTransaction(a_sTransactionId);
	}

	/// <summary>
	/// Equals kMaxRetryCount, so HIGH passes 2 as the allowed retries, the same as the default.
	/// </summary>
	public enum ERequestPriorityType
	{
		ePRIORITY_TYPE_HIGH = kMaxRetryCount,
	}

	public void Request( CRequestBase a_Request, ERequestPriorityType a_Priority )
	{
		Request( a_Request, (int)a_Priority );
	}

	public void Request( CRequestBase a_Request, int maxRetryCount = kMaxRetryCount )
	{
		// Allowed retries become a head start on the counter. The default of 2 starts at 0, while
		// Request(req, 1) starts at 1 and so is closer to the limit.
		CRequestData data = new CRequestData( a_Request, kMaxRetryCount - maxRetryCount );
        data._request.setIsRequestEnd(false);
		_requestList.Add( data );
		ProcessRequest( data );
	}
        
	/// <summary>
	/// Only the first matching entry is flagged, and the send is not stopped. Its callbacks later
	/// finish it with NO_ERROR without calling the request's result handlers.
	/// </summary>
	public void RequestCancel( CRequestBase a_Request )
	{
		for(int i=0;i<_requestList.Count;i++)
		{
			if( _requestList[i]._request == a_Request )
			{
				Debug.Log( "Cancel!!!!!!" );
				_requestList[i]._cancel = true;
				break;
			}
		}
	}
	
	private void RemoveTransaction( string a_sTransactionId )
	{
		if (m_TransactionIdHash.ContainsKey(a_sTransactionId))
		{
			UCSSservices _tmpService = m_TransactionIdHash[a_sTransactionId];
			UCSS.RemoveTransaction(_tmpService, a_sTransactionId);
			
			bool _ret = m_TransactionIdHash.Remove(a_sTransactionId);
			if (!_ret) { Debug.LogError("[RemoveTransaction] TransactionId Delete Error::" + a_sTransactionId); }
		}
		else { Debug.LogError("[RemoveTransaction] TransactionId Not Found::" + a_sTransactionId); }
	}

	private void ProcessRequest( CRequestData requestData )
	{
		// Once the API service is inited, this resets _service to it before every send, so a prior
		// ChangeDataServer choice does not reach this send.
		ChangeApiServer();
		
		// Subclasses supply the request; the base GetRequest returns null.
		AMFRequest amfRequest = requestData._request.GetRequest();
		amfRequest.timeOut		= UCSSconfig.requestDefaultTimeOut;
		amfRequest.successCallback	= delegate(object a_oData, string a_sTransactionId) {
			RemoveTransaction(a_sTransactionId);
			
			if (requestData._cancel == true)
			{
				// キャンセル
				requestData._request.setIsRequestEnd( true );
				requestData._request.SetStatusCode(CNetworkError.NO_ERROR);
				_requestList.Remove( requestData );
				return;
			}

			CAsResult _ares = a_oData as CAsResult;
			int iCode = 99999;
			if (_ares == null)
			{
				// オブジェクトが空っぽ
				requestData._retryCount++;
				
				// A response that is not a CAsResult is resent after kSleepTime while under the
				// limit. Otherwise it finishes with -10010, which CNetworkErrorManager treats as a
				// retryable YES/NO error.
				if( requestData._retryCount++ < kMaxRetryCount )
				{
					requestData._sleepTime = kSleepTime;
					return;
                }
                else
                {

	                // エラー
					requestData._request.EndCallBack( -10010, a_sTransactionId );
					
	                requestData._request.setIsRequestEnd(true);
	                requestData._request.SetStatusCode(-10010);
					_requestList.Remove( requestData );
					CNetworkDebug.Instance.Log("CNetworkManager Result null error: " + requestData._request.GetType().Name + ": " + iCode.ToString());
					return;
				}
			}
			if (_ares != null)
			{
				iCode			= _ares.code;
				requestData._request.setMessage(_ares.message);
				if ((_ares.time-new DateTime(0)).Seconds != 0)
				{
					CAppSetting.Instance.setCurrentTime( _ares.time );
				}
			}
			CNetworkDebug.Instance.Log("CNetworkManager Success: " + requestData._request.GetType().Name + ": " + iCode.ToString());

			// Code 30003 sends a login request whose end callback runs ProcessRequest again on the
			// same CRequestData. The original request stays in _requestList with IsRequestEnd
			// false until that resend finishes.
			if (iCode == 30003)
			{
				// 再ログインを行う.
				CExistingUserLoginRequest	req	= new CExistingUserLoginRequest();
				req.SetEndCallback(delegate(int a_ID, string a_sTransaction, object arg)
				{
					ProcessRequest( arg as CRequestData );
				},  requestData);
				CNetworkManager.Instance.Request(req, 1);
			}
			else
			{
				// Order matters: Success, then EndCallBack, then AddedEndCallback, and only then
				// the end flag and status. Pollers therefore see the result only after every
				// callback has run.
				CAppSetting.Instance.Sequence = _ares.sequence;
				Debug.Log("API:" + amfRequest.target + " sequence:" + _ares.sequence );
				// お知らせの設定.
				requestData._request.SetNotification(_ares.notification);
				requestData._request.Success( _ares, a_sTransactionId );
				if (iCode != CNetworkError.NO_ERROR)
				{
					CNetworkDebug.Instance.Log("Error " + iCode);
				}
				requestData._request.EndCallBack( iCode, a_sTransactionId );
				requestData._request.AddedEndCallback( iCode, a_sTransactionId );
				
				requestData._request.setIsRequestEnd( true );
				requestData._request.SetStatusCode( iCode );
				_requestList.Remove( requestData );
			}
		};
		amfRequest.onError			= delegate(string a_sError, string a_sTransactionId) {
			RemoveTransaction(a_sTransactionId);
			
			if (requestData._cancel == true)
			{
				// キャンセル
				requestData._request.setIsRequestEnd( true );
				requestData._request.SetStatusCode(CNetworkError.NO_ERROR);
				_requestList.Remove( requestData );
				return;
			}

			requestData._retryCount++;
			
			// Below the limit the request only gets a sleep time; Update resends it when that
			// reaches zero.
			if( requestData._retryCount++ < kMaxRetryCount )
			{
				requestData._sleepTime = kSleepTime;
			}
			else
			{
				CNetworkDebug.Instance.Log("CNetworkManager Error: " + requestData._request.GetType().Name);
				
				requestData._request.Error( a_sError, a_sTransactionId );
				requestData._request.EndCallBack( CNetworkError.REQUEST_ERROR, a_sTransactionId );
				
	            requestData._request.setIsRequestEnd( true );
	            requestData._request.SetStatusCode(CNetworkError.REQUEST_ERROR);
				_requestList.Remove( requestData );
			}
		};
		amfRequest.onTimeOut		= delegate(string a_sTransactionId) {
			RemoveTransaction(a_sTransactionId);
			
			if (requestData._cancel == true)
			{
				// キャンセル
				requestData._request.setIsRequestEnd( true );
				requestData._request.SetStatusCode(CNetworkError.NO_ERROR);
				_requestList.Remove( requestData );
				return;
			}

			requestData._retryCount++;
			
			if( requestData._retryCount++ < kMaxRetryCount || m_InfiniteRetry)
			{
				requestData._sleepTime = kSleepTime;
			}
			else
			{
				CNetworkDebug.Instance.Log("CNetworkManager Timeout: " + requestData._request.GetType().Name);
				
				requestData._request.TimeOut( a_sTransactionId );
				requestData._request.EndCallBack( CNetworkError.TIME_OUT, a_sTransactionId );
				requestData._request.setIsRequestEnd( true );
	            requestData._request.SetStatusCode(CNetworkError.TIME_OUT );
				_requestList.Remove( requestData );
			}
		};
		
		CNetworkDebug.Instance.Log( "CNetworkManager Request: " + requestData._request.GetType().Name);
		UCSS.DoRequest( _service, amfRequest );
		
		// キャンセルされた時の為にTransactionIdを保存しておく
		m_TransactionIdHash.Add(amfRequest.transactionId, _service);
		
		// APIサーバーに戻す
		ChangeApiServer();
	}
	
	void Update()
	{
		// Each waiting countdown is clamped at 0, and reaching exactly 0 resends the entry through
		// ProcessRequest without adding it to the list again.
		for(int i=0;i<_requestList.Count;i++)
		{
			if( 0.0f < _requestList[i]._sleepTime )
			{
				float	fTime = _requestList[i]._sleepTime	- Time.deltaTime;
				if( fTime <= 0.0f )
				{
					fTime = 0.0f;
				}
				_requestList[i]._sleepTime = fTime;
				if( _requestList[i]._sleepTime == 0.0f )
				{
					ProcessRequest( _requestList[i] );
				}
			}
		}

        // While the check is on and no fade runs, time accumulates. At 3 seconds or more the
        // waiting object is shown; before that it is hidden.
        if (m_2DObject != null && !CFadeManager.Instance.IsFade() && m_NetworkCheck)
        {
            m_Time += Time.deltaTime;

            if (m_Time >= 3.0f)
            {
                m_2DObject.SetActive(true);
            }
            else
            {
                m_2DObject.SetActive(false);
            }
        }
	}
	
	/// <summary>
	/// 通信待ち画面OFF
	/// 通信待ち画面処理
	/// </summary>
    public void SetNetworkCheck(bool a_bActive)
    {
		m_NetworkCheck = a_bActive;

        if (m_NetworkCheck == false && m_2DObject != null)
        {
            m_Time = 0.0f;

            m_2DObject.SetActive(false);
        }
    }
	
	/// <summary>
	/// タイムアウト時間を設定.
	/// </summary>
	/// <param name="a_iTime">REQUEST タイム</param>
	public void SetTimeout(int a_iTime)
	{
		// Affects every later ProcessRequest, including resends of requests already queued,
		// because each send copies this value into the request's timeOut.
		UCSSconfig.requestDefaultTimeOut = a_iTime;
	}
}
