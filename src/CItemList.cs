/*
 * Runs an item-list screen as a per-frame state machine. Update moves m_Progress through startup:
 * the network fetch, atlas loading and list building, then the table load, fade, and intro
 * animation. It then idles in eUPDATE until a callback sets a target scene or a selected item.
 * Several steps are sub-state machines on m_iSubProgress or m_iLoadProgress, and Update zeroes
 * m_iSubProgress whenever m_Progress changes. Nothing advances while the attached CItemListNetwork
 * reports a request in flight, which is how responses are awaited. Clicking a row opens a popup,
 * and confirming item 7 or 8 leads to a stamina heal or to scene 32.
 */
using UnityEngine;
using System.Collections.Generic;
using JsonFx.Json;

/// <summary>
/// 回復・強化系画面
/// </summary>
public class CItemList : CSceneBase
{
	//============================================================
	// CSceneBase override methods.
	//============================================================
	private void Start() {
		m_Progress = ePROG.eINIT;
		m_iSubProgress = 0;
		m_iLoadProgress = 0;
		m_iNextSceneID = -1;
		m_iSelectNum = 0;
		// 扱うCreateParamが違うので派生先で確保しておく
		if(m_CreateParam is CItemListCreateParam == false ) {
			// Only replaced when missing or of another type, so a CItemListCreateParam handed in
			// keeps its m_bIsFade; the eTABLE step casts it without checking, relying on this.
			m_CreateParam = new CItemListCreateParam();
		}

	}

	//------------------------------------------------------------
	private void Update () {
		// Network処理中は更新はさせない
		CItemListNetwork network = GetComponent<CItemListNetwork>();
		// Returning before the switch means a step that sent a request resumes only after the
		// response, with its sub-progress untouched meanwhile.
		if(network.isRequest() == true) {
			return;
		}

		// sequence
		ePROG oldProgress = m_Progress;
		// m_Progress++ steps to the next enum value, so the startup order is eINIT, eNETWORK,
		// eTABLE, eSTART, eSTART_WAIT, eUPDATE, then eCHANGE_SCENE; ePOPUP and eGENKI are reached
		// only by direct assignment.
		switch(m_Progress) {
		case ePROG.eINIT:
			m_Progress++;
			break;

		case ePROG.eNETWORK:
			if(FuncStartNetwork() == false) {
				break;
			}
			m_Progress++;
			break;

		case ePROG.eTABLE:
			if(FuncLoadTable() == false) {
				break;
			}

			if(((CItemListCreateParam)m_CreateParam ).m_bIsFade == true) {
				CMonoSingleton<CFadeManager>.Instance.FadeOut( 1.0f, 0 );
				// Class ids start at 1, so class 1 picks element 0 of ClassBGMList.
				int iBGM = CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetSelectIdolParam().mst_class_id-1;
				CMonoSingleton<CSoundManager>.Instance.Play(CSoundManager.eSoundType.eST_BGM, 5, CDefine.ClassBGMList[iBGM], false, 0, false );
			}

			m_Progress++;
			break;
		
		case ePROG.eSTART:
			// フェードインが完了していなかったら待つ
			if(CMonoSingleton<CFadeManager>.Instance.IsFade() == true) {
				break;
			}

			PlaySceneAnim(true);
			m_Progress ++;
			break;

		case ePROG.eSTART_WAIT:
			// True means every part has finished animating, so the screen is ready for input.
			if(IsPlaySceneAnim() == true) {
				m_Progress ++;
			}
			break;

		case ePROG.eUPDATE:
			if(m_iNextSceneID != -1) {
				SetCtrlStop(true);
				
				// No outro animation is started for scene 32; eCHANGE_SCENE then only waits on
				// animations already ended and changes scene with fade set instead.
				if(m_iNextSceneID != 32) {
					PlaySceneAnim(false);
				}
				m_Progress ++;
			}
			break;

		case ePROG.eCHANGE_SCENE:
			if(IsPlaySceneAnim() == true) {
				// Only targets 15, 8 and 32 get a parameter object; any other id is changed to
				// with null.
				CSceneBase.CCreateSceneParameter param = null;
				bool fade = false;
				switch (m_iNextSceneID)
				{ 
				case 15:
					param = new CProfile.CProfileCreateParam();
					((CProfile.CProfileCreateParam)param).m_iBackSceneID = 17;
					break;
				case 8:
					param = new CIdolSelect.CIdolSelectCreateParam();
					((CIdolSelect.CIdolSelectCreateParam)param).m_iBackSceneID = 17;
					break;
				case 32:
					param = new CAddIdolSelect.CAddIdolSelectCreateParam();
					((CAddIdolSelect.CAddIdolSelectCreateParam)param).m_iUseItem = 1;
					fade = true;
					break;
				default:
					break;
				}

				// Atlases and the table are released before leaving, since the rows and voice
				// lookup stop using them.
				ReleaseIcon();
				ReleaseTable();
				CMonoSingleton<CSceneManager>.Instance.ChangeScene( m_iNextSceneID, param,fade );
				// Cleared so eUPDATE does not start another change on the next frame.
				m_iNextSceneID = -1;

				m_Progress = ePROG.eUPDATE;
			}
			break;

		case ePROG.ePOPUP:
			// FuncPopup sets m_Progress itself; its return value is not used here.
			if(FuncPopup() == true) {
			}
			break;
		
		case ePROG.eGENKI:
			if(FuncGenki() == true) {
			}
			break;

		default:
			break;
		}

		if(oldProgress != m_Progress) {
			m_iSubProgress = 0;
		}

	}

	//------------------------------------------------------------
	// スタート時の通信処理
	private bool FuncStartNetwork() {
		// Returns true only once sub-step 3 is reached; sub-step 0 sends the start request, and
		// Update stays paused until it finishes before sub-step 1 inspects the item list.
		switch(m_iSubProgress) {
		case 0:
			GetComponent<CItemListNetwork>().Request((int)CItemListNetwork.eREQUEST_TYPE.eREQUEST_START);
			m_iSubProgress++;
			break;

		case 1:
			// 0個だったら飛ばす
			if( CMonoSingleton<CParamManager>.Instance.m_PlayerParam.GetItemListDataMax() > 0 ) {
				bool flag = false;

				// IDが8が含まれていたら　フラグON
				for(int i = 0; i<CMonoSingleton<CParamManager>.Instance.m_PlayerParam.GetItemListDataMax(); i++) 
				{
					if( CMonoSingleton<CParamManager>.Instance.m_PlayerParam.GetItemListData(i).mst_item_id == 8) 
					{
						// あたりのアイテム見つけた
						flag = true;
						break;
					}
				}

				if( flag  ) {
					// The extra request is sent only when an item with id 8 is owned, and Update
					// again waits for it.
					GetComponent<CItemListNetwork>().Request((int)CItemListNetwork.eREQUEST_TYPE.eREQUEST_CHARA_CHECK);
				}  
			}				  


			m_iSubProgress++;
			break;

		case 2:
			// With no items, icon loading is skipped but CreateList still runs so the empty-list
			// object can be shown.
			if( CMonoSingleton<CParamManager>.Instance.m_PlayerParam.GetItemListDataMax() > 0 ) {
				if(LoadIcon() == false ) {
					break;
				}
			}
			CreateList();
			m_iSubProgress ++;
			break;

		case 3:
			return true;

		default:
			break;
		}
		return false;
	}

	//------------------------------------------------------------
	private bool LoadIcon() {
		CResourceManager resource = CMonoSingleton<CResourceManager>.Instance;
		bool flag = false;
		int local = 0;

		switch(m_iLoadProgress) {
		case 0:		// カウントとリストクリア
			m_iThumLoadOffset = 0;
			m_iThumLoadID.Clear();
			m_ThumAtlas.Clear();
			m_ThumAtlasNum.Clear();

			for(int i=0; i<CMonoSingleton<CParamManager>.Instance.m_PlayerParam.GetItemListDataMax(); i++) {
				flag = true;
				// すでに同じ番号の物はチェック済み
				for(int j = 0;j<m_ThumAtlasNum.Count;j++) {
					if(CMonoSingleton<CParamManager>.Instance.m_PlayerParam.GetItemListData(i).resource_id == m_ThumAtlasNum[j]) {
						flag = false;
						break;
					}
				}

				// なかったら追加
				if(flag == true && 0 != CMonoSingleton<CParamManager>.Instance.m_PlayerParam.GetItemListData(i).resource_id) {
					m_ThumAtlasNum.Add(CMonoSingleton<CParamManager>.Instance.m_PlayerParam.GetItemListData(i).resource_id);
				}
			}
			if(m_ThumAtlasNum.Count == 0) {
				// m_iLoadProgress is left at 0 here, so a later call starts over cleanly.
				return true;			
			}
			m_iLoadProgress++;
			break;

		case 1:
			local = resource.Load((int)CDefine.FILE_CATEGORY.k2D, m_ThumAtlasNum[m_iThumLoadOffset]);
			m_iThumLoadID.Add(local);
			m_iLoadProgress++;
			break;

		case 2:
			if(resource.IsLoadEnd(m_iThumLoadID[m_iThumLoadOffset]) == true) {
				// Atlasを取得してインスタンス化
				GameObject load = CMonoSingleton<CResourceManager>.Instance.GetData(m_iThumLoadID[m_iThumLoadOffset]) as GameObject;
				m_ThumAtlas.Add( load.GetComponent<UIAtlas>() );
				
				m_iThumLoadOffset ++;
				if(m_iThumLoadOffset < m_ThumAtlasNum.Count) {
					// Back to state 1 to issue the next load in order.
					m_iLoadProgress = 1;
				} else {
					m_iLoadProgress ++;
				}
			}
			break;
		case 3:
			// Reset so the next call rebuilds the lists from scratch.
			m_iLoadProgress = 0;
			return true;

		default:
			break;
		}

		return false;
	}

	//------------------------------------------------------------
	private void ReleaseIcon() {
		CResourceManager resource = CMonoSingleton<CResourceManager>.Instance;
		// Unloads every handle recorded by LoadIcon.
		for(int i = 0;i<m_iThumLoadID.Count;i++) {
			resource.Unload(m_iThumLoadID[i]);
		}
	}

	//------------------------------------------------------------
	// リスト作成
	private void CreateList() {
		// Earlier rows are removed first because CreateList also runs again after a stamina heal.
		if(m_ListObj.Count > 0) {
			for(int i = 0;i<m_ListObj.Count;i++) {
				// Each row is detached from the grid and destroyed at once, so the Reposition
				// below sees only the new rows.
				m_ListObj[i].transform.parent = null;
				m_ListObj[i].SetActive(false);
				Object.DestroyImmediate(m_ListObj[i]);
			}
			m_ListObj.Clear();
		}
		
		// If any entry has id 1, entries with id 2 are skipped, so when both exist only the id 1
		// row appears; both show the same combined stone count.
		bool noList = false;
		for(int i=0;i<CMonoSingleton<CParamManager>.Instance.m_PlayerParam.GetItemListDataMax();i++) {
			if(CMonoSingleton<CParamManager>.Instance.m_PlayerParam.GetItemListData(i).mst_item_id == 1) {
				noList = true;
				break;
			}
		}

		for(int i=0;i<CMonoSingleton<CParamManager>.Instance.m_PlayerParam.GetItemListDataMax();i++) {

			CAsGetItemList list = CMonoSingleton<CParamManager>.Instance.m_PlayerParam.GetItemListData(i);

			if(noList == true && list.mst_item_id == 2) {
				continue;				
			}
			// Monoちゃんに追加
			GameObject obj = Instantiate(m_ListItem) as GameObject;
			obj.SetActive (true);
			obj.transform.parent = m_ListGrid.gameObject.transform;
			obj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			// OnItemClick parses this name back with int.Parse to learn which item was tapped.
			obj.name = list.mst_item_id.ToString();

			
			UILabel label;
			if(list.mst_item_id == 1 || list.mst_item_id == 2) {
				label = GameObjectExtensions.FindDeep(obj, "ItemName", true).GetComponent<UILabel>();
				label.text = CDefine.kSTONE_NAME;

				label = GameObjectExtensions.FindDeep(obj, "ItemNum", true).GetComponent<UILabel>();
				label.text = "所持数：" + CMonoSingleton<CParamManager>.Instance.m_PlayerParam.GetAllStarStoneNum().ToString();
			} else {
				label = GameObjectExtensions.FindDeep(obj, "ItemName", true).GetComponent<UILabel>();
				label.text = list.name;

				label = GameObjectExtensions.FindDeep(obj, "ItemNum", true).GetComponent<UILabel>();
				label.text = "所持数：" + list.num.ToString();
			}
			label = GameObjectExtensions.FindDeep(obj, "ItemExp", true).GetComponent<UILabel>();
			// Turns literal backslash-n sequences from the data into real line breaks.
			label.text = list.usage_info.Replace("\\n", "\n");

			UISprite icon = GameObjectExtensions.FindDeep(obj, "ItemIcon", true).GetComponent<UISprite>();
			// Finds the atlas loaded for this row's resource_id; an id of 0 is never in the list,
			// so such a row keeps its icon unchanged.
			for( int j=0; j<m_ThumAtlasNum.Count; j++){
				if(m_ThumAtlasNum[j] == list.resource_id) {
					icon.atlas = m_ThumAtlas[j];
					icon.spriteName = list.sprite_name;
				}
			}

			// リスト格納
			m_ListObj.Add(obj);
		}
		
		// The empty-list object is shown only when no row was created.
		m_NoList.SetActive(m_ListObj.Count == 0);
		// グリッド再配置
		m_ListGrid.Reposition();
	}

	//------------------------------------------------------------
	// ItemListParamよりMstIDで検索して取るだけ、なかったら先頭
	private CAsGetItemList GetItemListDataForMstID(int a_MstID) {
		// Linear search by id; a negative popup code never matches and gets the first entry.
		for(int i=0; i<CMonoSingleton<CParamManager>.Instance.m_PlayerParam.GetItemListDataMax(); i++) {
			if(CMonoSingleton<CParamManager>.Instance.m_PlayerParam.GetItemListData(i).mst_item_id == a_MstID) {
				return CMonoSingleton<CParamManager>.Instance.m_PlayerParam.GetItemListData(i);
			}
		}
		return CMonoSingleton<CParamManager>.Instance.m_PlayerParam.GetItemListData(0);
	}

	//------------------------------------------------------------
	// テーブル読み込み
	private bool FuncLoadTable() {
		// m_iLoadProg is not reset after success, so it stays at 1.
		switch(m_iLoadProg)
		{
		case 0:
			// The returned handle goes into the eSTAMINA_HEAL slot, which ReleaseTable later
			// unloads.
			m_iLoadID[(int)eTABLE.eSTAMINA_HEAL]
				= CMonoSingleton<CResourceManager>.Instance.Load((int)CDefine.FILE_CATEGORY.kJSON, 49);

			m_iLoadProg++;
			break;

		case 1:
			// Waits for every slot of m_iLoadID; eTABLE has one slot, eSTAMINA_HEAL.
			for(int i = 0;i<(int)eTABLE.eMAX;i++) {
				if(CMonoSingleton<CResourceManager>.Instance.IsLoadEnd(m_iLoadID[i]) == false) {
					return false;
				}
			}

			string ext = CMonoSingleton<CResourceManager>.Instance.GetTableData(m_iLoadID[(int)eTABLE.eSTAMINA_HEAL]);
			m_TableStaminaHeal = JsonReader.Deserialize<CStaminaHealVoice>(ext);

			return true;
		}

		return false;
	}

	//------------------------------------------------------------
	// テーブル開放
	private void ReleaseTable() {
		for(int i=0; i<(int)eTABLE.eMAX; i++) {
			CMonoSingleton<CResourceManager>.Instance.Unload(m_iLoadID[i]);
		}
	}

	//------------------------------------------------------------
	// ポップアップ
	private bool FuncPopup() {
		string mes = string.Empty;
		CPlayerParam param = CMonoSingleton<CParamManager>.Instance.m_PlayerParam;
		CAsGetMyCharacter myCharacter = CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetSelectIdolParam();
		
		CPopup.ePOPUP_TYPE type = CPopup.ePOPUP_TYPE.ePOPUP_TYPE_OK;
		switch(m_iSubProgress) {
		case 0:
			// Positive values are item ids from a tapped row; negative values are ePOPUP codes set
			// by this class.
			if(m_iSelectNum > 0) {
				mes = GetItemListDataForMstID(m_iSelectNum).description.Replace("\\n", "\n");
				if(m_iSelectNum == 1 || m_iSelectNum == 2) {
					//ここに購入、無料切り分け
					mes += "\n\n無料分：{1}個\n購入分：{2}個\n\n\u3000合計：{3}個\n\n※{0}は無料分から消費されます。";
				
					// {0} is the stone name, {1} the free count, {2} the bought count and {3} the
					// total from GetAllStarStoneNum.
					mes = string.Format(mes, CDefine.kSTONE_NAME, param.GetPlayerParam().free_stone_num, param.GetPlayerParam().stone_num, param.GetAllStarStoneNum());
				} else if (m_iSelectNum == 7) {
					mes += "\n\n対象アイドル：" + myCharacter.last_name + myCharacter.first_name;
					// Items 7 and 8 ask yes or no; every other message gets only an OK button.
					type = CPopup.ePOPUP_TYPE.ePOPUP_TYPE_YESNO;
				} else if (m_iSelectNum == 8) {
					type = CPopup.ePOPUP_TYPE.ePOPUP_TYPE_YESNO;
				}
			} else if(m_iSelectNum == (int)ePOPUP.eGENKI_SUCCESS) {
				mes = "ゲンキ！いっぱいです！";
			} else if(m_iSelectNum == (int)ePOPUP.eIDOL_MAX) {
				mes = "新たにマネージメントを開始できる\nアイドルがいません。";
			} else if(m_iSelectNum == (int)ePOPUP.eITEM_NONE) {
				mes = "アイテムを所持していないため\n使用できません。";
			}
			// Input stays blocked while the popup animates in.
			SetCtrlStop(true);
			m_Popup.Create (mes, type);
			m_Popup.PlayViewAnimation(true);
			m_iSubProgress++;
			break;

		case 1:
			if(m_Popup.IsEndAnimation() == true) {
				break;
			}
			SetCtrlStop (false);
			m_iSubProgress ++;
			break;

		case 2:
			if(m_Popup.GetPushButton() != CPopup.ePOPUP_BUTTON_RET.BUTTON_RET_NONE) {
				// 消えるアニメ
				m_Popup.PlayViewAnimation(false);
				m_iSubProgress ++;
			}
			break;

		case 3:
			// This step goes on only while IsEndAnimation is true, the reverse of the check in
			// sub-step 1.
			if(m_Popup.IsEndAnimation() == false) {
				break;
			}
			SetCtrlStop (false);
			// Default after closing; the cases below may replace it.
			m_Progress = ePROG.eUPDATE;

			if(m_Popup.GetPushButton() == CPopup.ePOPUP_BUTTON_RET.BUTTON_RET_OK) {
				// A negative m_iSelectNum yields the first entry here, but only cases 7 and 8 act,
				// so such codes just return to eUPDATE.
				if(GetItemListDataForMstID(m_iSelectNum).num > 0) {
					switch(m_iSelectNum) {
					case 7:
						SetCtrlStop (true);
						// Controls stay stopped through the heal sequence; FuncGenki re-enables
						// them when a request returns status codes.
						m_Progress = ePROG.eGENKI;
						break;
					case 8:
						// アイドル登録可能だったらーおっけー
						if(GetTicketAvailable() == true) {
							SetCtrlStop(true);
							// Left in eUPDATE with a target set, so the next Update starts the
							// scene change.
							m_iNextSceneID = 32;
						} else {
							// 追加はできない
							SetCtrlStop(true);
							m_iSelectNum = (int)ePOPUP.eIDOL_MAX;
							m_Progress = ePROG.ePOPUP;
							// Reset by hand because m_Progress stays ePOPUP and Update zeroes
							// m_iSubProgress only when m_Progress changes.
							m_iSubProgress = 0;
						}
						break;

					default:
						break;
					}
				} else {
					switch(m_iSelectNum) {
					case 7:
					case 8:
						// 数が０なので使えないよ！
						SetCtrlStop(true);
						m_iSelectNum = (int)ePOPUP.eITEM_NONE;
						m_Progress = ePROG.ePOPUP;
						// Same manual reset as above, since the state does not change.
						m_iSubProgress = 0;
						break;

					default:
						break;
					}
				}
			}
			return true;
		}
		return false;
	}

	//------------------------------
	// プレイヤー用アイドル人数
	private bool GetTicketAvailable() {
		// False when GetIdolMax equals GetNewIdolMax; any difference counts as available.
		if(CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetIdolMax() == CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetNewIdolMax()) {
			return false;
		}
		return true;
	}
	//------------------------------------------------------------
	// スタミナ回復処理
	private bool FuncGenki() {
		CAsGetNowPlayerStatusAll param = CMonoSingleton<CParamManager>.Instance.m_PlayerParam.GetPlayerParam();
		switch(m_iSubProgress) {
		case 0:
			m_iSubProgress ++;
			break;

		case 1:
			GetComponent<CItemListNetwork>().SetHealStaminaCharacterID(param.usr_character_id_main);
			GetComponent<CItemListNetwork>().Request((int)CItemListNetwork.eREQUEST_TYPE.eREQUEST_HEAL_STAMINA);
			m_iSubProgress++;
			break;

		case 2:
			// Any status code ends the sequence, with controls released and no refresh or popup.
			if(GetComponent<CItemListNetwork>().GetStatusCodes().Count > 0) {
				SetCtrlStop (false);
				m_Progress = ePROG.eUPDATE;
			} else {
				// Refreshes character and item data before the list is rebuilt in sub-step 3.
				GetComponent<CItemListNetwork>().Request((int)CItemListNetwork.eREQUEST_TYPE.eREQUEST_HEAL_STAMINA_AFTER);
				m_iSubProgress ++;
			}
			break;

		case 3:
			CMonoSingleton<CIdoleStatus>.Instance.SetNow();
			CreateList();

			CAsGetMyCharacter myCharacter = CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetSelectIdolParam();
			int iPackVoice = GetStaminaHealVoiceParam((int)myCharacter.mst_character_id).Pack;
			int iClassVoice = 0;

			// Class 1, 2 and 3 pick ClassS, ClassC and ClassK; any other class keeps voice 0.
			if(myCharacter.mst_class_id == 1) {
				iClassVoice = GetStaminaHealVoiceParam((int)myCharacter.mst_character_id).ClassS;
			} else if (myCharacter.mst_class_id == 2) {
				iClassVoice = GetStaminaHealVoiceParam((int)myCharacter.mst_character_id).ClassC;
			} else if (myCharacter.mst_class_id == 3) {
				iClassVoice = GetStaminaHealVoiceParam((int)myCharacter.mst_character_id).ClassK;
			}

			CMonoSingleton<CSoundManager>.Instance.Play( CSoundManager.eSoundType.eST_VOICE, iPackVoice, iClassVoice, false, 0, false );
			m_iSelectNum = (int)ePOPUP.eGENKI_SUCCESS;
			// Changing from eGENKI lets Update zero m_iSubProgress, so the success popup starts at
			// sub-step 0.
			m_Progress = ePROG.ePOPUP;
			return true;

		default:
			break;
		}

		return false;
	}

	//============================================================
	// callback methods.
	//============================================================
	public void OnItemClick(GameObject a_Obj) {
		// Row names are item ids set in CreateList; the popup state is entered from whatever state
		// is current.
		m_iSelectNum = int.Parse(a_Obj.name);
		m_Progress = ePROG.ePOPUP;
	}
	public CStaminaHealVoice.CStaminaHealVoiceData GetStaminaHealVoiceParam(int a_iChara) {
		// Linear search by Chara; with no match it logs an error and falls back to the first
		// entry.
		for(int i = 0;i<m_TableStaminaHeal.stamina_heal_voice.Length;i++) {
			if(m_TableStaminaHeal.stamina_heal_voice[i].Chara == a_iChara) {
				return m_TableStaminaHeal.stamina_heal_voice[i];
			}
		}

		Debug.LogError("Error:GetVoiceSampleParam() invalid CharaID.");
		return m_TableStaminaHeal.stamina_heal_voice[0];
	}

	//============================================================
	// メニューコントロール
	//============================================================
	/// <summary>
	/// シーン開始、終了時のアニメーション
	/// </summary>
	/// <param name="a_bIn">If set to <c>true</c> a in.</param>
	private void PlaySceneAnim(bool a_bIn) {
		// 共通メニュー
		if( a_bIn ) {
			// The shared menu parts animate only on entry; on exit only the back button and main
			// frame animate, though IsPlaySceneAnim checks all six.
			CMonoSingleton<CCommonMenu>.Instance.PlayAnimation( a_bIn );
			CMonoSingleton<CGenki>.Instance.PlayAnimation( a_bIn );
		    CMonoSingleton<CIdoleStatus>.Instance.PlayAnimation( a_bIn );
		    CMonoSingleton<CPlayerStatus>.Instance.PlayAnimation( a_bIn );
		}
		// 戻る(部品対応なしのため個別)
		CMonoSingleton<CBackButtonView>.Instance.PlayViewAnimation( a_bIn );

		// Mainフレーム
		m_Main.PlayAnimation( a_bIn );
	}
	//------------------------------------------------------------
	/// <summary>
	/// シーンでアニメーション確認
	/// </summary>
	private bool IsPlaySceneAnim() {

		// 共通メニュー
		if( CMonoSingleton<CCommonMenu>.Instance.IsEndAnimation() == false ) {
			// Any part still animating returns false, so callers poll this each frame.
			return false;
		}

		if( CMonoSingleton<CGenki>.Instance.IsEndAnimation() == false ) {
			return false;
		}
		
		if( CMonoSingleton<CIdoleStatus>.Instance.IsEndAnimation() == false ) {
			return false;
		}
		if( CMonoSingleton<CPlayerStatus>.Instance.IsEndAnimation() == false ) {
			return false;
		}

		// 戻る
		if( CMonoSingleton<CBackButtonView>.Instance.IsEndAnimation() == false ) {
			return false;
		}

		// Mainフレーム
		if( m_Main.IsEndAnimation() == false ) {
			return false;
		}	
		return true;
		
	}
	//------------------------------------------------------------
	/// <summary>
	/// シーン内操作の操作停止
	/// </summary>
	/// <param name="a_bStop"><c>true</c>停止開始<c>false</c>停止終了</param>
	private void SetCtrlStop( bool a_bStop ) {
		// Active means the blocking object is shown and scene input is stopped.
		m_CtrlStop.SetActive( a_bStop );
	}
	// スタミナ回復ボイス数取得
	public int GetStaminaHealVoiceParamMax(){
		return m_TableStaminaHeal.stamina_heal_voice.Length;
	}

	//----------------------------------------------------------
	/// <summary>
	/// 戻る
	/// </summary>
	public void TouchBackButton(CBackButtonView a_Back) {
		// The change starts only when Update sees this while in eUPDATE.
		m_iNextSceneID = 2;
	
		return;
	}
	//----------------------------------------------------------
	/// <summary>
	/// 共通メニューボタン
	/// </summary>
	/// <param name="a_menu">A_menu.</param>
	public void ChangeScene(CCommonMenu a_menu) {
		// Any menu scene id is accepted and goes through eCHANGE_SCENE like the fixed targets.
		m_iNextSceneID = a_menu.m_SceneID;
		Debug.Log ("Change Scene:"+a_menu.m_SceneID);
	}
	//----------------------------------------------------------
	/// <summary>
	/// プロフ画面へ
	/// </summary>
	/// <param name="a_status">A_status.</param>
	public void ChangeProfileScene(CPlayerStatus a_status) {
		m_iNextSceneID = 15;
		Debug.Log ("Change ProfileScene");
	}
	//----------------------------------------------------------
	/// <summary>
	/// アイドル画面へ
	/// </summary>
	/// <param name="a_status">A_status.</param>
	public void ChangeIdolSelectScene(CIdoleStatus a_status) {
		m_iNextSceneID = 8;
		Debug.Log ("Change IdolSelectScene");
	}

	// global
	//============================================================
	// 生成情報クラス
	public class CItemListCreateParam : CCreateSceneParameter {
		// 暗転からの復帰
		public bool  m_bIsFade;
		
		public CItemListCreateParam() {
			// When set to true, the eTABLE step fades out and starts the class BGM.
			m_bIsFade = false;
		}
	}

	// スタミナ回復した後のポップアップ用
	private enum ePOPUP {
		/// <summary>
		/// Negative so they never collide with the positive item ids also stored in m_iSelectNum.
		/// </summary>
		eGENKI_SUCCESS = -1,			//回復
		eIDOL_MAX = -2,
		eITEM_NONE = -3,
	}

	// prog
	private enum ePROG {
		eINIT = 0,
		eNETWORK,
		eTABLE,
		eSTART,
		eSTART_WAIT,
		eUPDATE,
		eCHANGE_SCENE,
		ePOPUP,
		eGENKI,

		eMAX
	}

	enum eTABLE {
		eSTAMINA_HEAL = 0,
		/// <summary>
		/// Sizes m_iLoadID, so each table gets one handle slot.
		/// </summary>
		eMAX
	}

	//============================================================
	// UnityインスペクタからSetする物
	//------------------------------------------------------------
	public CWindowBase m_Main;
	public CPopup 		m_Popup;

	//------------------------------------------------------------
	public UIGrid 		m_ListGrid;
	public GameObject 	m_ListItem;
	public GameObject 	m_NoList;
	
	// コントロール停止用
	public GameObject 	m_CtrlStop;

	// 動的に作った物
	private List<GameObject>	m_ListObj				= new List<GameObject>();		// 表示リスト

	// サムネイル用の物
	private int												m_iThumLoadOffset	= 0;
	/// <summary>
	/// Load handles in load order, matched by index to m_ThumAtlasNum and m_ThumAtlas.
	/// </summary>
	private List<int> 								m_iThumLoadID 		= new List<int>();
	private List<UIAtlas> 						m_ThumAtlas			= new List<UIAtlas>();
	/// <summary>
	/// Distinct nonzero resource ids, one atlas each.
	/// </summary>
	private List<int>									m_ThumAtlasNum	= new List<int>();
	
	
	// 制御
	private ePROG 						m_Progress				= ePROG.eINIT;

	private int 							m_iSubProgress		= 0;
	private int 							m_iLoadProgress		= 0;
	/// <summary>
	/// -1 means no scene change is pending.
	/// </summary>
	private int 							m_iNextSceneID		= -1;
	/// <summary>
	/// Holds either a tapped item id or a negative ePOPUP code.
	/// </summary>
	private int								m_iSelectNum		= 0;
	//------------------------------------------------------------
	
	int 					m_iLoadProg		= 0;
	int[] 				m_iLoadID 		= new int[(int)eTABLE.eMAX];
	CStaminaHealVoice 	m_TableStaminaHeal;
}
