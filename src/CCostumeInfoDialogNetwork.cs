/*
 * Sends the costume lock-state change for the info dialog through the shared network base class.
 * SetLockStateArg fills the reusable request object, then Request with eREQUEST_LOCK hands it to
 * the network manager and records it in m_Request. While m_bRequest is set, further requests are
 * refused.
 */
using UnityEngine;

//---------------------------------------------------------------------------
//! @brief	衣装情報ダイアログの通信を管理するクラス。
//---------------------------------------------------------------------------
public class CCostumeInfoDialogNetwork : CSceneNetworkBase{

	//---------------------------------------------------------------------------
	//! 内部パラメータ宣言
	//---------------------------------------------------------------------------
	public enum eREQUEST_TYPE
	{
		eREQUEST_LOCK,
	};

	/// <summary>
	/// One request object is reused for every call, so its arguments must be set before each
	/// Request.
	/// </summary>
	private CSetLockStateRequest m_ReqSetLockState = new CSetLockStateRequest();

	//---------------------------------------------------------------------------
	//! 描画前更新処理
	//---------------------------------------------------------------------------
	void Start ()
	{
	}

	//---------------------------------------------------------------------------
	//! 更新処理
	//---------------------------------------------------------------------------
	void Update ()
	{
		base.Update();
	}
	
	//---------------------------------------------------------------------------
	//! @brief	通信のリクエスト
	//---------------------------------------------------------------------------
	public override void Request(int a_iType)
	{
		// A call made while a request is pending is ignored entirely, whatever its type.
		if( m_bRequest )	return;

		eREQUEST_TYPE nType = (eREQUEST_TYPE)a_iType;
		switch(nType)
		{
		case eREQUEST_TYPE.eREQUEST_LOCK:
			CMonoSingleton<CNetworkManager>.Instance.Request( m_ReqSetLockState, 2 );
			m_Request.Add( m_ReqSetLockState );
			break;
		}

		m_bRequest = true;
	}

	//--------------------------------------------------------------------------------------
	/// 引数設定
	//--------------------------------------------------------------------------------------
	public void SetLockStateArg(string a_usr_wear_id, int a_lock_state)
	{
		// ロック状態設定
		m_ReqSetLockState.SetArg(a_usr_wear_id, a_lock_state);
	}
}
