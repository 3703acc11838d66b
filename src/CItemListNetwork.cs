/*
 * Sends this screen's server requests. Request maps a type to one or two prebuilt request objects,
 * sends each through CNetworkManager, adds them to m_Request, then sets m_bRequest. A call made
 * while m_bRequest is set returns without sending anything. CItemList polls isRequest() each frame
 * and waits before advancing, and the base Update runs every frame from this class's Update.
 */
using UnityEngine;

//強化系統の通信処理
public class CItemListNetwork : CSceneNetworkBase
{
	public enum eREQUEST_TYPE
	{
		eREQUEST_START = 0,
		eREQUEST_HEAL_STAMINA,
		eREQUEST_HEAL_STAMINA_AFTER,
		eREQUEST_CHARA_CHECK,
	}

	// 基底クラスのメソッドを宣言して使用する
	private void Start()
	{

	}

	//------------------------------------------------------------
	private void Update()
	{
        // 基底クラス更新処理
        base.Update();

	}
	
	//============================================================
	// CSceneNetworkBase methods.
	//============================================================
    public override void Request(int a_Type) 
    {
		// 実行中のRequestがあったら失敗とする
		if( m_bRequest == true ) {
			// The caller gets no signal that the call was dropped.
			return;
		}
    	
		switch( (eREQUEST_TYPE)a_Type ) {
		case eREQUEST_TYPE.eREQUEST_START:
			{
				// アイテム一覧
				CMonoSingleton<CNetworkManager>.Instance.Request( m_ReqItemList, 2 );
				m_Request.Add(m_ReqItemList);
			}
			break;
		case eREQUEST_TYPE.eREQUEST_HEAL_STAMINA:
			{
				// Reset to 0 before every heal request.
				m_ReqHealStamina.SetUseStone(0);
				CMonoSingleton<CNetworkManager>.Instance.Request( m_ReqHealStamina, 2 );
				m_Request.Add(m_ReqHealStamina);
			}
			break;
		case eREQUEST_TYPE.eREQUEST_HEAL_STAMINA_AFTER:
			{
				CMonoSingleton<CNetworkManager>.Instance.Request( m_ReqMyCharacter, 2 );
				CMonoSingleton<CNetworkManager>.Instance.Request( m_ReqItemList, 2 );
				m_Request.Add(m_ReqMyCharacter);
				m_Request.Add(m_ReqItemList);
			}
			break;
		case eREQUEST_TYPE.eREQUEST_CHARA_CHECK:
			{
				CMonoSingleton<CNetworkManager>.Instance.Request( m_ReqMyCharacter, 2 );
				CMonoSingleton<CNetworkManager>.Instance.Request( m_ReqNewCharacter, 2 );
				m_Request.Add(m_ReqMyCharacter);
				m_Request.Add(m_ReqNewCharacter);
			}
			break;
		}

		m_bRequest = true;
    }

	//------------------------------------------------------------
	// スタミナ回復に使う
	//------------------------------------------------------------
	public void SetHealStaminaCharacterID(string a_Param) {
		// Must be called before the heal request is sent, as FuncGenki does.
		m_ReqHealStamina.SetCharacterID(a_Param);
	}

	//============================================================
	// 送信用
	//============================================================
	private CAsGetItemListRequest 	m_ReqItemList 		= new CAsGetItemListRequest();
	private CAsHealStaminaRequest 	m_ReqHealStamina	= new CAsHealStaminaRequest();
	private CAsGetMyCharacterRequest m_ReqMyCharacter	= new CAsGetMyCharacterRequest();
	private CGetNewCharacterRequest	m_ReqNewCharacter	= new CGetNewCharacterRequest();
}
