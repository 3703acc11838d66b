/*
 * Issues the two server requests of the add-idol selection scene: fetching the new-character data
 * at scene start and reporting the chosen new character. Request ignores calls while the inherited
 * m_bRequest flag is set. Otherwise it hands the matching request object to CNetworkManager,
 * records it in the inherited m_Request list and raises m_bRequest. SetNewCharacterArg writes the
 * character id and item onto that same set-request object, so it is called before that request
 * type is issued.
 */
using UnityEngine;

public class CAddIdolSelectNetwork : CSceneNetworkBase {
	//=========================================================================
	//!	リクエストタイプ
	//=========================================================================
	public enum eREQUEST_TYPE{
		eREQUEST_SCENESTART	= 0,	//初期化
		eREQUEST_SET_NEW_CHARA,		//新アイドル完了リクエスト
	}

	//=========================================================================
	//=========================================================================
	CGetNewCharacterRequest		m_ReqGetNewCharacter	= new CGetNewCharacterRequest();
	//	新アイドル完了リクエスト
	CSetNewCharacterRequest		m_ReqSetNewCharacter	= new CSetNewCharacterRequest();
	
	/*-------------------------------------------------------------------------*/
	/*!
	 *	@brief		開始
	 */
	/*-------------------------------------------------------------------------*/
	void	Start(){}
	
	/*-------------------------------------------------------------------------*/
	/*!
	 *	@brief		更新処理
	 */
	/*-------------------------------------------------------------------------*/
	void	Update(){
		//通信の更新処理
		base.Update();
	}

	/*-------------------------------------------------------------------------*/
	/*!
	 *	@brief		リクエストの進行
	 *	@param		a_iType	進行のタイプ
	 */
	/*-------------------------------------------------------------------------*/
	public override void	Request( int a_iType ){
		//----------------------
		//	リクエスト中は処理しない
		//----------------------
		if( m_bRequest == true ){
			//	リクエスト中
			return;
		}
		//----------------------
		//	リクエスト開始
		//----------------------
		switch( (eREQUEST_TYPE)a_iType ){
		// The int type is cast to eREQUEST_TYPE: 0 fetches the new-character data and 1 sends the
		// set request.
		case eREQUEST_TYPE.eREQUEST_SCENESTART:
			CNetworkManager.Instance.Request( m_ReqGetNewCharacter );
			m_Request.Add( m_ReqGetNewCharacter );
			break;
		case eREQUEST_TYPE.eREQUEST_SET_NEW_CHARA:
			CNetworkManager.Instance.Request( m_ReqSetNewCharacter );
			m_Request.Add( m_ReqSetNewCharacter );
			break;
		}

		//	リクエスト中
		m_bRequest = true;
		return;
	}

	/*-------------------------------------------------------------------------*/
	/*!
	 *	@brief		値修正専用の関数
	 *	@param		a_mst_character_id	キャラクターのマスターID
	 *	@param		a_use_item			使用アイテム
	 *	@return		void
	 */
	/*-------------------------------------------------------------------------*/
	public void SetNewCharacterArg(  int a_mst_character_id, int a_use_item ){
		// Stores the arguments on the persistent request object; they go out with the next
		// eREQUEST_SET_NEW_CHARA request.
		m_ReqSetNewCharacter.SetArg( a_mst_character_id, a_use_item );
	}
}
