/*
 * Drives the idol selection scene as a per-frame state machine in Update. It first asks the
 * sibling CIdolSelectNetwork for the player's characters, then builds one list item per idol from
 * m_OriginalItem over several frames, plays the shared menu animations in and waits for input.
 * Sort choices from CPopupSort reorder m_IdolItem and rebuild the grid, and they are loaded from
 * and saved to user data. Thumbnail taps move the selection ring, and the decision popup confirms
 * the choice and sends the main-idol request before heading to the home scene. The back, menu and
 * profile callbacks set m_iSceneID, which MainProc picks up to start the exit sequence.
 */
using UnityEngine;
using System.Collections.Generic;

public class CIdolSelect : CSceneBase
{
	public UILabel m_SortNameUpDown;
	public UILabel m_SortNameType;

	[SerializeField] public CPopupSort m_PopupSort;
	[SerializeField] public CPopup m_PopupWindow;
	[SerializeField] public UIGrid							m_ScrollGrid;
	[SerializeField] public GameObject						m_OriginalItem;
	/// <summary>
	/// Reparented under the chosen thumbnail by SelectIdol to mark the current selection.
	/// </summary>
	[SerializeField] public GameObject						m_SelectRing;
	[SerializeField] public CWindowBase						m_Window;

	/// <summary>
	/// Pairs an idol's server data with its instantiated list item. The item's GameObject name
	/// holds the idol's index in CParamManager, so the pairing stays usable after sorting reorders
	/// the list.
	/// </summary>
	private class CIdolItem
	{
		public CAsGetMyCharacter IdolParam;
		public GameObject m_ItemObj;
	}

	private List<CIdolItem>	m_IdolItem = new List<CIdolItem>();

	private enum ePROG_UPDATE
	{
		ePROG_NET_START,
		ePROG_START,		
		ePROG_SCENE_ANIM_IN,
		ePROG_SCENE_ANIM_IN_WAIT,
		ePROG_MAIN,
		ePROG_SCENE_ANIM_OUT,
		ePROG_CHANGE_SCENE,
		ePROG_DECISON,
		ePROG_MAX,
	};
	
	public enum eSORT_CAT
	{
		eTYPE,
		eUPDOWN,
		eMAX,
	}
	
	enum eSORT_STATUS
	{
		eSORT_LEVEL,
		eSORT_GENKI,
		eSORT_MAX,
	}

	enum eSORT_UPDOWN
	{
		eSORT_UPDOWN_UP,
		eSORT_UPDOWN_DOWN,
		eSORT_UPDOWN_MAX,
	}
	
	/// <summary>
	/// Display labels indexed by the sort popup's status and order indices, in the same order as
	/// eSORT_STATUS and eSORT_UPDOWN.
	/// </summary>
	string[]						m_sConditions = new string[2]{"レベル","ゲンキ！"};
	string[]						m_sSortUpDown = new string[2]{"昇順","降順"};

	/// <summary>
	/// Last valid popup index per eSORT_CAT. SetSortText keeps the old value when the popup reports
	/// -1, and the comparator reads the status entry.
	/// </summary>
	int[]							m_iSelectSortIndex = new int[(int)eSORT_CAT.eMAX];

	int								m_iMainProg;
	int 							m_iSubProg;
	int 							m_iCreateProg;
	int								m_iWindowProg;
	int								m_iSceneID;
	/// <summary>
	/// Index of the next idol whose thumbnail atlas IdolItemCreate loads. It advances by one for
	/// each completed load.
	/// </summary>
	int								m_iThumLoadOffset;

	string							m_sDecisionText;

	/// <summary>
	/// Subtracted from mst_character_id to get the two-digit number in the name sprite; for
	/// example, id 3 gives "tex_07common_02_01".
	/// </summary>
	const int						kIDOL_ID_OFFSET = 1;
	int								m_iIdolMax;
	bool							m_bEnterFlag;
	bool 							m_bBackFlag;
	string							m_sSelectIdolID;
	int								m_iSelectIdolClass;
	public int						m_iSelectedSort;

	public class CIdolSelectCreateParam : CCreateSceneParameter
	{
		public int m_iBackSceneID;
		public int m_iBackupSceneID;
		public bool m_bInFade;
		public bool m_bOutFade;

		public CIdolSelectCreateParam()
		{
			m_iBackSceneID = 2;
			m_iBackupSceneID = -1;
			m_bInFade = false;
			m_bOutFade = false;
		}
	}

	//-----------------------------------------
	// ライフサイクル
	//-----------------------------------------
	void Start()
	{
		// One popup entry per eSORT_CAT. Each default index is then overwritten from the saved
		// user data, and the loop expects the saved array to have no more entries than param.
		CPopupSort.PopupInitParam[] param = new CPopupSort.PopupInitParam[(int)eSORT_CAT.eMAX] {
			new CPopupSort.PopupInitParam( "ステータス",m_sConditions ,0, true),
			new CPopupSort.PopupInitParam( "並べ順"	,m_sSortUpDown ,0, true)
		};
		CMonoSingleton<CSaveDataManager>.Instance.Load<CUserParameter>(CSaveDataManager.eDATA_TYPE.eUSER_DATA);
		CUserParameter user_param = CMonoSingleton<CSaveDataManager>.Instance.GetData<CUserParameter>(CSaveDataManager.eDATA_TYPE.eUSER_DATA);
		for(int i = 0; i < user_param.idolSelectSort.Length; i++)
		{
			param[i].m_DefaultIndex = user_param.idolSelectSort[i];
		}
		List<EventDelegate> delegates = new List<EventDelegate>();
		delegates.Add(new EventDelegate(CallPopupSortDone));
		m_PopupSort.Entry( param, delegates);

		m_iMainProg = 0;
		m_iSubProg = 0;
		m_iSceneID = -1;
		m_iSelectSortIndex[(int)eSORT_CAT.eTYPE] = 0;
		m_iSelectSortIndex[(int)eSORT_CAT.eUPDOWN] = 0;
		
		//クリエイトパラメータが不正な場合に作成しなおす
		if (!(m_CreateParam is CIdolSelectCreateParam))
		{
			m_CreateParam = new CIdolSelectCreateParam();
		}

		// The input mask stays on through loading and the intro animation, and
		// ePROG_SCENE_ANIM_IN_WAIT turns it off.
		CMonoSingleton<CControlMask>.Instance.SetActive(true);
	}

	//-----------------------------------------
	// リクエスト送信
	//-----------------------------------------

	void IdolItemStatusSetting()
	{
		// Fills each created item's name sprite, level, Genki text and gauge, greys out locked
		// class thumbnails, and then sorts. IdolItemSpriteCreate must have run first so that
		// m_IdolItem holds m_iIdolMax entries.
		for (int i = 0; i < m_iIdolMax;i++)
		{
		    
			CAsGetMyCharacter character_param = m_IdolItem[i].IdolParam;

			// スプライネーム取得→アタッチ			
			GameObject name_obj = m_IdolItem[i].m_ItemObj.gameObject.FindDeep("IdolName");			
			UISprite name_spr = name_obj.GetComponent<UISprite>();
			int idol_item_num = character_param.mst_character_id - kIDOL_ID_OFFSET;
			Debug.Log(idol_item_num);
			string formatter = string.Format("{0:D2}",idol_item_num);
			name_spr.spriteName = "tex_07common_" + (formatter) + "_01";
			name_spr.MakePixelPerfect();

			// レベル 
			GameObject LvNum_Obj = m_IdolItem[i].m_ItemObj.gameObject.FindDeep("IdolLvNum");
			UILabel LvNum_Number = LvNum_Obj.GetComponent<UILabel>();
			int idol_Lv = character_param.level;
			LvNum_Number.text = idol_Lv.ToString();

			// ゲンキ数
			GameObject GenkiNum_Obj = m_IdolItem[i].m_ItemObj.gameObject.FindDeep("Genki_Num");
			UILabel GenkiNum_Number = GenkiNum_Obj.GetComponent<UILabel>();
			GameObject GenkiGauge_Obj = m_IdolItem[i].m_ItemObj.gameObject.FindDeep("Genki_Gauge");
			UIProgressBar GenkiGauge_Gauge = GenkiGauge_Obj.GetComponent<UIProgressBar>();
			// 値を取得する際はCGenkiCountから取得する
			int now_genki = CMonoSingleton<CGenkiCount>.Instance.GetNowStamina(m_IdolItem[i].IdolParam.mst_character_id);
			int max_genki = CMonoSingleton<CGenkiCount>.Instance.GetMaxStamina(m_IdolItem[i].IdolParam.mst_character_id);		
			GenkiNum_Number.text = now_genki.ToString() + "/" + max_genki.ToString();
			// Casting to float before dividing keeps the gauge fractional; for example, 30 and 50
			// give 0.6 rather than 0.
			GenkiGauge_Gauge.value = (float)(now_genki) / max_genki;

			// サムネイル
			for (int j = 0;j < 3;j++)
			{
			    //非解放ステータスなら非解放アイコン
			    if (j >= character_param.open_mst_class_id)
				{
					GameObject IdolThum_Parent = m_IdolItem[i].m_ItemObj.gameObject.FindDeep("IdolThum");
					GameObject IdolThum_Obj = IdolThum_Parent.gameObject.FindDeep(j.ToString());
					UISprite IdolThum_Spr = IdolThum_Obj.GetComponent<UISprite>();
					UIButton IdolThum_UiBt = IdolThum_Obj.GetComponent<UIButton>();
					GameObject IdolThum_Lock_Parent = m_IdolItem[i].m_ItemObj.gameObject.FindDeep("IdolThum_Key");
					GameObject IdolThum_Lock_Obj = IdolThum_Lock_Parent.gameObject.FindDeep(j.ToString());
					IdolThum_Lock_Obj.SetActive(true);
					Color tmp = IdolThum_Spr.color;
					// The same 85/255 gray goes on the sprite and on the button's hover, pressed
					// and disabled colors, so every button state shows the locked tint.
					tmp.r = 85/255f;
					tmp.g = 85/255f;
					tmp.b = 85/255f;
					IdolThum_Spr.color = tmp;
					IdolThum_UiBt.hover = tmp;
					IdolThum_UiBt.pressed = tmp;
					IdolThum_UiBt.disabledColor = tmp;
					continue;
				}			
			}
	    }
		
		// ソートする
		ItemSort();
	}

	/// <summary>
	/// Clears m_IdolItem and instantiates one copy of m_OriginalItem per idol under the grid,
	/// taking the parameters by index from CParamManager.
	/// </summary>
	void IdolItemSpriteCreate()
	{
	    // アイドル数取得
		m_iIdolMax = CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetIdolMax(); 
	
		// リストかいほー
		m_IdolItem.Clear();
		
		// オブジェクト付け替え
		for (int i = 0; i < m_iIdolMax;i++)
		{
			CIdolItem item = new CIdolItem();
			CAsGetMyCharacter character_param = CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetIdolParam(i);
			item.IdolParam = character_param;
			item.m_ItemObj = Instantiate(m_OriginalItem) as GameObject;
			item.m_ItemObj.transform.parent = m_ScrollGrid.gameObject.transform;
			item.m_ItemObj.transform.localScale = new Vector3(1,1,1);
			
			// The index is stored as the name so that SelectIdol can parse it back and fetch the
			// same idol's parameters after sorting has changed the list order.
			item.m_ItemObj.gameObject.name = i.ToString();
			m_IdolItem.Add(item);
		}

	    m_ScrollGrid.Reposition();
	}

	/// <summary>
	/// Runs one step per call from Update and returns true only when the last stage has finished.
	/// Stage 0 builds and sorts the items, stage 1 loads one idol's thumbnail atlas at a time and
	/// stays on that idol while its load is pending, and stage 2 restores the selection.
	/// </summary>
	bool IdolItemCreate()
	{
	    switch(m_iCreateProg)
		{
		case 0:
		    // アイドルの独自情報を作成
			IdolItemSpriteCreate();			
			// アイドルの状態を設定（レベルなど）
			IdolItemStatusSetting();
			// 背景変更
			CMonoSingleton<CBackGroundObject>.Instance.Attach(true);

			m_iCreateProg++;
			break;

		case 1:

		    // アイドルのサムネイル設定
			CResourceManager resource_manager = CMonoSingleton<CResourceManager>.Instance;
			int load_index = 0;
			// Load is called again each frame until IsLoadEnd reports the returned index finished,
			// and only then are the thumbnails assigned.
			load_index = resource_manager.Load((int)CDefine.FILE_CATEGORY.k2D, m_IdolItem[m_iThumLoadOffset].IdolParam.mst_2d_assetbundle_id);
			
			if (!resource_manager.IsLoadEnd(load_index))
			{
				break;
			}

			GameObject atlas_object = resource_manager.GetData(load_index) as GameObject;
			
			List<UISpriteData> atlas_sprites = atlas_object.GetComponent<UIAtlas>().spriteList;

			//サムネイルは6番目以降に格納されています。
			for (int j = 0;j < 3;j++)
			{
				GameObject IdolThum_Parent = m_IdolItem[m_iThumLoadOffset].m_ItemObj.gameObject.FindDeep("IdolThum");
				GameObject IdolThum_Obj = IdolThum_Parent.gameObject.FindDeep(j.ToString());
				UISprite IdolThum_Spr = IdolThum_Obj.GetComponent<UISprite>();
				IdolThum_Spr.atlas = atlas_object.GetComponent<UIAtlas>();
				IdolThum_Spr.spriteName = atlas_sprites[6 + j].name;
			}
			m_iThumLoadOffset++;
			
			// ロードオフセットがアイドル数を超えたら終わり		
			if(m_iThumLoadOffset >= CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetIdolMax())
			{
				m_iCreateProg++;
			}
			
			break;
			
		    case 2:
			    SetSortText();
			    // 現在選択しているアイドルを探す。よっていない場合は仕方がないので0
				int idol_index = 0;
				// mst_class_id is 1-based while the thumbnail children are named "0" to "2", hence
				// the minus one.
				int selectidol_class = CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetSelectIdolParam().mst_class_id - 1;
				
				for (int i = 0; i < m_IdolItem.Count;i++)
				{
					if (m_IdolItem[i].IdolParam.mst_character_id == CMonoSingleton<CParamManager>.Instance.m_PlayerParam.GetSelectIdolMstID())
					{
						idol_index = i;
						break;
					}
				}

				// If no item matches the selected character, idol_index stays 0 and the first
				// listed item is used.
				GameObject SelectThum_Parent = m_IdolItem[idol_index].m_ItemObj.gameObject.FindDeep("IdolThum");
				GameObject SelectThum_Obj = SelectThum_Parent.gameObject.FindDeep(selectidol_class.ToString());
				SelectIdol(m_IdolItem[idol_index].m_ItemObj,SelectThum_Obj);

				return true;
		}
		
		return false;
	}
	
	//-----------------------------------------
	// コールバック
	//-----------------------------------------

	void PopupWindowUpdate()
	{
	    // Sub-state machine for the confirmation popup, run from Update while m_iMainProg is
	    // ePROG_DECISON. Its stages create and open the popup, wait for the open animation, wait
	    // for a button, and then wait for the close animation before acting on the answer.
	    switch(m_iWindowProg)
		{
		case 0:
			CMonoSingleton<CControlMask>.Instance.SetActive(false);
			CMonoSingleton<CCommonMenu>.Instance.SetClickActive(false);
			m_PopupWindow.Create(m_sDecisionText, CPopup.ePOPUP_TYPE.ePOPUP_TYPE_YESNO);
			m_PopupWindow.PlayViewAnimation(true);
			m_iWindowProg ++;
			break;

		case 1:
			// Advances once IsEndAnimation reports true, treated here as the open animation
			// having finished.
			if (m_PopupWindow.IsEndAnimation() == true)
			{
			    // 開ききっているなら
				m_iWindowProg ++;
			}
			break;

		case 2:
			// Any button starts the close animation, and the answer is read again in stage 3 once
			// the popup has closed.
			CPopup.ePOPUP_BUTTON_RET ret = m_PopupWindow.GetPushButton();
			if (ret != CPopup.ePOPUP_BUTTON_RET.BUTTON_RET_NONE)
			{
				CMonoSingleton<CControlMask>.Instance.SetActive(true);
				m_PopupWindow.PlayViewAnimation(false);
				m_iWindowProg ++;
				break;
			}
			break;

		case 3:
			if (m_PopupWindow.IsEndAnimation() == true)
			{
			    // 収納しきっているなら
				m_iWindowProg = 0;
				CMonoSingleton<CCommonMenu>.Instance.SetClickActive(true);
				// OK sends the selection with the class slot turned back into a 1-based value,
				// targets the home scene and jumps to ePROG_SCENE_ANIM_OUT, which waits for this
				// request to finish.
				if (m_PopupWindow.GetPushButton() == CPopup.ePOPUP_BUTTON_RET.BUTTON_RET_OK)
				{
					CMonoSingleton<CControlMask>.Instance.SetActive(true);
					GetComponent<CIdolSelectNetwork>().SetMainIdolArg(m_sSelectIdolID,m_iSelectIdolClass+1);
					GetComponent<CIdolSelectNetwork>().Request((int)CIdolSelectNetwork.eREQUEST_TYPE.eREQUEST_SET_IDOL);
					m_iSceneID = (int)CSceneList.eSCENE.eHOME;
					m_iMainProg = (int)ePROG_UPDATE.ePROG_SCENE_ANIM_OUT;
					m_bEnterFlag = true;
				}
				else
				{
					// 戻ってきた場合
					CMonoSingleton<CControlMask>.Instance.SetActive(false);
					m_iMainProg = (int)ePROG_UPDATE.ePROG_MAIN;
				}
			}
			break;

		}
	}

	void Update ()
	{
		// Dispatches on m_iMainProg each frame. States advance in enum order up to ePROG_MAIN,
		// which is left either through ePROG_DECISON or through the exit pair ePROG_SCENE_ANIM_OUT
		// and ePROG_CHANGE_SCENE.
		switch((ePROG_UPDATE)m_iMainProg)
		{
		case ePROG_UPDATE.ePROG_NET_START:
			NetworkSceneStart();			
			break;

		// ここから下が実際のゲーム処理の中枢
		case ePROG_UPDATE.ePROG_START:
			if (IdolItemCreate() == true) // アイドルアイテムの生成
			{
				m_iMainProg = (int)ePROG_UPDATE.ePROG_SCENE_ANIM_IN;
				
				CIdolSelectCreateParam start_param = (CIdolSelectCreateParam)m_CreateParam;

				// m_bOutFade comes from the scene that created this one. ePROG_SCENE_ANIM_IN then
				// waits until the fade manager stops fading before it starts the animations.
				if (start_param.m_bOutFade == true)
				{
					CMonoSingleton<CFadeManager>.Instance.FadeOut(0.2f, (int)CFadeManager.eTYPE.eNORMAL);
				}
			}
			break;

		case ePROG_UPDATE.ePROG_SCENE_ANIM_IN:
			if (CMonoSingleton<CFadeManager>.Instance.IsFade() == true)
			{
				break;
			}

			PlaySceneAnim(true);		//アニメーション開始

			m_iMainProg = (int)ePROG_UPDATE.ePROG_SCENE_ANIM_IN_WAIT;
			break;

		case ePROG_UPDATE.ePROG_SCENE_ANIM_IN_WAIT:			//アニメーション中を待つ
			// IsPlaySceneAnim returns true once every scene animation reports finished, so at this
			// point the intro animations are complete.
			if (IsPlaySceneAnim())		//アニメーション中判定
			{
				CMonoSingleton<CControlMask>.Instance.SetActive(false);
				m_iMainProg = (int)ePROG_UPDATE.ePROG_MAIN;
			}
			break;

		// エピソード
		case ePROG_UPDATE.ePROG_MAIN:
			MainProc();
			break;

		// D.オチたら暗転して次へ
		case ePROG_UPDATE.ePROG_SCENE_ANIM_OUT:

			// ネットワーク処理終了待ち
			if (GetComponent<CIdolSelectNetwork>().isRequest())
			{
				break;
			}

			CIdolSelectCreateParam idol_select_param = (CIdolSelectCreateParam)m_CreateParam;
			bool is_fade = idol_select_param.m_bInFade;
			
			// The outgoing animation plays only on back navigation without an in-fade. In every
			// other case ePROG_CHANGE_SCENE waits on whatever state the animations are already in.
			if (m_bBackFlag && is_fade == false)
			{
				PlaySceneAnim(false);		//アニメーション開始
			}
			
			m_iMainProg = (int)ePROG_UPDATE.ePROG_CHANGE_SCENE;
			break;

		case ePROG_UPDATE.ePROG_CHANGE_SCENE:
		    if (IsPlaySceneAnim())		//アニメーション中判定
			{
				Exit();

				idol_select_param = (CIdolSelectCreateParam)m_CreateParam;
				is_fade = false;
				// A fade is requested only when leaving through the back button with m_bInFade
				// set, or when going home after a confirmed selection.
				if (m_bBackFlag)
				{
					is_fade = idol_select_param.m_bInFade;
				}
				CCreateSceneParameter param = null;
				switch (m_iSceneID)
				{
				case (int)CSceneList.eSCENE.ePROFILE:
					param = new CProfile.CProfileCreateParam();
					// With no backup scene, the profile returns here and remembers this scene's
					// back target. Otherwise the stored backup is handed on as the profile's back
					// target.
					if(((CIdolSelect.CIdolSelectCreateParam)m_CreateParam).m_iBackupSceneID == -1)
					{
						((CProfile.CProfileCreateParam)param).m_iBackSceneID = (int)CSceneList.eSCENE.eIDOL_SELECT;
						((CProfile.CProfileCreateParam)param).m_iBackupSceneID = ((CIdolSelect.CIdolSelectCreateParam)m_CreateParam).m_iBackSceneID;
					}
					else
					{
						((CProfile.CProfileCreateParam)param).m_iBackSceneID = ((CIdolSelect.CIdolSelectCreateParam)m_CreateParam).m_iBackupSceneID;
					}
					break;

				case (int)CSceneList.eSCENE.eHOME:
					if (m_bEnterFlag == true)
					{
						param = new CHome.CHomeCreateParam();
						(param as CHome.CHomeCreateParam).m_bFade = true;
						is_fade = true;
					}
					break;

				case (int)CSceneList.eSCENE.eSTORY:
					
					param = new CStoryMain.CStoryMainCreateParam();
					break;
				}
				// param stays null for every scene except profile, story, and home after a
				// confirmation.
				CMonoSingleton<CSceneManager>.Instance.ChangeScene(m_iSceneID, param, is_fade);
			}
			break;

		case ePROG_UPDATE.ePROG_DECISON:
			PopupWindowUpdate();
		    break;
		}
	}

	//-----------------------------------------
	// コールバック
	//-----------------------------------------
    void NetworkSceneStart()
	{
		// Sends the scene-start request once no request is pending, then waits for it to finish
		// before entering ePROG_START.
		switch(m_iSubProg)
		{
		case 0:
			if (GetComponent<CIdolSelectNetwork>().isRequest() == false)
			{
				GetComponent<CIdolSelectNetwork>().Request((int)CIdolSelectNetwork.eREQUEST_TYPE.eREQUEST_SCENESTART);
				m_iSubProg ++;
			}
			break;

		case 1:
			if (GetComponent<CIdolSelectNetwork>().isRequest() == false)
			{
				m_iSubProg ++;
				m_iMainProg = (int)ePROG_UPDATE.ePROG_START;
			}
			break;
		}

	}

	/// <summary>
	/// Refreshes every Genki label and gauge each frame, then starts the exit sequence once a
	/// callback has set m_iSceneID.
	/// </summary>
	public void MainProc()
	{
	    //ゲンキゲージの再設定
		for (int i = 0; i < m_IdolItem.Count;i++)
		{
			GameObject GenkiNum_Obj = m_IdolItem[i].m_ItemObj.gameObject.FindDeep("Genki_Num");
			UILabel GenkiNum_Number = GenkiNum_Obj.GetComponent<UILabel>();
			GameObject GenkiGauge_Obj = m_IdolItem[i].m_ItemObj.gameObject.FindDeep("Genki_Gauge");
			UIProgressBar GenkiGauge_Gauge = GenkiGauge_Obj.GetComponent<UIProgressBar>();
			int now_genki = CMonoSingleton<CGenkiCount>.Instance.GetNowStamina(m_IdolItem[i].IdolParam.mst_character_id);
			int max_genki = CMonoSingleton<CGenkiCount>.Instance.GetMaxStamina(m_IdolItem[i].IdolParam.mst_character_id);
		    GenkiNum_Number.text = now_genki.ToString() + "/" + max_genki.ToString();
			GenkiGauge_Gauge.value = (float)(now_genki)/max_genki;
		}
		
	    // シーンチェックで来るかもしれないので
		if (m_iSceneID != -1)
		{
			m_iMainProg = (int)ePROG_UPDATE.ePROG_SCENE_ANIM_OUT;
		}
	}
	
	// -----------------------------------------------------------------------------
	public void SortButtonClick()
	{
		m_PopupSort.In(false);
	}

	public void DecisionButtonClick()
	{
	    string name = CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetIdolName(m_sSelectIdolID, true);
	
		// The class prefix is indexed by the 0-based slot chosen in SelectIdol.
		m_sDecisionText = "<" + name + "><" + CDefine.IdolClassPrefix[m_iSelectIdolClass] + ">\n";
		m_sDecisionText += "でよろしいですか？";
		CMonoSingleton<CControlMask>.Instance.SetActive(true);
		m_iMainProg = (int)ePROG_UPDATE.ePROG_DECISON;
	}
	// -----------------------------------------------------------------------------

	public void CallPopupSortDone()
	{
		ItemSort();
	}

	/// <summary>
	/// SetSortText must run first because it updates m_iSelectSortIndex, which the comparator reads
	/// during SortProc.
	/// </summary>
	void ItemSort()
	{
		SetSortText();
		SortProc();
		AttachToRoot();
	} 

	/// <summary>
	/// Detaches every item, then re-adds each one in the current m_IdolItem order with a reset
	/// local transform, and finally repositions the grid.
	/// </summary>
	void AttachToRoot()
	{
		for (int i = 0; i < m_iIdolMax;i++)
		{
			m_IdolItem[i].m_ItemObj.transform.parent = null;
		}
		
		for (int i = 0; i < m_iIdolMax;i++)
		{
			m_ScrollGrid.AddChild(m_IdolItem[i].m_ItemObj.transform);
			m_IdolItem[i].m_ItemObj.transform.localPosition = Vector3.zero;
			m_IdolItem[i].m_ItemObj.transform.localRotation = Quaternion.identity;
			m_IdolItem[i].m_ItemObj.transform.localScale = Vector3.one;
		}

	    m_ScrollGrid.Reposition();
	}

	void SetSortText()
	{
	    // A value of -1 from the popup leaves the previously stored index in place.
	    int type   = m_PopupSort.GetPopupSortListIndex((int)eSORT_CAT.eTYPE);
		int updown = m_PopupSort.GetPopupSortListIndex((int)eSORT_CAT.eUPDOWN);

		if (type != -1)
		{
			m_iSelectSortIndex[(int)eSORT_CAT.eTYPE] = type;
		}
		if (updown != -1)
		{
			m_iSelectSortIndex[(int)eSORT_CAT.eUPDOWN] = updown;
		}

		m_SortNameUpDown.text = m_sSortUpDown[m_iSelectSortIndex[(int)eSORT_CAT.eUPDOWN]];
		m_SortNameType.text   = m_sConditions[m_iSelectSortIndex[(int)eSORT_CAT.eTYPE]];
	}
	
	// -----------------------------------------------------------------------------

	// このスクリプトをUnityに直接アタッチしているのでパブリックでないと教えてもらえない
	public void SelectIdol(GameObject a_Parent,GameObject a_Item)
	{
	    // The parent's name is the idol's CParamManager index set at creation, and the item's name
	    // is the class slot, from "0" to "2".
	    int parent = int.Parse(a_Parent.name);
		int item   = int.Parse(a_Item.name);

		// プレイヤーパラからアイドルクラス情報を取得
		CAsGetMyCharacter character_param = CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetIdolParam(parent);
		
		// このアイドルクラスが解放されてないなら実行しない
		if (item > (character_param.open_mst_class_id - 1))
		{
			return;
		}
		
		// リングの位置設定
		m_SelectRing.transform.parent = a_Item.transform;
		Vector3 localpos = m_SelectRing.transform.localPosition;
		localpos.x = -1.26f;
		localpos.y = 2.19f;
		m_SelectRing.transform.localPosition = localpos;
		// リングの位置設定だけにしたいがめんどいのでとりあえずパラメータだけネットワーク送信へ渡す
		m_sSelectIdolID = character_param.usr_character_id;
		m_iSelectIdolClass = item;
	}


    /// <summary>
    /// Sorts ascending with the comparator, then reverses the list when the order index is
    /// eSORT_UPDOWN_UP (0), so index 0 lists the highest values first; levels 5, 3, 8 become 8, 5,
    /// 3. The order is read straight from the popup, so a -1 there leaves the ascending result.
    /// </summary>
    void SortProc()
	{
	    // 仮でこいつ使わせてもらうわ
		int updown = m_PopupSort.GetPopupSortListIndex((int)eSORT_CAT.eUPDOWN);
		m_IdolItem.Sort(ItemSort);
		// チェック逆なのであえてこの順序
		if (updown == (int)eSORT_UPDOWN.eSORT_UPDOWN_UP)
		{
			m_IdolItem.Reverse();
		}
	}
	
    /// <summary>
    /// Comparison for List.Sort that orders ascending by level or by stamina, depending on the
    /// stored status index. mst_character_id breaks ties, so idols with equal values keep a fixed
    /// order.
    /// </summary>
    int ItemSort(CIdolItem a_a,CIdolItem a_b)
	{
	    int ret = 0;
		switch(m_iSelectSortIndex[(int)eSORT_CAT.eTYPE])
		{
		case (int)eSORT_STATUS.eSORT_LEVEL:// Lv順
		    ret = a_a.IdolParam.level - a_b.IdolParam.level;
			break;
			
		case (int)eSORT_STATUS.eSORT_GENKI:
		    ret = a_a.IdolParam.stamina - a_b.IdolParam.stamina;
			break;
		}
		
		// 条件が同じなら昇順
		if (ret == 0)
		{
		    ret = a_a.IdolParam.mst_character_id - a_b.IdolParam.mst_character_id;
		}
		
		return ret;
	}
	// シーン制御---------------------------------------------------
	void PlaySceneAnim(bool a_bIn)
	{
	    // The shared menu, Genki and status panels are animated only on the way in, while the back
	    // button and m_Window animate in both directions.
	    if (a_bIn == true)
		{
			CMonoSingleton<CCommonMenu>.Instance.PlayAnimation(a_bIn);
			CMonoSingleton<CGenki>.Instance.PlayAnimation(a_bIn);			// ゲンキ
			CMonoSingleton<CIdoleStatus>.Instance.PlayAnimation(a_bIn);		// こっちの方がアイドル大きいからアイドルステは先に動かす
			CMonoSingleton<CPlayerStatus>.Instance.PlayAnimation(a_bIn);	// プレイヤーステ
		}
		CMonoSingleton<CBackButtonView>.Instance.PlayViewAnimation(a_bIn);	// 戻るボタン
		m_Window.PlayAnimation(a_bIn);
	}

	/// <summary>
	/// Returns true once all six animated parts report IsEndAnimation, and false while any of them
	/// is still running.
	/// </summary>
	bool IsPlaySceneAnim()
	{
		if (CMonoSingleton<CCommonMenu>.Instance.IsEndAnimation() == false)					// 下メニュー
		{
			return false;
		}

		if (CMonoSingleton<CGenki>.Instance.IsEndAnimation() == false)						// ゲンキ
		{
			return false;
		}
		if (CMonoSingleton<CIdoleStatus>.Instance.IsEndAnimation() == false)				// こっちの方がアイドル大きいからアイドルステは先に動かす
		{
			return false;
		}
		if (CMonoSingleton<CPlayerStatus>.Instance.IsEndAnimation() == false)				// プレイヤーステ
		{
			return false;
		}
		if (CMonoSingleton<CBackButtonView>.Instance.IsEndAnimation() == false)				// 戻るボタン
		{
			return false;
		}

		if (m_Window.IsEndAnimation() == false)
		{
			return false;
		}

		return true;													//終了
	}

	/// <summary>
	/// Starts back navigation. m_bBackFlag makes ePROG_SCENE_ANIM_OUT play the outgoing animation
	/// and makes ePROG_CHANGE_SCENE take m_bInFade into account.
	/// </summary>
	public void TouchBackButton(CBackButtonView a_Back)
	{
		CMonoSingleton<CControlMask>.Instance.SetActive(true);
		m_bBackFlag = true;
		m_iSceneID = ((CIdolSelect.CIdolSelectCreateParam)m_CreateParam).m_iBackSceneID;
	}

	/// <summary>
	/// A menu scene ID of -1 is ignored, and any other value starts the exit through MainProc.
	/// </summary>
	public void ChangeScene(CCommonMenu a_menu)
	{
		Debug.Log("Change Scene:" + a_menu.m_SceneID);
		if (a_menu.m_SceneID != -1)
		{
			CMonoSingleton<CControlMask>.Instance.SetActive(true);
			m_iSceneID = a_menu.m_SceneID;
		}
	}
	
	public void ChangeProfileScene(CPlayerStatus a_status)
	{
		CMonoSingleton<CControlMask>.Instance.SetActive(true);
		m_iSceneID = (int)CSceneList.eSCENE.ePROFILE;
		Debug.Log ("Change ProfileScene");
	}

	/// <summary>
	/// Only logs; it starts no transition.
	/// </summary>
	public void ChangeIdolSelectScene(CIdoleStatus a_status)
	{
		Debug.Log ("Change IdolSelectScene");
	}


    /// <summary>
    /// Writes the popup's current index for each category into user data and saves it, so Start
    /// restores them as defaults next time. It is called from ePROG_CHANGE_SCENE just before the
    /// scene change.
    /// </summary>
    public void Exit()
    {
		CUserParameter user_param = CMonoSingleton<CSaveDataManager>.Instance.GetData<CUserParameter>(CSaveDataManager.eDATA_TYPE.eUSER_DATA);
		for(int i = 0; i < user_param.idolSelectSort.Length; i++)
		{
			user_param.idolSelectSort[i] = m_PopupSort.GetPopupSortListIndex(i);
		}
		CMonoSingleton<CSaveDataManager>.Instance.Save(CSaveDataManager.eDATA_TYPE.eUSER_DATA);
	}
}
