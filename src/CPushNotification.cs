/*
 * Handles Android push notifications through the Prime31 GoogleCloudMessaging and EtceteraAndroid
 * plugins. InitializeNotification subscribes to registration and notification events and registers
 * the sender ID; a successful registration stores the registration id. Register and UnRegister are
 * called repeatedly, with each call doing one step of m_iProgress, returning false until a step
 * returns true. They send requests through CNetworkManager, pass failures to CNetworkErrorManager
 * and save noticeEvent in user save data. The local push methods schedule or cancel notifications
 * and keep their ids in local_push_id, where -1 marks an empty slot.
 */
using UnityEngine;
using Prime31;
using System.Collections.Generic;
using System;

public class CPushNotification
{
	/// <summary>
	/// Step counter shared by Register and UnRegister and not set back to 0 anywhere here, so an
	/// instance runs one of the two sequences once.
	/// </summary>
	int m_iProgress;
	CSetRemotePushIdRequest	m_RemotePush = new CSetRemotePushIdRequest();
	CSetPushFlagRequest		m_ReqSetPushFlag = new CSetPushFlagRequest();
	string m_sSenderID = "YOUR_GCM_SENDER_ID";
    /// <summary>
    /// Stays empty until registrationSucceededEvent fires. Register reads it to choose between
    /// sending the id and skipping straight to the flag request.
    /// </summary>
    string m_sRegistrationId = string.Empty;
		
	public void InitializeNotification()
	{
		InitializeAndroid();
	}
		
	public void FinalizeNotification()
	{
		FinalizeAndroid();
	}

	private void InitializeAndroid()
	{
		// Handlers are attached before register is called, so the registration result event
		// reaches them.
		GoogleCloudMessagingManager.notificationReceivedEvent += notificationReceivedEvent;
        GoogleCloudMessagingManager.registrationSucceededEvent += registrationSucceededEvent;
		GoogleCloudMessagingManager.unregistrationFailedEvent += unregistrationFailedEvent;
		GoogleCloudMessagingManager.registrationFailedEvent += registrationFailedEvent;
		GoogleCloudMessagingManager.unregistrationSucceededEvent += unregistrationSucceededEvent;
		GoogleCloudMessaging.setPushNotificationAlternateKey( "title", "my-custom-title" );
		GoogleCloudMessaging.setPushNotificationAlternateKey( "subtitle", "my-custom-subtitle" );
		GoogleCloudMessaging.setPushNotificationDefaultValueForKey( "tickerText", "bloop on the ticker" );
		GoogleCloudMessaging.setPushNotificationDefaultValueForKey( "subtitle", "default value for subtitle" );
		GoogleCloudMessaging.register( m_sSenderID );
	}

	private void FinalizeAndroid()
	{
		// Method-group delegates to the same instance method compare equal, so each -= removes the
		// handler added in InitializeAndroid.
		GoogleCloudMessagingManager.registrationSucceededEvent -= registrationSucceededEvent;
		GoogleCloudMessagingManager.registrationFailedEvent -= registrationFailedEvent;
		GoogleCloudMessagingManager.notificationReceivedEvent -= notificationReceivedEvent;
		GoogleCloudMessagingManager.unregistrationSucceededEvent -= unregistrationSucceededEvent;
		GoogleCloudMessagingManager.unregistrationFailedEvent -= unregistrationFailedEvent;
	}

	private void notificationReceivedEvent( Dictionary<string,object> dict )
	{
		Debug.Log( "notificationReceivedEvent" );
		Utils.logObject( dict );
	}

	private void registrationSucceededEvent( string registrationId )
	{
		Debug.Log( "registrationSucceededEvent: " + registrationId );
		m_sRegistrationId = registrationId;
	}


	private void unregistrationFailedEvent( string error )
	{
		Debug.Log( "unregistrationFailedEvent: " + error );
	}
		

	private void registrationFailedEvent( string error )
	{
		Debug.Log( "registrationFailedEvent: " + error );
	}
		

	private void unregistrationSucceededEvent()
	{
		Debug.Log( "UnregistrationSucceededEvent" );
	}

	/// <summary>
	/// ローカルプッシュ登録処理.
	/// </summary>
	/// <param name="a_sSubTitle">A_S sub title.</param>
	/// <param name="a_sTickerText">A_S ticker text.</param>
	/// <param name="a_lTime">A_l time.</param>
	public void LocalPushRegister(string a_sSubTitle, string a_sTickerText, long a_lTime, int a_idx)
	{
		AndroidNotificationConfiguration notificationInfo = new AndroidNotificationConfiguration(a_lTime ,CDefine.kTITLE_NICK_NAME, a_sSubTitle, a_sTickerText);

		// 通知に【id】を付与して【Etcetera】プラグインでプッシュ通知に登録する.
		int id = EtceteraAndroid.scheduleNotification(notificationInfo);

		// ローカル通知IDを保存する
		CSaveDataManager.Instance.Load<CUserParameter>(CSaveDataManager.eDATA_TYPE.eUSER_DATA);
		CUserParameter user_param	= CSaveDataManager.Instance.GetData<CUserParameter>(CSaveDataManager.eDATA_TYPE.eUSER_DATA);
		// a_idx must be a valid index into local_push_id. The stored id is what
		// LocalPushUnRegister later uses to cancel this notification.
		user_param.local_push_id[a_idx] = id;
		CSaveDataManager.Instance.Save(CSaveDataManager.eDATA_TYPE.eUSER_DATA);

		Debug.Log("[LocalPushRegister] ID::" + id);
		Debug.Log("[LocalPushRegister] Idx::" + a_idx);
	}

	/// <summary>
	/// ローカルプッシュ解除処理.
	/// </summary>
	public void LocalPushUnRegister()
	{
		CSaveDataManager.Instance.Load<CUserParameter>(CSaveDataManager.eDATA_TYPE.eUSER_DATA);
		CUserParameter pLocalPushParam = CSaveDataManager.Instance.GetData<CUserParameter>(CSaveDataManager.eDATA_TYPE.eUSER_DATA);

		for (int i = 0; i < pLocalPushParam.local_push_id.Length; i++)
		{
			// -1 marks an empty slot; cancelled slots are reset to -1 so a later call skips them.
			if (pLocalPushParam.local_push_id[i] != -1)
			{
				// ローカルプッシュ解除：【Etcetera】プラグインのプッシュ通知から【id】に対応するものを消す.
				EtceteraAndroid.cancelNotification(pLocalPushParam.local_push_id[i]);
				// プッシュ情報初期化
				pLocalPushParam.local_push_id[i]	= -1;
			}
		}

		// ユーザーセーブ更新
		CSaveDataManager.Instance.Save(CSaveDataManager.eDATA_TYPE.eUSER_DATA);

		// 全てのローカルプッシュを消す.
		EtceteraAndroid.cancelAllNotifications();
	}

	/// <summary>
	/// 登録
	/// </summary>
	public bool Register()
	{
		// With an empty registration id, step 0 jumps to 3 and sends push flag 0. With an id, step
		// 0 sends the id, step 1 waits for it, step 2 checks the error manager, then step 3 sends
		// flag 1.
		switch( m_iProgress )
		{
		case 0:
			Debug.Log("[CPushNotification] Register start");
			if( string.IsNullOrEmpty( m_sRegistrationId ) == true )
			{
				Debug.Log("[CPushNotification] Register ID Empty");
				m_iProgress = 3;
			}
			else
			{
				m_RemotePush.SetArg( m_sRegistrationId );
				CNetworkManager.Instance.Request( m_RemotePush );
				m_iProgress++;
			}
			break;
		
		case 1:
			if( m_RemotePush.IsRequestEnd() == false )
			{
				break;
			}
			// A failed request is handed to the error manager, and the next step looks at its
			// IsEnd.
			if( m_RemotePush.GetStatusCode() != CNetworkError.NO_ERROR )
			{
				CNetworkErrorManager.Instance.Add( m_RemotePush );
			}
			m_iProgress++;
			break;
		
		case 2:
			if( CNetworkErrorManager.Instance.IsEnd() == true )
			{
				return( true );
			}
			Debug.Log("[CPushNotification] Register get:::" + m_sRegistrationId);
			m_iProgress++;
			break;
		
		case 3:
			if( string.IsNullOrEmpty( m_sRegistrationId ) == true )
			{
				// The flag is 0 without a registration id and 1 with one; step 5 saves noticeEvent
				// by the same rule.
				m_ReqSetPushFlag.SetArg( 0 );
			}
			else
			{
				m_ReqSetPushFlag.SetArg( 1 );
			}
			CNetworkManager.Instance.Request( m_ReqSetPushFlag );
			m_iProgress++;
			break;
		
		case 4:
			if( m_ReqSetPushFlag.IsRequestEnd() == false )
			{
				break;
			}
			if( m_ReqSetPushFlag.GetStatusCode() != CNetworkError.NO_ERROR )
			{
				CNetworkErrorManager.Instance.Add( m_ReqSetPushFlag );
			}
			m_iProgress++;
			break;
		
		case 5:
			if( CNetworkErrorManager.Instance.IsEnd() == true )
			{
				return( true );
			}

			// Load before GetData so the latest saved user data is changed, then Save writes it
			// back.
			CSaveDataManager.Instance.Load<CUserParameter>(CSaveDataManager.eDATA_TYPE.eUSER_DATA);
			CUserParameter	user_param	= CSaveDataManager.Instance.GetData<CUserParameter>(CSaveDataManager.eDATA_TYPE.eUSER_DATA);
			if (String.IsNullOrEmpty(m_sRegistrationId) == true)
			{
				user_param.noticeEvent	= false;
			}
			else
			{
				user_param.noticeEvent	= true;
			}
			CSaveDataManager.Instance.Save(CSaveDataManager.eDATA_TYPE.eUSER_DATA);

			Debug.Log("[CPushNotification] Register end");
			return( true );
		}
		
		return( false );
	}
	
	/// <summary>
	/// 解除
	/// </summary>
	public bool UnRegister()
	{
		switch( m_iProgress )
		{
		case 0:
			Debug.Log("[CPushNotification] UnRegister start");
			// Sends flag 0 whether or not a registration id exists.
			m_ReqSetPushFlag.SetArg( 0 );
			CNetworkManager.Instance.Request( m_ReqSetPushFlag );
			m_iProgress++;
			break;
		
		case 1:
			if( m_ReqSetPushFlag.IsRequestEnd() == false )
			{
				break;
			}
			if( m_ReqSetPushFlag.GetStatusCode() != CNetworkError.NO_ERROR )
			{
				CNetworkErrorManager.Instance.Add( m_ReqSetPushFlag );
			}
			m_iProgress++;
			break;
			
		case 2:
			if( CNetworkErrorManager.Instance.IsEnd() == true )
			{
				return( true );
			}

			CSaveDataManager.Instance.Load<CUserParameter>(CSaveDataManager.eDATA_TYPE.eUSER_DATA);
			CUserParameter	user_param	= CSaveDataManager.Instance.GetData<CUserParameter>(CSaveDataManager.eDATA_TYPE.eUSER_DATA);
			user_param.noticeEvent	= false;
			CSaveDataManager.Instance.Save(CSaveDataManager.eDATA_TYPE.eUSER_DATA);

			Debug.Log("[CPushNotification] UnRegister end");
			return( true );
		}

		return( false );
	}
}
