/*
 * Runs the present-box screen: it fetches the player's presents, loads the thumbnail atlases they
 * reference and builds one scroll-list row per present. The player can then claim all presents,
 * costumes and accessories, everything else, or hand-picked ones. Update drives a stage machine
 * from the network fetch through thumbnail loading, the in-animation and the main loop to the
 * out-animation and a scene change, and the input mask stays on except while the player may
 * interact. The Touch and Change methods are called from the UI and only set state. A claim stores
 * present ids in CPresentNetwork and sets m_PushButtonType, which PopupWindowUpdate waits on to
 * rebuild the list and show a result popup. A scene choice sets m_iSceneID for Update to act on.
 */
using UnityEngine;
using System.Collections.Generic;

public class CPresent : CSceneBase
{
	public CPopup m_PopupWindow;
	public CWindowBase m_Window;

	public GameObject m_OriginalItem;
	public UILabel m_PresentNumLavel;
	public UIGrid m_ScrollGrid;
	public UIScrollView m_ScrollView;
	public GameObject m_NoList;

	/// <summary>
	/// Stages run in order, and Update advances at most one stage per frame; ePROG_MAX has no case,
	/// so Update does nothing once the scene change has been issued.
	/// </summary>
	private enum ePROG_UPDATE
	{
		ePROG_NET_START,
		ePROG_START,
		ePROG_SCENE_ANIM_IN,
		ePROG_SCENE_ANIM_IN_WAIT,
		ePROG_MAIN,
		ePROG_SCENE_ANIM_OUT,
		ePROG_CHANGE_SCENE,
		ePROG_MAX
	}

	/// <summary>
	/// Stages used by LoadThumnail; eLOAD_SET and eLOAD alternate once for each distinct atlas
	/// before eSETTING is reached.
	/// </summary>
	private enum ePROG_LOAD
	{
		eSTART,
		eLOAD_SET,
		eLOAD,
		eSETTING,
		eMAX,
	}

	private enum ePUSH_BUTTON_TYPE
	{
		ePUSH_BUTTON_NONE,
		ePUSH_BUTTON_ALL,
		ePUSH_BUTTON_COSTUME,
		ePUSH_BUTTON_OTHER_COS,
		ePUSH_BUTTON_SELECT,
	}

	private enum eGET_PRESENT_TEXT
	{
		eGET_PRESENT_ONE,
		eGET_PRESENT_ALL,
		eGET_PRESENT_COS,
		eGET_PRESENT_OTH_COS,
		eGET_PRESENT_SELECT,
		eGET_PRESENT_NOT,
		eGET_PRESENT_MAX,
	}

	/// <summary>
	/// Popup messages indexed by eGET_PRESENT_TEXT; PopupWindowUpdate shows the entry at
	/// m_iPopupTextNum, so the array needs eGET_PRESENT_MAX entries.
	/// </summary>
	[MultilineAttribute]
	public string[] m_GetPresentText = new string[(int)eGET_PRESENT_TEXT.eGET_PRESENT_MAX];
	private int m_iMainProg;
	private int m_iWindowProg;
	private int m_iLoadProg;
	private int m_iSubProgress;
	/// <summary>
	/// -1 means stay on this screen; any other value is the scene that Update moves to after the
	/// out-animation.
	/// </summary>
	private int m_iSceneID;
	private List<int> m_iThumLoadID = new List<int>();
	private List<UIAtlas> m_ThumAtlas = new List<UIAtlas>();
	/// <summary>
	/// Distinct thumbnail resource ids; entry j lines up with m_ThumAtlas[j] and m_iThumLoadID[j]
	/// because all three lists are filled in the same order.
	/// </summary>
	private List<int> m_ThumAtlasNum = new List<int>();
	private List<GameObject> m_ItemObj = new List<GameObject>();
	/// <summary>
	/// One flag per present row, indexed by the row's position, which is also the row object's
	/// name.
	/// </summary>
	private bool[] m_bSelectItemFlag;
	private ePUSH_BUTTON_TYPE m_PushButtonType;
	private int m_iPopupTextNum;
	/// <summary>
	/// Index of the atlas currently being loaded, into m_ThumAtlasNum and m_iThumLoadID.
	/// </summary>
	private int m_iThumLoadOffset;

	private void Awake()
	{

	}

	// Use this for initialization
	private void Start()
	{
		m_iMainProg = (int)ePROG_UPDATE.ePROG_NET_START;
		m_iSceneID = -1;
		m_iWindowProg = 0;
		m_iLoadProg = 0;
		m_PushButtonType = ePUSH_BUTTON_TYPE.ePUSH_BUTTON_NONE;		//OKボタンが押された時に何のボタンが押されたか特定するため
		// Input stays masked until the in-animation finishes in ePROG_SCENE_ANIM_IN_WAIT.
		CMonoSingleton<CControlMask>.Instance.SetActive(true);
	}

	//プレゼントデータ生成
	private void PresentDataCreate()
	{
		//印刷していたオブジェクトがあれば削除する。
		if (m_ItemObj.Count > 0)
		{
			// Old rows are detached and destroyed immediately rather than at frame end, so the
			// grid's Reposition below sees only the new rows.
			for (int i = 0; i < m_ItemObj.Count; ++i)
			{
				m_ItemObj[i].transform.parent = null;
				m_ItemObj[i].SetActive(false);
				GameObject.DestroyImmediate(m_ItemObj[i]);
			}
			m_ItemObj.Clear();
		}

		//プレゼントの数取得
		int iPresentMax = CMonoSingleton<CParamManager>.Instance.m_PresentParam.GetPresentMax();
		int iMax = CMonoSingleton<CParamManager>.Instance.m_PlayerParam.MaxPresent;
		//プレゼント数表記
		m_PresentNumLavel.text = iPresentMax.ToString() + " / " + iMax.ToString();

		//プレゼントがつめられたかどうか
		if (iPresentMax > 0)
		{
			m_NoList.SetActive(false);

			//選択フラグのインスタンス化
			m_bSelectItemFlag = null;
			// A fresh array is made only when there are presents; with none, the old array stays
			// but no row exists to select.
			m_bSelectItemFlag = new bool[iPresentMax];

			//bool値初期化
			for (int i = 0; i < iPresentMax; ++i)
			{
				m_bSelectItemFlag[i] = false;
			}
		}
		else
		{
			m_NoList.SetActive(true);
		}

		GameObject ItemObj;
		CAsGetPresentBox PresentData;
		UILabel ItemValue;
		//プレゼント生成
		for (int iCnt = 0; iCnt < iPresentMax; ++iCnt)
		{
			PresentData = CMonoSingleton<CParamManager>.Instance.m_PresentParam.GetPresentData(iCnt);
			ItemObj = GameObject.Instantiate(m_OriginalItem) as GameObject;
			ItemObj.transform.parent = m_ScrollGrid.gameObject.transform;
			ItemObj.transform.localScale = new Vector3(1, 1, 1);
			// The row is named by its index so that SelectItem can parse the name back into a flag
			// index.
			ItemObj.name = iCnt.ToString();

			//アイテム名
			ItemValue = ItemObj.FindDeep("ItemName").GetComponent<UILabel>();
			// A present named Tiara with num 2 reads "Tiara × 2".
			ItemValue.text = PresentData.name + " × " + PresentData.num;

			//本文
			ItemValue = ItemObj.FindDeep("ItemExp").GetComponent<UILabel>();
			ItemValue.text = PresentData.message;
			m_ItemObj.Add(ItemObj);

			// A nonzero colour id marks a costume present. Only then are the rarity, colour and
			// genre sprites shown, with rarity and genre read from the wear master entry for
			// obj_id.
			if (PresentData.mst_wear_color_id != 0)
			{
				CMstWear.CMstWearData pData = CMonoSingleton<CTableManager>.Instance.m_MstWear.GetMstWearData(PresentData.obj_id);

				UISprite ItemSprite;

				ItemSprite = ItemObj.FindDeep("ItemCosRarity").GetComponent<UISprite>();
				ItemSprite.gameObject.SetActive(true);
				ItemSprite.spriteName = "tex_03mana_01cosbtnrare_0" + pData.mst_wear_rarity_id;

				ItemSprite = ItemObj.FindDeep("ItemCosColor").GetComponent<UISprite>();
				ItemSprite.gameObject.SetActive(true);
				ItemSprite.color = CMonoSingleton<CTableManager>.Instance.m_MstColor.GetColor(PresentData.mst_wear_color_id);

				ItemSprite = ItemObj.FindDeep("ItemCosGenre").GetComponent<UISprite>();
				ItemSprite.gameObject.SetActive(true);
				ItemSprite.spriteName = "tex_03mana_attS0" + pData.mst_genre_id;
			}
		}

		//整列
		m_ScrollGrid.Reposition();
		// Scrolls back to the start after the rebuild, so the view is not left past the end of a
		// shorter list.
		m_ScrollView.SetDragAmount(0.0f, 0.0f, false);
		m_ScrollView.ResetPosition();
		//表示設定
		SetThumbnail();
	}

	private void Update()
	{
		switch (m_iMainProg)
		{
			case (int)ePROG_UPDATE.ePROG_NET_START:
				NetworkSceneStart();
			break;

			case (int)ePROG_UPDATE.ePROG_START:		//最初のｱﾆﾒｰｼｮﾝ待ち(サムネイルのロード後スタート)
				//サムネイルのロード
				if (LoadThumnail())
				{
					// LoadThumnail builds the rows on the call that returns true, so the
					// in-animation starts with the list already filled.
					m_iMainProg = (int)ePROG_UPDATE.ePROG_SCENE_ANIM_IN;
				}
			break;

			case (int)ePROG_UPDATE.ePROG_SCENE_ANIM_IN:		//全てスタート
				PlaySceneAnim(true);
				m_iMainProg = (int)ePROG_UPDATE.ePROG_SCENE_ANIM_IN_WAIT;
			break;

			case (int)ePROG_UPDATE.ePROG_SCENE_ANIM_IN_WAIT:
				if (IsPlaySceneAnim())
				{
					CMonoSingleton<CControlMask>.Instance.SetActive(false);
					m_iMainProg = (int)ePROG_UPDATE.ePROG_MAIN;
				}
				break;

			case (int)ePROG_UPDATE.ePROG_MAIN:
				//ポップアップウィンドウ表示更新
				PopupWindowUpdate();
				//シーン変更確認
				if (m_iSceneID != -1)
				{
					m_iMainProg = (int)ePROG_UPDATE.ePROG_SCENE_ANIM_OUT;
				}
			break;

			case (int)ePROG_UPDATE.ePROG_SCENE_ANIM_OUT:		// 全てｽﾄｯﾌﾟ
				PlaySceneAnim(false);
				m_iMainProg = (int)ePROG_UPDATE.ePROG_CHANGE_SCENE;
			break;

			case (int)ePROG_UPDATE.ePROG_CHANGE_SCENE:
				if (IsPlaySceneAnim())
				{
					// Only targets 15 and 8, which ChangeProfileScene and ChangeIdolSelectScene
					// set, get a create parameter, both with back scene 5; every other target
					// passes null.
					CSceneBase.CCreateSceneParameter param = null;

					switch (m_iSceneID)
					{
						case 15:
							param = new CProfile.CProfileCreateParam();
							((CProfile.CProfileCreateParam)param).m_iBackSceneID = 5;
							break;
						case 8:
							param = new CIdolSelect.CIdolSelectCreateParam();
							((CIdolSelect.CIdolSelectCreateParam)param).m_iBackSceneID = 5;

							break;
						default:
							break;
					}

					// Every atlas handle loaded for this screen is unloaded before the scene
					// changes.
					ReleaseThumnail();
					CMonoSingleton<CSceneManager>.Instance.ChangeScene(m_iSceneID, param, false, 0.2f, 0, null);
					m_iMainProg = (int)ePROG_UPDATE.ePROG_MAX;
				}
			break;

			default:
				break;
		}
	}

	/**
	 *  ネットワークリクエスト
	 */
	private void NetworkSceneStart()
	{
		// m_iSubProgress starts at 0 and is never reset, so the fetch runs once per component;
		// after stage 1 it stays at 2 and matches no case.
		switch (m_iSubProgress)
		{
			case 0:
				CPresentNetwork pNet = GetComponent<CPresentNetwork>();
				// Waits while another request is in flight, because Request ignores calls until
				// that one ends.
				if (pNet.isRequest()) break;
				pNet.Request((int)CPresentNetwork.eREQUEST_TYPE.eREQUEST_GET_DATA);
				++m_iSubProgress;
				break;

			case 1:
				// The stage moves on as soon as the request ends; no status code is checked here.
				if (!GetComponent<CPresentNetwork>().isRequest())
				{
					//通信が終わったらデータがあることにする
					++m_iSubProgress;
					m_iMainProg = (int)ePROG_UPDATE.ePROG_START;
				}
				break;

		}
	}

	//サムネイルのロード
	private bool LoadThumnail()
	{
		int iPresentMax = CMonoSingleton<CParamManager>.Instance.m_PresentParam.GetPresentMax();
		// With no presents the load stages are skipped, and eSETTING builds the empty list at
		// once.
		if (iPresentMax <= 0)
		{
			m_iLoadProg = (int)ePROG_LOAD.eSETTING;
		}
		CResourceManager pRes = CMonoSingleton<CResourceManager>.Instance;
		bool bFlag = true;
		int iResID = 0;

		switch (m_iLoadProg)
		{
			//準備
			case (int)ePROG_LOAD.eSTART:
				m_iThumLoadOffset = 0;
				m_ThumAtlas.Clear();
				m_ThumAtlasNum.Clear();
				m_iThumLoadID.Clear();
				//プレゼントからﾛｰﾄﾞするATLASをまとめる。
				for (int i = 0; i < iPresentMax; ++i)
				{
					CAsGetPresentBox PresentData = CMonoSingleton<CParamManager>.Instance.m_PresentParam.GetPresentData(i);
					bFlag = true;

					// Ids of zero or less are logged and skipped, and duplicates are dropped, so
					// ids 3, 7, 3 give [3, 7] and two loads.
					if (PresentData.resource_id > 0)
					{
						//被りがないか確認する
						for (int j = 0; j < m_ThumAtlasNum.Count; ++j)
						{
							if (PresentData.resource_id == m_ThumAtlasNum[j])
							{
								bFlag = false;
								break;
							}
						}

						//被っていなかったら、登録する。
						if (bFlag)
						{
							m_ThumAtlasNum.Add((int)PresentData.resource_id);
						}
					}
					else
					{
						Debug.LogError("[LoadThumnail] PresentData ResourceID Error:" + PresentData.resource_id);
					}
				}
				// If no valid id remains, the rows are built without loading any atlas.
				if (m_ThumAtlasNum.Count > 0)
				{
					m_iLoadProg = (int)ePROG_LOAD.eLOAD_SET;
				}
				else
				{
					m_iLoadProg = (int)ePROG_LOAD.eSETTING;
					Debug.LogError("[LoadThumnail]  Thumnail Zero Error");
				}

				break;
			case (int)ePROG_LOAD.eLOAD_SET:
				// Requests one atlas per pass and stores its handle at the same index as its
				// resource id.
				iResID = pRes.Load((int)CDefine.FILE_CATEGORY.k2D, m_ThumAtlasNum[m_iThumLoadOffset]);
				m_iThumLoadID.Add(iResID);
				m_iLoadProg = (int)ePROG_LOAD.eLOAD;
				break;
			case (int)ePROG_LOAD.eLOAD:
				// Polled every frame until this handle reports loaded; the loaded GameObject must
				// carry a UIAtlas.
				if (pRes.IsLoadEnd(m_iThumLoadID[m_iThumLoadOffset]))
				{
					GameObject obj = pRes.GetData(m_iThumLoadID[m_iThumLoadOffset]) as GameObject;

					m_ThumAtlas.Add(obj.GetComponent<UIAtlas>());

					++m_iThumLoadOffset;
					// With two ids the offset goes 0, 1, 2, and the load ends at 2.
					if (m_iThumLoadOffset < m_ThumAtlasNum.Count)
					{
						m_iLoadProg = (int)ePROG_LOAD.eLOAD_SET;
					}
					else
					{
						m_iLoadProg = (int)ePROG_LOAD.eSETTING;
					}
				}

				break;

			case (int)ePROG_LOAD.eSETTING:
				// This is the only stage that returns true; m_iLoadProg stays at eSETTING
				// afterwards.
				PresentDataCreate();
				return true;
		}
		return false;
	}

	//サムネイルの開放
	private void ReleaseThumnail()
	{
		CResourceManager pRes = CMonoSingleton<CResourceManager>.Instance;
		for (int i = 0; i < m_iThumLoadID.Count; ++i)
		{
			pRes.Unload(m_iThumLoadID[i]);
		}
	}

	//サムネイルの登録
	private void SetThumbnail()
	{
		int iPresentMax = CMonoSingleton<CParamManager>.Instance.m_PresentParam.GetPresentMax();

		UISprite ThumSprite;
		for (int i = 0; i < iPresentMax; ++i)
		{
			// Row i must already exist, so this runs right after the rows are built from the same
			// present count.
			ThumSprite = m_ItemObj[i].FindDeep("ItemThumbnail").GetComponent<UISprite>();

			//ロードしてあるthumnailリストから比較
			for (int j = 0; j < m_ThumAtlasNum.Count; ++j)
			{
				//同じだったらアトラス設定
				if (m_ThumAtlasNum[j] == CMonoSingleton<CParamManager>.Instance.m_PresentParam.GetPresentData(i).resource_id)
				{
					// A present whose id matches no loaded atlas keeps the template row's sprite.
					ThumSprite.atlas = m_ThumAtlas[j];
					ThumSprite.spriteName = CMonoSingleton<CParamManager>.Instance.m_PresentParam.GetPresentData(i).sprite_name;
				}
			}
		}
	}

	//イン・アウトアニメーション再生
	private void PlaySceneAnim(bool a_bIn)
	{
		// The shared menu and status panels play only their in-animation here, yet IsPlaySceneAnim
		// checks all of them on the way out too.
		if (a_bIn)
		{
			CMonoSingleton<CCommonMenu>.Instance.PlayAnimation(a_bIn);
			CMonoSingleton<CGenki>.Instance.PlayAnimation(a_bIn);
			CMonoSingleton<CIdoleStatus>.Instance.PlayAnimation(a_bIn);
			CMonoSingleton<CPlayerStatus>.Instance.PlayAnimation(a_bIn);
		}
		m_Window.PlayAnimation(a_bIn);
		CMonoSingleton<CBackButtonView>.Instance.PlayViewAnimation(a_bIn);
	}

	//イン・アウトアニメーション終了？
	private bool IsPlaySceneAnim()
	{
		// Returns false at the first unfinished animation, so both scene transitions wait for the
		// slowest panel.
		if (!CMonoSingleton<CCommonMenu>.Instance.IsEndAnimation()) return false;
		if (!CMonoSingleton<CGenki>.Instance.IsEndAnimation()) return false;
		if (!CMonoSingleton<CIdoleStatus>.Instance.IsEndAnimation()) return false;
		if (!CMonoSingleton<CPlayerStatus>.Instance.IsEndAnimation()) return false;
		if (!CMonoSingleton<CBackButtonView>.Instance.IsEndAnimation()) return false;
		if (!m_Window.IsEndAnimation()) return false;

		return true;
	}

	//ポップアップウィンドウが出た時の処理
	private void PopupWindowUpdate()
	{
		// Case 0 waits for a claim, 1 for the popup to open, 2 for a button press and 3 for the
		// popup to close.
		switch (m_iWindowProg)
		{
			// Nothing happens until a Touch method sets m_PushButtonType and the claim request has
			// ended.
			case 0:
				//ポップアップウィンドウが押された？
				if (m_PushButtonType == ePUSH_BUTTON_TYPE.ePUSH_BUTTON_NONE) break;

				//ネットワークリクエスト受け取ってます
				if (GetComponent<CPresentNetwork>().isRequest()) break;

				//リストを作り直す
				PresentDataCreate();

				//ステータスコードが０より大きかったらエラーででるようにしています
				if (GetComponent<CPresentNetwork>().GetStatusCodes().Count > 0)
				{
					// When a status code comes back, the list is rebuilt but no popup opens; input
					// is unmasked and the claim state is cleared.
					CMonoSingleton<CControlMask>.Instance.SetActive(false);
					m_PushButtonType = ePUSH_BUTTON_TYPE.ePUSH_BUTTON_NONE;
					break;
				}
				
				CMonoSingleton<CPlayerStatus>.Instance.SetNow();
				CMonoSingleton<CIdoleStatus>.Instance.SetNow();

				CMonoSingleton<CControlMask>.Instance.SetActive(false);
				// Menu clicks stay off while the popup is open and are turned back on in case 3.
				CMonoSingleton<CCommonMenu>.Instance.SetClickActive(false);

				m_PopupWindow.PlayViewAnimation(true);
				m_PopupWindow.Create(m_GetPresentText[m_iPopupTextNum], CPopup.ePOPUP_TYPE.ePOPUP_TYPE_OK);
				m_iWindowProg ++;
			break;

			case 1:
				if (m_PopupWindow.IsEndAnimation())
				{
					++m_iWindowProg;
				}
			break;

			case 2:
				if (m_PopupWindow.GetPushButton() != CPopup.ePUSH_BUTTON.eNone)
				{
					// Input is masked while the popup closes.
					CMonoSingleton<CControlMask>.Instance.SetActive(true);
					m_PopupWindow.PlayViewAnimation(false);
					++m_iWindowProg;
				}
			break;

			case 3:
				if (m_PopupWindow.IsEndAnimation())
				{
					m_PushButtonType = ePUSH_BUTTON_TYPE.ePUSH_BUTTON_NONE; //リセットして戻してあげてください
					m_iWindowProg = 0;
					CMonoSingleton<CControlMask>.Instance.SetActive(false);
					CMonoSingleton<CCommonMenu>.Instance.SetClickActive(true);
				}
			break;
		}
	}

	//public--------------------------------------------------------------------

	//アイテムの選択
	public void SelectItem(GameObject a_ItemObj, GameObject a_SelectCursor)
	{
		int index = int.Parse(a_ItemObj.name);

		m_bSelectItemFlag[index] = !m_bSelectItemFlag[index];
		if (m_bSelectItemFlag[index])
		{
			a_SelectCursor.SetActive(true);
		}
		else
		{
			a_SelectCursor.SetActive(false);
		}
		Debug.Log(a_ItemObj.name);
	}

	public void TouchAllPresnet()
	{
		int iPresentMax = CMonoSingleton<CParamManager>.Instance.m_PresentParam.GetPresentMax();
		if (iPresentMax <= 0)
			return;

		//プレゼントボックスID取得
		string[] sArg = new string[iPresentMax];
		for (int i = 0; i < iPresentMax; ++i)
		{
			sArg[i] = CMonoSingleton<CParamManager>.Instance.m_PresentParam.GetPresentData(i).usr_present_id;
		}
		//ネットワークリクエスト
		CMonoSingleton<CControlMask>.Instance.SetActive(true);
		// The ids must be set before Request, which sends the stored argument.
		GetComponent<CPresentNetwork>().SetCheckPresentBoxArg(sArg);
		GetComponent<CPresentNetwork>().Request((int)CPresentNetwork.eREQUEST_TYPE.eREQUEST_RECEIVE);
		// Setting m_PushButtonType is what lets PopupWindowUpdate act once the request ends.
		m_iPopupTextNum = (int)eGET_PRESENT_TEXT.eGET_PRESENT_ALL;
		m_PushButtonType = ePUSH_BUTTON_TYPE.ePUSH_BUTTON_ALL;
	}

	public void TouchCostume()
	{
		int iPresentMax = CMonoSingleton<CParamManager>.Instance.m_PresentParam.GetPresentMax();
		if (iPresentMax <= 0)
			return;

		List<string> sArglist = new List<string>();
		for (int i = 0; i < iPresentMax; ++i)
		{
			CAsGetPresentBox temp;
			temp = CMonoSingleton<CParamManager>.Instance.m_PresentParam.GetPresentData(i);
			// Only costume and accessory rewards are collected; TouchOtherCostume takes the exact
			// complement, so each present falls in exactly one of the two.
			if(temp.mst_reward_type_id == (int)CDefine.eITEM_TYPE.eCOSTUME ||
				temp.mst_reward_type_id == (int)CDefine.eITEM_TYPE.eACCESSORY)
			{
				//プレゼントボックスID取得

				sArglist.Add(temp.usr_present_id);
			}
		}
		// If no present matches, no request is sent and no state changes, so no popup appears.
		if(sArglist.Count > 0)
		{
			//ネットワークリクエスト
			CMonoSingleton<CControlMask>.Instance.SetActive(true);
			GetComponent<CPresentNetwork>().SetCheckPresentBoxArg(sArglist.ToArray());
			GetComponent<CPresentNetwork>().Request((int)CPresentNetwork.eREQUEST_TYPE.eREQUEST_RECEIVE);
			m_iPopupTextNum = (int)eGET_PRESENT_TEXT.eGET_PRESENT_COS;
			m_PushButtonType = ePUSH_BUTTON_TYPE.ePUSH_BUTTON_COSTUME;
		}
	}

	public void TouchOtherCostume()
	{
		int iPresentMax = CMonoSingleton<CParamManager>.Instance.m_PresentParam.GetPresentMax();
		if (iPresentMax <= 0)
			return;

		List<string> sArglist = new List<string>();
		for (int i = 0; i < iPresentMax; ++i)
		{
			//プレゼントボックスID取得
			CAsGetPresentBox temp;
			temp = CMonoSingleton<CParamManager>.Instance.m_PresentParam.GetPresentData(i);
			if(temp.mst_reward_type_id != (int)CDefine.eITEM_TYPE.eCOSTUME &&
				temp.mst_reward_type_id != (int)CDefine.eITEM_TYPE.eACCESSORY)
			{
				sArglist.Add(temp.usr_present_id);
			}
		}

		if(sArglist.Count > 0)
		{
			//ネットワークリクエスト
			CMonoSingleton<CControlMask>.Instance.SetActive(true);
			GetComponent<CPresentNetwork>().SetCheckPresentBoxArg(sArglist.ToArray());
			GetComponent<CPresentNetwork>().Request((int)CPresentNetwork.eREQUEST_TYPE.eREQUEST_RECEIVE);
			m_iPopupTextNum = (int)eGET_PRESENT_TEXT.eGET_PRESENT_OTH_COS;
			m_PushButtonType = ePUSH_BUTTON_TYPE.ePUSH_BUTTON_OTHER_COS;
		}
	}

	public void TouchSelected()
	{
		//プレゼントの数取得
		int iPresentMax = CMonoSingleton<CParamManager>.Instance.m_PresentParam.GetPresentMax();
		if (iPresentMax <= 0)
			return;

		List<string> sArglist = new List<string>();
		for (int i = 0; i < iPresentMax; ++i)
		{
			// The flags come from SelectItem; with 3 of 5 selected the popup uses
			// eGET_PRESENT_ONE, and with 5 of 5 it uses eGET_PRESENT_SELECT.
			if (m_bSelectItemFlag[i])
			{
				//プレゼントボックスID取得
				sArglist.Add(CMonoSingleton<CParamManager>.Instance.m_PresentParam.GetPresentData(i).usr_present_id);
			}
		}

		//リストにオブジェクトがあれば通る
		if (sArglist.Count > 0)
		{
			//ネットワークリクエスト
			CMonoSingleton<CControlMask>.Instance.SetActive(true);
			GetComponent<CPresentNetwork>().SetCheckPresentBoxArg(sArglist.ToArray());
			GetComponent<CPresentNetwork>().Request((int)CPresentNetwork.eREQUEST_TYPE.eREQUEST_RECEIVE);
			//全て選択されていたら
			if (sArglist.Count == iPresentMax)
			{
				m_iPopupTextNum = (int)eGET_PRESENT_TEXT.eGET_PRESENT_SELECT;
			}
			else
			{
				m_iPopupTextNum = (int)eGET_PRESENT_TEXT.eGET_PRESENT_ONE;
			}
			m_PushButtonType = ePUSH_BUTTON_TYPE.ePUSH_BUTTON_SELECT;
		}
	}

	//戻るボタンが押された
	public void TouchBackButton(CBackButtonView a_Back)
	{
		CMonoSingleton<CControlMask>.Instance.SetActive(true);
		// Back always targets scene 1, which Update changes to with a null create parameter.
		m_iSceneID = 1;
	}

	//シーン変更
	public void ChangeScene(CCommonMenu a_menu)
	{
		CMonoSingleton<CControlMask>.Instance.SetActive(true);
		// Any menu scene id other than 15 or 8 changes scene with a null parameter.
		m_iSceneID = a_menu.m_SceneID;
		Debug.Log("Change Scene:" + a_menu.m_SceneID);
	}

	public void ChangeProfileScene(CPlayerStatus a_status)
	{
		CMonoSingleton<CControlMask>.Instance.SetActive(true);
		m_iSceneID = 15;
		Debug.Log("Change ProfileScene");
	}

	public void ChangeIdolSelectScene(CIdoleStatus a_status)
	{
		CMonoSingleton<CControlMask>.Instance.SetActive(true);
		m_iSceneID = 8;
		Debug.Log("Change IdolSelectScene");
	}
}
