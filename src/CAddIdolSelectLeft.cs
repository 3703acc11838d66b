/*
 * Shows the selected idol as three character actors placed on a rotating carousel of slot
 * locations, and lets the player turn the front one. DispDataSetup, when asked to load, detaches
 * the previous actors, creates one actor per slot with costume models for the selected idol, and
 * raises m_bLoad. Update then runs Load each frame and does nothing else until Load returns false.
 * After that, Update animates slot positions after a class arrow press and applies held-button
 * rotation, while OnDrag applies drag rotation. OnClassButton moves m_iPosIdx and m_iSelectClass
 * in step and refreshes the right-hand panel.
 */
using UnityEngine;
using System.Collections.Generic;


/*===========================================================================*/
/*!
 *	@class	CAddIdolSelectLeft
 */
/*===========================================================================*/
public class CAddIdolSelectLeft : MonoBehaviour {
	//=========================================================================
	//!	キャラクターローテータ矢印
	//	オブジェクトのenumとして利用
	//=========================================================================
	private enum eCHARA_ROT_ARROW{
		eLEFT	= 0,
		eRIGHT	,
		
		eMAX	,
	}

	//=========================================================================
	//=========================================================================
	//!	CAddIdolSelectクラスへの参照を貼っておく
	public	CAddIdolSelect m_AddIdolSelect = null;
	//!	CAddIdolSelectRightクラスへの参照を貼っておく
	public	CAddIdolSelectRight m_AddIdolSelectRight = null;
	//!	LocとなるObjectを貼っておく
	public	List<GameObject>	m_CharaLoc	= new List< GameObject >();
	//!	LocとなるObjectの座標
	public	Vector3[] m_PosTable = new Vector3[3];
	//!	キャラクター回転のルートオブジェクト
	public	GameObject m_CharaRotRoot = null;
	//!	クラス名のスプライト
	public	UISprite m_ClassName = null;
	//!	現在、左で選んでいる職業
	private int	m_iSelectClass		= 0;
	//!	キャラクターロード開始フラグ
	private	bool	m_bLoad			= false;
	//!	職業切り替え中フラグ
	private bool	m_bClassChange	= false;
	//!	キャラクターローテーターボタンの仕組み
	private bool[]	m_bPress = new bool[2];

	//!	表示確認時間
	private float				m_fTime			= 0f;
	//!	キャラが表示するまでの時間
	private float				m_fCharaVisibleTime	= 0f;
	//!	キャラロードする際の対象を入れておくリスト
	private	List<int>			m_CharaLoadTargetList	= new List<int>();
	//!	くるくる場所の配列
	private	int[]				m_iPosIdx		= new int[3];
	//!	ロード時に利用するサブ関係
	private	int		m_iSubProgress	= 0;

	/*-------------------------------------------------------------------------*/
	//=========================================================================
	//=========================================================================
	/*-------------------------------------------------------------------------*/
	/*!
	 *	@brief		開始
	 */
	/*-------------------------------------------------------------------------*/
	void Start(){
		//----------------------
		//	座標のインデックス指定
		//----------------------
		for( int i = 0; i < m_iPosIdx.Length; ++i ){
			// Identity mapping: slot location i starts at position table entry i, and m_iPosIdx[i]
			// names the position slot i is heading to.
			m_iPosIdx[i] = i;
		}
	}

	/*-------------------------------------------------------------------------*/
	/*!
	 *	@brief		更新
	 */
	/*-------------------------------------------------------------------------*/
	void Update(){
		//----------------------
		//	初期設定の場合字の処理
		//----------------------
		if( Load() == true ){
			//	キャラロードが開始している場合きにせず
			return;
		}
		//----------------------
		//	表示キャラがいない場合は処理しない
		//----------------------
		if( m_CharaLoadTargetList.Count <= 0 ){
			//	ロード対象がいない場合はしない
			return;
		}

		//----------------------
		//	登録場所データ
		//----------------------
		int			iCharaActorNum	= 0;
		CCharacter	pChara	= null;

		//----------------------
		//	キャラクターの切り替え処理
		//----------------------
		if( m_bClassChange == true ){
			//------------------
			//	キャラクターの場所を移動
			//------------------
			for( int i = 0; i < m_iPosIdx.Length; ++i ){
				//座標入れる
				m_CharaLoc[i].transform.localPosition = Vector3.Lerp(
					m_CharaLoc[i].transform.localPosition,
					m_PosTable[ m_iPosIdx[i] ],
					0.2f
					);
			}

			//------------------
			//	時間加算
			//------------------
			m_fTime += Time.deltaTime;

			//------------------
			//	1秒でマニュアル停止
			//------------------
			if( m_fTime >= 1.0f ){
				// Lerp with factor 0.2 closes 20% of the remaining gap each frame, so after five
				// frames about 67% is covered but the target is never reached exactly; after one
				// second the slots are snapped into place. Clearing m_bClassChange here is what
				// lets OnClassButton accept the next arrow press.
				for( int i = 0; i < m_iPosIdx.Length; ++i ){
					//座標入れる
					m_CharaLoc[i].transform.localPosition = m_PosTable[ m_iPosIdx[i] ];
				}
				
				//時間初期化
				m_fTime = 0.0f;
				//状況改変
				m_bClassChange = false;
			}
		}

		//----------------------
		//	表示しているキャラクターのみ回転を操作する
		//----------------------
		iCharaActorNum	= m_CharaLoadTargetList[ m_iSelectClass ];
		// m_CharaLoadTargetList holds actor numbers in slot creation order, so the selected class
		// index picks the actor created for that slot; only that actor is rotated.
		pChara			= CActorManager.Instance.GetActor( iCharaActorNum ) as CCharacter;
		//	回転関係
		if( m_bPress[0] == true ){
			//左方向
			//	回転させる
			Quaternion	qRotate	= pChara.GetRotate();
			// A held left arrow adds 100 degrees per second to yaw and the right arrow subtracts
			// it, so at 60 frames per second that is about 1.67 degrees a frame. Yaw is read back
			// through eulerAngles, so it starts each frame in the 0 to 360 range.
			Vector3		qRot	= qRotate.eulerAngles;
			//	回転文追加する
			qRot.y += (100.0f * Time.deltaTime);
			//	回転設定
			pChara.SetRotate( Quaternion.Euler( qRot ) );
			
		}else if( m_bPress[1] == true ){
			//右方向
			//	回転させる
			Quaternion	qRotate	= pChara.GetRotate();
			Vector3		qRot	= qRotate.eulerAngles;
			//	回転文追加する
			qRot.y -= (100.0f * Time.deltaTime);
			//回転設定
			pChara.SetRotate( Quaternion.Euler( qRot ) );

			Debug.Log( qRot.y );
		}
	}

	/*-------------------------------------------------------------------------*/
	/*!
	 *	@brief		選んでいる候補を返す
	 *	@param		void
	 *	@return		候補結果
	 */
	/*-------------------------------------------------------------------------*/
	public int		GetSelectClass(){
		return m_iSelectClass;
	}

	/*-------------------------------------------------------------------------*/
	/*!
	 *	@brief		ドラック
	 *	@param		Vector2	移動量
	 *	@return		void
	 */
	/*-------------------------------------------------------------------------*/
	void OnDrag( Vector2 delta ){
		//----------------------
		//	表示キャラ
		//----------------------
		int			iCharaActorNum	= m_CharaLoadTargetList[ m_iSelectClass ];
		//	キャラデータ
		CCharacter	pChara			= CActorManager.Instance.GetActor( iCharaActorNum ) as CCharacter;

		//回転関係
		//	回転させる
		Quaternion	qRotate	= pChara.GetRotate();
		// The horizontal drag delta is subtracted from yaw one for one as degrees, so a drag of 10
		// to the right turns the character by -10 degrees.
		Vector3		qRot	= qRotate.eulerAngles;
		//	回転文追加する
		//	ドラックの移動量をいれる
		qRot.y -= delta.x;
		//	回転設定
		pChara.SetRotate( Quaternion.Euler( qRot ) );
	}
	
	/*-------------------------------------------------------------------------*/
	/*!
	 *	@brief		キャラクターのロード
	 *	@param		なし
	 *	@retval		true	ロード中である
	 *	@retval		false	ロードしていない
	 */
	/*-------------------------------------------------------------------------*/
	bool	Load(){
		//返し地
		bool	bResult	= false;

		//----------------------
		//	ロードがトリガーとして起動していない場合は処理しない
		//----------------------
		if( m_bLoad == false ){
			// Not loading: false lets Update continue to movement and rotation.
			return bResult;
		}

		//----------------------
		//	ロードのプログレス別に処理
		//----------------------
		switch( m_iSubProgress ){
		// Stage 0 polls every actor. One that has finished creation, morph loading and motion
		// loading is hidden, while any unfinished actor makes the result true so this stage
		// repeats next frame. Actors that are already ready are hidden again on each repeat.
		case 0:
			for( int i = 0; i < m_CharaLoadTargetList.Count; ++i ){
				//----------------------
				//	一旦非表示の状態
				//----------------------
				int idx = m_CharaLoadTargetList[i];
				CCharacter	pCharaData = CActorManager.Instance.GetActor( idx ) as CCharacter;
				if( pCharaData.m_bCreate == true && pCharaData.IsLoadMorphEnd() == true && pCharaData.IsLoadMotionEnd() == true ){
					//	非表示にしておく
					pCharaData.SetActive( false );
				}else{
					//	読み込み中
					bResult = true;
				}
			}
			
			// Once all actors are ready, each gets its yaw, scale, face morph and hand morphs from
			// the setting list for the selected idol and starts its motion. It is then activated
			// but left on the TransparentFX layer until stage 1 moves it.
			if( bResult == false ){
				//---------------------
				//	角度調整
				//---------------------
				for( int i = 0; i < m_CharaLoadTargetList.Count; ++i ){
					//----------------------
					//	キャラクターの操作
					//----------------------
					int idx = m_CharaLoadTargetList[i];
					CCharacter	pCharaData = CActorManager.Instance.GetActor( idx ) as CCharacter;

					//	左右の角度調整
					//*	i + 1指定は、子供には制御着替えは存在しないので、１人分同じデータを利用するため順番をずらしている
					float	rotY		= m_AddIdolSelect.GetSettingList().GetYRotValue( m_AddIdolSelect.GetSelectIdolMstID(), i + 1 );
					pCharaData.SetRotate( Quaternion.Euler( 0.0f, rotY, 0.0f ) );

					//	モーション開始
					pCharaData.GetMotion().PlayMotion();
				
					//	スケール変更
					//*	i + 1指定は、子供には制御着替えは存在しないので、１人分同じデータを利用するため順番をずらしている
					float scale = m_AddIdolSelect.GetSettingList().GetScale( m_AddIdolSelect.GetSelectIdolMstID(), i + 1 );
					pCharaData.SetScale( scale, scale, scale );

					//表情と手振りのIDを取得
					//ms_morph_chara_setの中から該当キャラの表情の人、手降りの人をとってくる
					int	[] iMorphIDList = m_AddIdolSelect.GetSettingList().GetMorphID( m_AddIdolSelect.GetSelectIdolMstID(), i+1 );
			
					// The GetMorphID array is read as face, left hand and right hand, in that
					// order.
					int	iFaceMorpID			= iMorphIDList[0];
					int	iHandLeftMorpID		= iMorphIDList[1];
					int	iHandRightMorpID	= iMorphIDList[2];
			
					//表情と手振りを設定
					pCharaData.m_MorphFace.Set( iFaceMorpID, 0.0f );
					pCharaData.m_MorphHand.Set( iHandLeftMorpID, iHandRightMorpID, 0.0f );

					//表示する
					pCharaData.SetActive( true );
					//フィールドレイヤーにして一旦非表示
					pCharaData.SetLayer(LayerMask.NameToLayer("TransparentFX"));
				}
			
				// Stage 0 still reports true on the frame it completes, so Update skips its other
				// work until stage 1 finishes.
				bResult = true;
				++m_iSubProgress;
			}
			break;
		// Stage 1 accumulates frame time. After 0.5 seconds every actor moves to the Default
		// layer, and m_bLoad, the timer and the stage are reset so the next load starts from stage
		// 0. The false result lets Update run its other work on that same frame.
		case 1:
			bResult = true;
			m_fCharaVisibleTime += Time.deltaTime;
			if( m_fCharaVisibleTime >= 0.5f ){
				//通常レイヤーに戻して表示
				for( int i = 0; i < m_CharaLoadTargetList.Count; ++i ){
					int idx = m_CharaLoadTargetList[i];
					CCharacter	pCharaData = CActorManager.Instance.GetActor( idx ) as CCharacter;
					pCharaData.SetLayer(LayerMask.NameToLayer("Default"));
				}
				
				bResult = false;
				m_fCharaVisibleTime = 0;
				m_bLoad = false;
				m_iSubProgress = 0;
			}
			break;
		}

		return bResult;
	}

	/*-------------------------------------------------------------------------*/
	/*!
	 *	@brief		表示データのセットアップ
	 *	@param		a_iClass	表示したい職業
	 *	@param		a_bLoad		キャラクターデータロードの情報
	 *	@return		void
	 */
	/*-------------------------------------------------------------------------*/
	public	void	DispDataSetup( int	a_iClass, bool a_bLoad	){
		//----------------------
		//	選んでいる職業を入れておく
		//----------------------
		m_iSelectClass	= a_iClass;
		
		//----------------------
		//	クラスの候補名をいれる
		//----------------------
		m_ClassName.spriteName	= "tex_14csel_classicon_" + string.Format( "{0:D2}", m_iSelectClass + 1 );

		//----------------------
		//	ロードフラグがたっていない場合はしない
		//----------------------
		if( a_bLoad == false ){
			// Without loading, only the selection and the class name sprite change; for example,
			// class 0 gives suffix 01 and class 2 gives 03. OnClassButton uses this path so the
			// existing actors stay where they are.
			return;
		}
		
		//----------------------
		//	初期配置を適応させておく
		//----------------------
		for( int i = 0; i < m_iPosIdx.Length; ++i ){
			// A fresh load resets the carousel to the identity so each new actor's slot starts at
			// its own position.
			m_iPosIdx[i] = i;
			//座標入れる
			m_CharaLoc[i].transform.localPosition = m_PosTable[ m_iPosIdx[i] ];
		}

		//---------------------
		//	既に読み込んでいるキャラを
		//---------------------
		CActorManager	pActorMng	= CActorManager.Instance;
		// Actors from the previous load are detached before the list is cleared, so repeated
		// setups do not leave old actors attached.
		foreach( int actornum in m_CharaLoadTargetList ){
			//----------------------
			//	データを全開放する
			//----------------------
			CCharacter	pCharaData = CActorManager.Instance.GetActor( actornum ) as CCharacter;
			if( pCharaData != null ){
				CActorManager.Instance.Detach( actornum );
			}
		}
		m_CharaLoadTargetList.Clear();
		
		//---------------------
		//	情報を選択しているキャラのものにする
		//---------------------
		CAsGetNewCharacter	pNewCharaData	= null;
		// Linear search of the new-idol parameters for the entry whose master character id matches
		// the idol chosen in CAddIdolSelect; null entries are skipped.
		int					iNewCharaNum	= CParamManager.Instance.m_IdolParam.GetNewIdolMax();
		
		//	該当キャラを探す
		for( int i = 0; i < iNewCharaNum; ++i ){
			//	新アイドルの情報収集
			pNewCharaData = CParamManager.Instance.m_IdolParam.GetNewIdolParam( i );
			
			//ヌルはじき
			if( pNewCharaData == null )continue;
			
			//	キャラＩＤが違ったら
			if( pNewCharaData.new_character.mst_character_id != m_AddIdolSelect.GetSelectIdolMstID() ){
				continue;
			}else{
				//	発見
				break;
			}
		}
		//	ちくしょう、イレギュラー
		if( pNewCharaData.first_mst_wear.Length != (int)CCharacter.CSetupParameter.eResourceType.eRT_PARTS_MAX ){
			// first_mst_wear is indexed by every parts resource type below, so a length mismatch
			// logs and returns after the list was already cleared, and no actors are created.
			Debug.LogError( "[DispDataSetup] First Mst Wear Length Error" + pNewCharaData.first_mst_wear.Length );
			return;
		}

		//-----------------------
		//	アクセサリーIDの配列
		//-----------------------
		int []	iAccID		= new int[2];

		//-----------------------
		//	キャラを３人分も読み込む
		//-----------------------
		for( int i = 0; i < m_iPosIdx.Length; ++i ){
			// One actor is made per slot, three in all from the length of m_iPosIdx. The attach
			// node name CharaRot_Loc_ plus the index and m_uiClassNum both carry the slot index,
			// and setting list row i + 1 supplies the motion and morph packs.
			CCharacter	pChara	= pActorMng.CreateActorComponent<CCharacter>();
			//	キャラセットアップパラメータ
			CCharacter.CSetupParameter	pSetupParam	= new CCharacter.CSetupParameter();
			pSetupParam.Create();
			//	カテゴリを入れておく
			pSetupParam.m_iCategory		= 1;
			
			//	キャラ情報が入っているテーブルへのインデックス
			pSetupParam.m_iMotionID	= m_AddIdolSelect.GetSettingList().GetMotCtrlID(
															m_AddIdolSelect.GetSelectIdolMstID(),	//	キャラ情報
															i + 1	//0はトップ用なので、１人目から。
															);
			//	フェイシャル
			pSetupParam.m_iMorphID		= m_AddIdolSelect.GetSettingList().GetMorphPackID(
															m_AddIdolSelect.GetSelectIdolMstID(),	//	キャラ情報
															i + 1	//0はトップ用なので、１人目から。
															);

			//	ここが大事、操作する人
			pSetupParam.m_uiClassNum			= (uint)i;
			//	ＰＦＡＲムォデルの読み込むキャラのＩＤを入れる
			pSetupParam.m_iMstIdolID			= m_AddIdolSelect.GetSelectIdolMstID();
			//	アタッチ先のノード名
			pSetupParam.m_sAttachNodeName		= "CharaRot_Loc_" + i.ToString();
			//	キャラの衣装情報を入れる
			for( int j = 0; j < (int)CCharacter.CSetupParameter.eResourceType.eRT_PARTS_MAX; ++j ){
				CAsMstWearColorResource	pColorData	= null;
				//	なかったら飛ばす
				if( pNewCharaData.first_mst_wear[j] == null){
					// Parts without a first wear entry keep their existing m_iModelIDList entry.
					continue;
				}
							
				//	衣装情報からデータを取ってくる
				CCostumeParam.stMstWearResource	pCostumeData	= CParamManager.Instance.m_CostumeParam.GetMstWearResource( pNewCharaData.first_mst_wear[j].mst_wear_id );
				if( pCostumeData != null ){
					// Within the wear resource, the entry for the selected character is found and
					// its first colour variant is used. resource_id is indexed by slot, so each of
					// the three actors can load a different model for the same wear.
					foreach( CAsMstWearResource ele in pCostumeData.wear_resource_list ){
						if( ele.mst_character_id == m_AddIdolSelect.GetSelectIdolMstID() ){
							pColorData = ele.wear_color_resource[0];
							pSetupParam.m_iModelIDList[j] = pColorData.resource_id[i];
							
							//	アクセサリーならアクセサリーの情報も持つ
							if( j == (int)CCharacter.CSetupParameter.eResourceType.eRT_ACC_1 ){
								// Accessory part ids come from the wear entry rather than the
								// slot, and the one iAccID array is reused for all three actors,
								// so each receives the same accessory values.
								iAccID[ (int)CCharacter.eACCESSORY_DATA.eDATA_1 ]	= pNewCharaData.first_mst_wear[j].mst_wear_part_id;
							}else if( j == (int)CCharacter.CSetupParameter.eResourceType.eRT_ACC_2 ){
								iAccID[ (int)CCharacter.eACCESSORY_DATA.eDATA_2 ]	= pNewCharaData.first_mst_wear[j].mst_wear_part_id;
							}
							// Only the first wear resource matching the character is used.
							break;
						}
					}
				}
			}
			
			//	衣装設定
			pChara.SetAccPartsID( iAccID );
			
			//--------------------
			//	アタッチを行う
			//--------------------
			int iPushActNum = pActorMng.Attach( pChara, pSetupParam );
			
			//--------------------
			//	登録
			//--------------------
			m_CharaLoadTargetList.Add( iPushActNum );
		}
		
		//---------------------
		//	ロード
		//---------------------
		m_fCharaVisibleTime	= 0.0f;
		// Arming the load last makes Update run Load from stage 0 on the following frames.
		m_bLoad				= true;
		m_iSubProgress		= 0;
	}

	/*-------------------------------------------------------------------------*/
	/*!
	 *	@brief		クラスボタン押下
	 *	@param		a_Obj	自身のオブジェクト
	 *	@return		void
	 */
	/*-------------------------------------------------------------------------*/
	public	void	OnClassButton( GameObject	a_Obj ){
		//----------------------
		//	前回動作が終了していない場合は処理しない
		//----------------------
		if( m_bClassChange == true ){
			//	変化中な場合は処理しない
			return;
		}
		
		//----------------------
		//	矢印の種類で動作を決める
		//----------------------
		switch( a_Obj.name ){
		// Left arrow: each position index steps +1 with 2 wrapping to 0, and the selection steps
		// -1 with 0 wrapping to 2. From {0,1,2} with selection 0 this gives {1,2,0} with selection
		// 2, and m_iPosIdx[2] is 0, so the newly selected slot heads to position entry 0.
		case "ClassCursolL":
			//-------------------
			//	回転させる
			//-------------------
			//	インデックスループ
			for( int i = 0; i < m_iPosIdx.Length; ++i ){
				//数値プラス
				m_iPosIdx[i] += 1;
				m_iPosIdx[i] = ( m_iPosIdx.Length - 1 < m_iPosIdx[i] ) ? 0 : m_iPosIdx[i];
			}
			
			//選んでいる候補を変化
			m_iSelectClass -= 1;
			m_iSelectClass = ( 0 > m_iSelectClass ) ? (m_iPosIdx.Length - 1) : m_iSelectClass;
			break;
		// Right arrow mirrors this: {0,1,2} becomes {2,0,1} and selection 0 becomes 1, whose slot
		// again heads to entry 0. Starting from the identity with selection 0, the selected slot
		// therefore stays on position entry 0.
		case "ClassCursolR":
			//----------------------
			//	回転させる
			//----------------------
			//	インデックスループ
			for( int i = 0; i < m_iPosIdx.Length; ++i ){
				//数値マイナス
				m_iPosIdx[i] -= 1;
				m_iPosIdx[i] = ( 0 > m_iPosIdx[i] ) ? (m_iPosIdx.Length - 1) : m_iPosIdx[i];
			}

			//選んでいる候補を変化
			m_iSelectClass += 1;
			m_iSelectClass = ( m_iPosIdx.Length - 1 < m_iSelectClass ) ? 0 : m_iSelectClass;
			// A name that matches neither arrow changes no index but still starts the one-second
			// movement and refreshes both panels.
			break;
		}

		//----------------------
		//	状況変化
		//----------------------
		m_bClassChange = true;

		//----------------------
		//	描画領域よりのキャラ情報を変化させる
		//----------------------
		m_AddIdolSelectRight.DispDataSetup( m_iSelectClass );

		//----------------------
		//	選択中の職業の表示を更新する
		//----------------------
		DispDataSetup( m_iSelectClass, false );
		
	}

	/*-------------------------------------------------------------------------*/
	/*!
	 *	@brief		キャラボタン押下
	 *	@param		a_Obj	自身のオブジェクト
	 *	@return		void
	 */
	/*-------------------------------------------------------------------------*/
	public	void	OnCharaButton( GameObject	a_Obj ){
		//----------------------
		//	前回動作が終了していない場合は処理しない
		//----------------------
		if( m_bPress[0] == true || m_bPress[1] == true ){
			//	変化中な場合は処理しない
			return;
		}
		
		//----------------------
		//	矢印の種類で動作を決める
		//----------------------
		switch( a_Obj.name ){
		// Only one rotate flag is set at a time, and further presses are ignored until
		// ReleaseCharaButton clears both. Update turns the selected actor while a flag is set.
		case "CharaCursolL":
			m_bPress[0] = true;
			break;
		case "CharaCursolR":
			m_bPress[1] = true;
			break;
		}
	}

	/*-------------------------------------------------------------------------*/
	/*!
	 *	@brief		リリース
	 *	@param		なし
	 *	@return		void
	 */
	/*-------------------------------------------------------------------------*/
	public	void	ReleaseCharaButton(){
		m_bPress[0] = false;
		m_bPress[1] = false;
	}
}
