/*
 * Sends the costume scene's server requests. Request maps an eREQUEST_TYPE to one or more request
 * objects, hands each to CNetworkManager and records it in the base class's m_Request list. It
 * then sets m_bRequest, so no further request starts until the base class clears it. Sale and move
 * arguments are set on their request objects beforehand through SetSellWearArg and SetMoveWearArg.
 */
using UnityEngine;


public class CCostumeListNetwork : CSceneNetworkBase
{
	//通信の種類
	public enum eREQUEST_TYPE
	{
		eREQUEST_SCENESTART = 0,				// シーン開始前通信

		eREQUEST_SELL,							// 衣装売却処理
		eREQUEST_SELL_AFTER,					// 衣装売却後の一覧更新

		eREQUEST_MOVE,							// 衣装移動処理
	}

	//使用する通信用リクエストクラス(共通部分)
	CAsGetWearListRequest m_ReqGetWearList = new CAsGetWearListRequest();						//リストアップ
	/// <summary>
	/// Request objects are created once and reused, so eREQUEST_SELL_AFTER resends the same
	/// wear-list and item-list objects used at scene start.
	/// </summary>
	CGetWearSetAllRequest m_ReqGetWearSetAll = new CGetWearSetAllRequest();						//全衣装セット

	//衣装移動用に必要なリクエスト
	CMoveClosetRequest m_ReqMoveCloset = new CMoveClosetRequest();								//衣装移動

	//売却処理用に必要なリクエスト
	CAsSellWearRequest m_ReqSellWear = new CAsSellWearRequest();								//売却処理
	CAsGetItemListRequest m_ReqItemList = new CAsGetItemListRequest();							//アイテムリスト更新
	
	//通信前に準備しておく物
	//------------------------
	void Start()
	{

	}

	//通信処理の周期フェーズ
	//---------------------------------
	void Update()
	{
		//通信機能は基本クラスでためてるので、継承先でも関数使いまわせるようにする
		base.Update();
	}

	//=================================
	//通信処理
	//外部からセットアップされた処理を受け取って通信を開始させる
	//設定できる物
	//基本的な物はeREQUEST_TYPEで渡す際の整数型を変更し、
	//詳細な情報は対象の関数をセットアップする
	//=================================
	public override void Request( int a_iType)
	{
		//通信中に追加の情報を受け取った場合は処理を抜ける
		if (m_bRequest == true)
		{
			// A call made while a request is pending is dropped, not queued; callers poll
			// isRequest before asking again.
			return;
		}

		//要求された通信を受けて実際にリクエストを投げる
		//要求された通信によって切り替える
		switch ((eREQUEST_TYPE)a_iType)
		{
			//シーン開始に必要な通信
			case eREQUEST_TYPE.eREQUEST_SCENESTART:
				//衣装リストアップ
				CMonoSingleton<CNetworkManager>.Instance.Request(m_ReqGetWearList);
				m_Request.Add(m_ReqGetWearList);
				//全キャラ衣装セット
				CMonoSingleton<CNetworkManager>.Instance.Request(m_ReqGetWearSetAll);
				m_Request.Add(m_ReqGetWearSetAll);
				//アイテムリストアップ
				CMonoSingleton<CNetworkManager>.Instance.Request(m_ReqItemList);
				m_Request.Add(m_ReqItemList);
				break;

			//衣装移動処理
			case eREQUEST_TYPE.eREQUEST_MOVE:
				//衣装移動
				CMonoSingleton<CNetworkManager>.Instance.Request(m_ReqMoveCloset);
				m_Request.Add(m_ReqMoveCloset);
				break;

			//売却処理
			case eREQUEST_TYPE.eREQUEST_SELL:
				//売却
				CMonoSingleton<CNetworkManager>.Instance.Request(m_ReqSellWear);
				m_Request.Add(m_ReqSellWear);
				break;

			//売却処理が終わった後の一覧を更新
			case eREQUEST_TYPE.eREQUEST_SELL_AFTER:
				//衣装リストアップ
				CMonoSingleton<CNetworkManager>.Instance.Request(m_ReqGetWearList);
				m_Request.Add(m_ReqGetWearList);
				//アイテムリストアップ
				CMonoSingleton<CNetworkManager>.Instance.Request(m_ReqItemList);
				m_Request.Add(m_ReqItemList);
				break;
		}

		//通信を実施しておいて連続で実施させないようにフラグを立てる
		m_bRequest = true;
	}

	//================================
	//Requestに必要なセットアップ処理
	//================================
	//衣装売却用の数情報を投げる(UIではなく外部から値をもらう)
	public void SetSellWearArg(string[] a_usr_wear_id)
	{
		// Must be called before Request(eREQUEST_SELL); the IDs stay on the reused request object
		// until set again.
		m_ReqSellWear.SetArg(a_usr_wear_id);
	}

	//衣装移動用の数情報を投げる(UIではなく外部から値をもらう)
	public void SetMoveWearArg(string[] a_usr_wear_id, string a_usr_character_id)
	{
		// Sets the wear IDs and destination character ID for the next eREQUEST_MOVE request.
		m_ReqMoveCloset.SetArg(a_usr_wear_id, a_usr_character_id);
	}
}
