/*
 * Runs a shop screen as a per-frame state machine. Update moves m_Progress through startup: a
 * server request, five JSON master tables, thumbnail atlases, the main menu build and the intro
 * animations. It then waits in eMAIN until a button handler or the back button picks a purchase
 * flow or a scene change. Button handlers check stock and buy limits, then open a popup through
 * DialogStart; FuncPopup maps the OK answer to a state whose Func method makes CShopNetwork or
 * CShopBilling calls, one sub-step per frame. Update does nothing while either component reports
 * busy, so each sub-step after a request runs only once that request has ended.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using JsonFx.Json;

/// <summary>
/// ショップ画面クラス
/// </summary>
public class CShop : CSceneBase
{
	/*--定数定義--*///

	// 使用ゲンキ！アイテム数
	const int kGENKI_ITEM_USE = 1;
	// 使用スタークリスタル
	const int kGENKI_STONE_USE = 1;
	// 使用スタークリスタル
	const int kCOM_SHELF_USE = 1;
	// 増加共用衣装棚数
	const int kCOM_SHELF_ADD = 5;
	// 使用スタークリスタル
	const int kIDOL_SHELF_USE = 1;
	// 増加アイドル衣装棚数
	const int kIDOL_SHELF_ADD = 10;

	/// <summary>
	/// Startup runs eINIT through eMAIN by incrementing m_Progress, and eMAIN++ leads to
	/// eCHANGE_SCENE, so these first six members must keep this order. The members after them are
	/// entered only by direct assignment.
	/// </summary>
	enum ePROG
	{
		eINIT,
		eSTART_NETWORK,
		eSTART,
		eSTART_WAIT,
		eMAIN,
		eCHANGE_SCENE,
		ePOPUP,
		eYEAR_LIMIT_CHECK,
		eCRYSTAL_BUY_INIT,
		eCRYSTAL_BUY,
		eCOM_SHELF,
		eCHARA_SHELF,
		eSTAMINA_HEAL,
		eITEM_BUY_INIT,
		eITEM_BUY,
	};

	/// <summary>
	/// Each value below eMAX indexes both kDIALOG_TEXT and kDIALOG_TYPE, so the three lists must
	/// keep one order. eBILLING_NONE shares the value of eMAX, which has no table entry:
	/// GetDialogText gives it a fixed message and GetDialogType an OK button.
	/// </summary>
	enum eDIALOG_TYPE
	{
		eSTONE_BUY,                     //	【クリスタル購入確認OK/NG】
		eSTONE_BUY_SUCCESS,             //	【クリスタル購入完了OK】
		eSTONE_BUY_FAILURE,             //	【クリスタル購入失敗OK】
		eGENKI_DRINK_USE,               //	【ゲンキ！ドリンク使用確認OK/NG】
		eGENKI_STONE_USE,               //	【ゲンキ！アイテム使用確認OK/NG】
		eGENKI_ERROR,                   //	【ゲンキ！エラーOK】
		eGENKI_SUCCESS,                 //	【ゲンキ！全回復OK】
		eGENKI_FAILURE,                 //	廃止
		eCOM_SHELF_ADD,                 //	【共用衣装棚購入確認OK/NG】
		eCOM_SHELF_ERROR,				//	【共用衣装棚購入エラー確認OK/NG】
		eCOM_SHELF_SUCCESS,             //	【共用衣装棚購入完了OK】
		eCHARA_SHELF_ADD,               //	【個別衣装棚購入確認OK/NG】
		eCHARA_SHELF_ERROR,             //	【個別衣装棚購入確認OK/NG】
		eCHARA_SHELF_SUCCESS,           //	【個別衣装棚購入完了OK】
		eITEM_BUY,                      //	【共用アイテム購入確認OK/NG】
		eITEM_BUY_SUCCESS,              //	【共用アイテム購入完了OK】
		eITEM_BUY_FAILURE,              //	廃止
		eITEM_BUY_ERROR,                //	【共用アイテムエラー確認OK/NG】
		eYEAR_WARN_BEFORE,              //	【年齢確認警告OK】
		eYEAR_WARN_AFTER,               //	【年齢確認警告OK】
		eITEM_BUY_LIMITOVER,            //	【共用衣装購入超過】
		eGENKI_DRINK_ERROR,				//	【ゲンキ！変身ドリンク不足確認OK/NG】
		eGENKI_STONE_ERROR,				//	【ゲンキ！スタークリスタル不足確認OK/NG】
		eMAX,							//	【不整合】
		eBILLING_NONE = eMAX,           //	【クリスタルをご利用いただけない場合の案内】

		eALL_MAX,
	};

	/// <summary>
	/// Slots in m_iLoadID for the five master tables loaded at startup; eMAX is the slot count and
	/// the bound of the wait loop.
	/// </summary>
	enum eTABLE
	{
		eSTONE_STORE,
		eITEM_STORE,
		eITEM_BUY,
		eYEAR_CHECK,
		eSTAMINA_HEAL,
		eMAX
	};

	/// <summary>
	/// Which panel is in front. TouchBackButton uses it to pick what to close, and the year-warning
	/// popup uses it to reopen the right panel.
	/// </summary>
	enum eSCENE
	{
		eMAIN,
		eCRYSTAL_BUY,
		eSHELF_BUY,
		eITEM_BUY,
		eAOS,
		eASCT,
	}

	/*--変数宣言--*///

	public CWindowBaseExtension m_Main;
	/// <summary>
	/// Sub-panels shown over the main menu, each opened and closed with PlayAnimation; all of them
	/// except m_GenkiCheck are polled by IsEndAnimation.
	/// </summary>
	public CWindowBaseExtension m_CrystalBuy;
	public CWindowBaseExtension m_ShelfBuy;
	public CWindowBaseExtension m_ItemBuy;
	public CWindowBaseExtension m_YearCheck;
	public CWindowBaseExtension m_AOS;
	public CWindowBaseExtension m_ASCT;
	public CWindowBaseExtension m_GenkiCheck;

	/// <summary>
	/// One popup reused for every dialog: DialogStart fills it and FuncPopup reads which button was
	/// pressed.
	/// </summary>
	public CPopup m_PopupWindow;

	/// <summary>
	/// Three fixed entries are reparented into this grid, and one m_MainMenuItem clone is added per
	/// item store entry.
	/// </summary>
	public UIGrid m_MainMenuGrid;
	public GameObject m_MainMenuCrystal;
	public GameObject m_MainMenuShelf;
	public GameObject m_MainMenuStamina;
	public GameObject m_MainMenuItem;

	public UIGrid m_CrystalMenuGrid;
	/// <summary>
	/// Row template cloned once per stone sale entry; m_CrystalMenuInfo and m_CrystalMenuLegal are
	/// fixed entries moved behind the rows on each rebuild.
	/// </summary>
	public GameObject m_CrystalMenuItem;
	public GameObject m_CrystalMenuInfo;
	public GameObject m_CrystalMenuLegal;

	public UIGrid m_ItemMenuGrid;
	/// <summary>
	/// Row template for the item list of the selected item store entry.
	/// </summary>
	public GameObject m_ItemMenuItem;

	/// <summary>
	/// Filled from the first three year_check_param rows when the tables load.
	/// </summary>
	public UILabel m_YearCheckText1;
	public UILabel m_YearCheckText2;
	public UILabel m_YearCheckText3;

	/// <summary>
	/// Show the drink count and total star stones when the stamina panel opens.
	/// </summary>
	public UILabel m_GenkiCheckDrink;
	public UILabel m_GenkiCheckStone;

	/// <summary>
	/// Input blocker: SetCtrlStop(true) activates this object and SetCtrlStop(false) deactivates
	/// it.
	/// </summary>
	public GameObject m_CtrlStop;

	/// <summary>
	/// Clones made by the Create...Menu methods; each rebuild destroys the clones listed here
	/// before adding new ones.
	/// </summary>
	List<GameObject> m_MainMenuObj = new List<GameObject>();
	List<GameObject> m_CrystalMenuObj = new List<GameObject>();
	List<GameObject> m_ItemMenuObj = new List<GameObject>();

	// テーブルデータ
	private CMstStoneStore m_MstStone;
	/// <summary>
	/// Master tables deserialized from JSON in FuncStartNetwork; the Get...Data helpers search them
	/// by ID.
	/// </summary>
	private CMstItemStore m_MstItem;
	private CMstItemBuy m_MstItemBuy;
	private CYearCheckParam m_YearCheckParam;
	private CStaminaHealVoice m_TableStaminaHeal;

	/// <summary>
	/// Update resets m_iSubProgress only when m_Progress changes inside its own switch. A state
	/// entered from a button handler starts from whatever m_iSubProgress held, which is 0 after any
	/// Update-driven entry into eMAIN.
	/// </summary>
	private ePROG m_Progress = ePROG.eINIT;
	private eSCENE m_SceneID = eSCENE.eMAIN;
	/// <summary>
	/// Step counter inside the current Func method.
	/// </summary>
	private int m_iSubProgress = 0;
	/// <summary>
	/// Load handles from CResourceManager, indexed by eTABLE.
	/// </summary>
	private int[] m_iLoadID = new int[(int)eTABLE.eMAX];
	/// <summary>
	/// -1 means no pending scene change; any other value makes eMAIN start the exit animations.
	/// </summary>
	private int m_iNextSceneID = -1;
	/// <summary>
	/// Current dialog as an int eDIALOG_TYPE; it starts at eMAX.
	/// </summary>
	private int m_iDialogType = (int)eDIALOG_TYPE.eMAX;
	private int m_iLoadProgress = 0;
	/// <summary>
	/// Index 0 to 2 set by YearCheckSelect, matched against the ID field of year_check_param rather
	/// than the array position.
	/// </summary>
	private int m_iYearSelect = 0;
	/// <summary>
	/// Passed to SetHealStaminaUseStone: FuncPopup sets 0 for the drink dialog and 1 for the star
	/// stone dialog.
	/// </summary>
	private int m_iGenkiStoneUse = 0;
	/// <summary>
	/// Index into the item store list, parsed from the name of the clicked main-menu row.
	/// </summary>
	private int m_iSelectItemBuy = 0;
	/// <summary>
	/// Index of the chosen row: a stone sale list index in the crystal flow, or an item_buy_list
	/// index in the item flow.
	/// </summary>
	private int m_iSelectMenu = 0;

	/// <summary>
	/// Format strings indexed by eDIALOG_TYPE. GetDialogText fills the {n} slots, and a slot number
	/// beyond the arguments passed there makes string.Format throw FormatException.
	/// </summary>
	private string[] kDIALOG_TEXT = {
		"{0}を購入します。\nよろしいですか？\n\n{1}　{2}",						//eSTONE_BUY
		"購入が正常に完了しました！",												//eSTONE_BUY_SUCCESS
		"購入をキャンセルしました。",												//eSTONE_BUY_FAILURE
		"{0}を{1}個消費して\n{2}{3}のゲンキ！を全回復します。\nよろしいですか？\n\n{0}所持数：{4}個",		//eGENKI_DRINK_USE
		"{0}を{1}個消費して\n{2}{3}のゲンキ！を全回復します。\nよろしいですか？\n\n{0}所持数：{4}個",		//eGENKI_STONE_USE
		"",																		//eGENKI_ERROR
		"ゲンキ！いっぱいです！",													//eGENKI_SUCCESS
		"",																		//eGENKI_FAILURE
		"{0}を{1}個消費して\n共用衣装棚を{2}枠拡張します。\nよろしいですか？\n\n枠数：{3}　→　{4}\n\n{0}所持数：{5}個",	//eCOM_SHELF_ADD
		"共有衣装棚の拡張に必要な\n{0}が不足しています。\n\n共有衣装棚を拡張するには\n{0}が{1}個必要です。\n\n{0}を購入しますか？",	//eCOM_SHELF_ERROR
		"共用衣装棚の拡張が完了しました！",										//eCOM_SHELF_SUCCESS
		"{0}を{1}個消費して\nアイドル用衣装棚({2}{3})を{4}枠拡張します。\nよろしいですか？\n\n枠数：{5}　→　{6}\n\n{0}所持数：{7}個",	//eCHARA_SHELF_ADD
		"アイドル用衣装棚の拡張に必要な\n{0}が不足しています。\n\nアイドル用衣装棚を拡張するには\n{0}が{1}個必要です。\n\n{0}を購入しますか？",	//eCHARA_SHELF_ERROR
		"アイドル用衣装棚({0}{1})の拡張が\n完了しました！",						//eCHARA_SHELF_SUCCESS
		"{0}を{1}個消費して\n{2}\nを購入します。\nよろしいですか？\n\n{0}所持数：{3}個\n\n※このアイテムの購入は{4}回までです。\n　あと{5}回購入できます。",	//eITEM_BUY,
		"{0}の購入が完了しました！",												//eITEM_BUY_SUCCESS
		"{0}の所持上限を超えるため、\n購入を行うことができません。\n\n所持数：{1}個",	//eITEM_BUY_FAILURE
		"{0}の購入に必要な{1}を\n所持していません。\n\n{1}を購入しますか？",	//eITEM_BUY_ERROR
		"{0}を購入可能な\n金額の上限に達しています。\n\n※{0}を購入可能な金額は\n　毎月1日の0時にクリアされます。",	//eYEAR_WARN_BEFORE
		"{0}を購入可能な金額を\n超えてしまう為、\nこの商品は購入する事ができません。\n\n今月中に{0}を購入可能な\n金額は\n　{1:N0}円です。\n\n※{0}を購入可能な金額は\n　毎月1日の0時にクリアされます。",
		"{0}の購入は{1}回までです。",										//eITEM_BUY_LIMITOVER,
		"ゲンキ！の回復に必要な{0}を\n所持していません。",					//eGENKI_DRINK_ERROR,
		"ゲンキ！の回復に必要な{0}を\n所持していません。\n\n{0}を購入しますか？",	//eGENKI_STONE_ERROR,
	};

	/// <summary>
	/// Button layout per eDIALOG_TYPE, in the same order and with the same length as kDIALOG_TEXT.
	/// </summary>
	private CPopup.ePOPUP_TYPE[] kDIALOG_TYPE = new CPopup.ePOPUP_TYPE[] {
		CPopup.ePOPUP_TYPE.ePOPUP_TYPE_YESNO,		//	【クリスタル購入確認OK/NG】	eSTONE_BUY
		CPopup.ePOPUP_TYPE.ePOPUP_TYPE_OK,			//	【クリスタル購入完了OK】		eSTONE_BUY_SUCCESS
		CPopup.ePOPUP_TYPE.ePOPUP_TYPE_OK,			//	【クリスタル購入失敗OK】		eSTONE_BUY_FAILURE
		CPopup.ePOPUP_TYPE.ePOPUP_TYPE_YESNO,		//	【ゲンキ！ドリンク使用確認OK/NG】eGENKI_DRINK_USE
		CPopup.ePOPUP_TYPE.ePOPUP_TYPE_YESNO,		//	【ゲンキ！アイテム使用確認OK/NG】eGENKI_STONE_USE
		CPopup.ePOPUP_TYPE.ePOPUP_TYPE_YESNO,		//	【ゲンキ！エラーOK】			eGENKI_ERROR
		CPopup.ePOPUP_TYPE.ePOPUP_TYPE_OK,			//	【ゲンキ！全回復OK】			eGENKI_SUCCESS
		CPopup.ePOPUP_TYPE.ePOPUP_TYPE_OK,			//	廃止							eGENKI_FAILURE
		CPopup.ePOPUP_TYPE.ePOPUP_TYPE_YESNO,		//	【共用衣装棚購入確認OK/NG】		eCOM_SHELF_ADD
		CPopup.ePOPUP_TYPE.ePOPUP_TYPE_YESNO,		//	【共用衣装棚購入エラー確認OK/NG】eCOM_SHELF_ERROR
		CPopup.ePOPUP_TYPE.ePOPUP_TYPE_OK,			//	【共用衣装棚購入完了OK】		eCOM_SHELF_SUCCESS
		CPopup.ePOPUP_TYPE.ePOPUP_TYPE_YESNO,		//	【個別衣装棚購入確認OK/NG】		eCHARA_SHELF_ADD
		CPopup.ePOPUP_TYPE.ePOPUP_TYPE_YESNO,		//	【個別衣装棚購入確認OK/NG】		eCHARA_SHELF_ERROR
		CPopup.ePOPUP_TYPE.ePOPUP_TYPE_OK,			//	【個別衣装棚購入完了OK】		eCHARA_SHELF_SUCCESS
		CPopup.ePOPUP_TYPE.ePOPUP_TYPE_YESNO,		//	【共用アイテム購入確認OK/NG】	eITEM_BUY
		CPopup.ePOPUP_TYPE.ePOPUP_TYPE_OK,			//	【共用アイテム購入完了OK】		eITEM_BUY_SUCCESS
		CPopup.ePOPUP_TYPE.ePOPUP_TYPE_OK,			//	廃止							eITEM_BUY_FAILURE
		CPopup.ePOPUP_TYPE.ePOPUP_TYPE_YESNO,		//	【共用アイテムエラー確認OK/NG】	eITEM_BUY_ERROR
		CPopup.ePOPUP_TYPE.ePOPUP_TYPE_OK,			//	【年齢確認警告OK】				eYEAR_WARN_BEFORE
		CPopup.ePOPUP_TYPE.ePOPUP_TYPE_OK,			//	【年齢確認警告OK】				eYEAR_WARN_AFTER
		CPopup.ePOPUP_TYPE.ePOPUP_TYPE_OK,			//	【共用衣装購入超過】			eITEM_BUY_LIMITOVER,
		CPopup.ePOPUP_TYPE.ePOPUP_TYPE_OK,			//	【ゲンキ！変身ドリンク不足確認OK/NG】eGENKI_DRINK_ERROR,
		CPopup.ePOPUP_TYPE.ePOPUP_TYPE_YESNO,		//	【ゲンキ！スタークリスタル不足確認OK/NG】eGENKI_STONE_ERROR,
	};

	/// <summary>
	/// Load handles for the thumbnail atlases; ReleaseIcon unloads them.
	/// </summary>
	private List<int> m_iThumLoadID = new List<int>();
	/// <summary>
	/// Loaded atlases, parallel to m_ThumAtlasNum: the atlas at index j belongs to resource ID
	/// m_ThumAtlasNum[j].
	/// </summary>
	private List<UIAtlas> m_ThumAtlas = new List<UIAtlas>();
	/// <summary>
	/// Distinct non-zero resource IDs gathered from the three master tables.
	/// </summary>
	private List<int> m_ThumAtlasNum = new List<int>();
	/// <summary>
	/// Index of the next entry of m_ThumAtlasNum to load.
	/// </summary>
	private int m_iThumLoadOffset = 0;

	/// <summary>
	/// Resets all state for a fresh entry and blocks input until the intro animations end.
	/// </summary>
	void Start()
	{
		m_SceneID = eSCENE.eMAIN;
		m_Progress = ePROG.eINIT;
		m_iSubProgress = 0;
		m_iLoadProgress = 0;
		m_iNextSceneID = -1;
		m_iDialogType = (int)eDIALOG_TYPE.eMAX;
		m_iYearSelect = 0;
		m_iGenkiStoneUse = 0;
		m_iSelectItemBuy = 0;
		m_iSelectMenu = 0;

		// Replaces a missing or foreign parameter with the default, so the later casts to
		// CShopCreateParam cannot fail.
		if (!(m_CreateParam is CShopCreateParam))
		{
			m_CreateParam = new CShopCreateParam();
		}

		// UI操作無効
		SetCtrlStop(true);
	}

	void Update()
	{
		// Returning here makes each Func step that follows a Request run in a later frame, after
		// isRequest has turned false, so it sees the finished result.
		if (GetComponent<CShopNetwork>().isRequest())
		{
			// do nothing.
			return;
		}

		// The same pause for billing: steps after StartInit or StartPurchase run only once isWait
		// is false.
		if (GetComponent<CShopBilling>().isWait())
		{
			// do nothing.
			return;
		}

		// Saved so that a state change made in this frame resets m_iSubProgress below.
		ePROG OldProg = m_Progress;

		switch (m_Progress)
		{
			case ePROG.eINIT:
				m_Progress++;
				break;

			case ePROG.eSTART_NETWORK:
				// FuncStartNetwork returns true only at its last sub-step, so startup stays in
				// this state for several frames.
				if (!FuncStartNetwork()) { break; }
				// Back scene IDs 21 and 22 start a fade here; for 22 the BGM is also chosen by the
				// selected idol's class.
				if (((CShopCreateParam)m_CreateParam).m_iBackSceneID == 21 ||
					((CShopCreateParam)m_CreateParam).m_iBackSceneID == 22)
				{
					if (((CShopCreateParam)m_CreateParam).m_iBackSceneID == 22)
					{
						// mst_class_id is 1-based, so class 1 maps to ClassBGMList[0].
						int iCharaClass = CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetSelectIdolParam().mst_class_id - 1;
						CMonoSingleton<CSoundManager>.Instance.Play(CSoundManager.eSoundType.eST_BGM, 5, CDefine.ClassBGMList[iCharaClass], false, 0, false, 0);
					}
					CMonoSingleton<CFadeManager>.Instance.FadeOut(1.0f, 0);
				}
				m_Progress++;
				break;

			case ePROG.eSTART:
				// Waits for the fade started above before playing the intro animations.
				if (CMonoSingleton<CFadeManager>.Instance.IsFade()) { break; }
				CMonoSingleton<CCommonMenu>.Instance.PlayAnimation(true);
				CMonoSingleton<CGenki>.Instance.PlayAnimation(true);
				CMonoSingleton<CIdoleStatus>.Instance.PlayAnimation(true);
				CMonoSingleton<CPlayerStatus>.Instance.PlayAnimation(true);
				// The back button is shown on the main panel only when the back scene is not
				// kIDOL_SHELF_ADD; for that value it appears on the sub-panels instead (see
				// FuncCrystalBuyInit and MainToShelfBuy).
				if (((CShopCreateParam)m_CreateParam).m_iBackSceneID != kIDOL_SHELF_ADD) {
					PlayAnimationBackButton(true);
				}
				m_Main.PlayAnimation(true);
				m_Progress++;
				break;

			case ePROG.eSTART_WAIT:
				// Input stays blocked from Start until every intro animation ends, and only then
				// is eMAIN entered.
				if (IsEndAnimation())
				{
					SetCtrlStop(false);
					m_Progress++;
				}
				break;

			case ePROG.eMAIN:
				// A pending scene change from the back button or a menu hides every panel; the
				// scene switches once they have all finished.
				if (m_iNextSceneID != -1)
				{
					if (((CShopCreateParam)m_CreateParam).m_iBackSceneID != kIDOL_SHELF_ADD) {
						PlayAnimationBackButton (false);
					}
					m_Main.PlayAnimation(false);
					m_CrystalBuy.PlayAnimation(false);
					m_ShelfBuy.PlayAnimation(false);
					m_ItemBuy.PlayAnimation(false);
					m_YearCheck.PlayAnimation(false);
					PlayAnimationAOS(false);
					PlayAnimationASCT(false);
					m_Progress++;
				}
				break;

			case ePROG.eCHANGE_SCENE:
				// Scenes 15 and 8 get a parameter whose back scene is kIDOL_SHELF_ADD, and only 21
				// switches with a fade; every other ID passes a null parameter.
				if (IsEndAnimation())
				{
					CSceneBase.CCreateSceneParameter param = null;
					bool bFade = false;
					switch (m_iNextSceneID)
					{
						case 15:
							param = new CProfile.CProfileCreateParam();
							// 戻り先のシーン指定
							((CProfile.CProfileCreateParam)param).m_iBackSceneID = CShop.kIDOL_SHELF_ADD;
							break;
						case 8:
							param = new CIdolSelect.CIdolSelectCreateParam();
							// 戻り先のシーン指定
							((CIdolSelect.CIdolSelectCreateParam)param).m_iBackSceneID = CShop.kIDOL_SHELF_ADD;
							break;
						case 21:
							bFade = true;
							break;
						case 22:
							break;
					}

					// Thumbnail atlases are unloaded before the scene changes.
					ReleaseIcon();

					CMonoSingleton<CSceneManager>.Instance.ChangeScene(m_iNextSceneID, param, bFade, 0.5f);
					// Cleared so that eMAIN does not start the exit a second time.
					m_iNextSceneID = -1;
					m_Progress = ePROG.eMAIN;
				}
				break;

			// These Func methods set their own next state; their return values are not used here.
			case ePROG.ePOPUP:
				if (FuncPopup()) { }
				break;

			case ePROG.eYEAR_LIMIT_CHECK:
				if (FuncYearCheck()) { }
				break;

			case ePROG.eCRYSTAL_BUY_INIT:
				if (FuncCrystalBuyInit()) { }
				break;

			case ePROG.eCRYSTAL_BUY:
				if (FuncCrystalBuy()) { }
				break;

			case ePROG.eCOM_SHELF:
				if (FuncCommonShelfAdd()) { }
				break;

			case ePROG.eCHARA_SHELF:
				if (FuncCharaShelfAdd()) { }
				break;

			case ePROG.eSTAMINA_HEAL:
				if (FuncStaminaHeal()) { }
				break;

			case ePROG.eITEM_BUY_INIT:
				if (FuncItemBuyInit()) { }
				break;

			case ePROG.eITEM_BUY:
				if (FuncItemBuy()) { }
				break;
		}

		if (OldProg != m_Progress)
		{
			m_iSubProgress = 0;
		}
	}

	/// <summary>
	/// Startup loader, one sub-step per frame: server request, then five table loads, then waiting
	/// for and parsing the tables, then the atlases and the main menu. Returns true only from
	/// sub-step 4.
	/// </summary>
	bool FuncStartNetwork()
	{
		switch (m_iSubProgress)
		{
			case 0:
				// サーバー情報
				GetComponent<CShopNetwork>().Request(0);
				m_iSubProgress++;
				break;

			case 1:
				// テーブル
				m_iLoadID [(int)eTABLE.eSTONE_STORE] = CMonoSingleton<CResourceManager>.Instance.Load(12, 32);
				m_iLoadID [(int)eTABLE.eITEM_STORE ] = CMonoSingleton<CResourceManager>.Instance.Load(12, 31);
				m_iLoadID [(int)eTABLE.eITEM_BUY   ] = CMonoSingleton<CResourceManager>.Instance.Load(12, 38);
				m_iLoadID [(int)eTABLE.eYEAR_CHECK ] = CMonoSingleton<CResourceManager>.Instance.Load(11, 6);
				m_iLoadID [(int)eTABLE.eSTAMINA_HEAL] = CMonoSingleton<CResourceManager>.Instance.Load(11, 49);

				m_iSubProgress++;
				break;

			case 2:
				// テーブルロード待ち
				for (int i = 0; i < (int)eTABLE.eMAX; i++)
				{
					// Any unfinished table keeps the method here; all five must be ready before
					// parsing starts.
					if (!CMonoSingleton<CResourceManager>.Instance.IsLoadEnd(m_iLoadID[i])) { return false; }
				}

				// ストーン情報取得
				string TableStone = (string)CMonoSingleton<CResourceManager>.Instance.GetTableData(m_iLoadID[(int)eTABLE.eSTONE_STORE]);
				// GetTableData returns JSON text, which JsonFx maps onto the master table classes.
				m_MstStone = JsonReader.Deserialize<CMstStoneStore>(TableStone);

				// アイテム情報取得
				string TableItem = (string)CMonoSingleton<CResourceManager>.Instance.GetTableData(m_iLoadID[(int)eTABLE.eITEM_STORE]);
				m_MstItem = JsonReader.Deserialize<CMstItemStore>(TableItem);

				// アイテム情報取得
				string TableItemBuy = (string)CMonoSingleton<CResourceManager>.Instance.GetTableData(m_iLoadID[(int)eTABLE.eITEM_BUY]);
				m_MstItemBuy = JsonReader.Deserialize<CMstItemBuy>(TableItemBuy);

				// 年齢確認
				string TableYearCheck = (string)CMonoSingleton<CResourceManager>.Instance.GetTableData(m_iLoadID[(int)eTABLE.eYEAR_CHECK]);
				m_YearCheckParam = JsonReader.Deserialize<CYearCheckParam>(TableYearCheck);

				// ゲンキテーブル
				string TableStaminaHeal = (string)CMonoSingleton<CResourceManager>.Instance.GetTableData(m_iLoadID[(int)eTABLE.eSTAMINA_HEAL]);
				m_TableStaminaHeal = JsonReader.Deserialize<CStaminaHealVoice>(TableStaminaHeal);

				// テキスト設定
				m_YearCheckText1.text = m_YearCheckParam.year_check_param[0].Text;
				m_YearCheckText2.text = m_YearCheckParam.year_check_param[1].Text;
				m_YearCheckText3.text = m_YearCheckParam.year_check_param[2].Text;

				m_iSubProgress++;
				break;

			case 3:
				// アイコン
				if (!LoadIcon()) { break; }
				// メインメニュー作成
				CreateMainMenu();
				m_iSubProgress++;
				break;

			case 4:
				return true;
		}

		return false;
	}

	/// <summary>
	/// Collects thumbnail resource IDs, then loads their atlases one at a time across frames, using
	/// m_iLoadProgress as its own step counter. Returns true when done, with m_iLoadProgress back
	/// at 0 for a later call.
	/// </summary>
	bool LoadIcon()
	{
		CResourceManager resourceManager = CMonoSingleton<CResourceManager>.Instance;

		int MaxData = 0;
		bool Load = true;

		int Resource_id = 0;

		switch (m_iLoadProgress)
		{
			// Example: stone IDs 3, 3, 0, item store ID 5 and item buy IDs 3, 7 give
			// m_ThumAtlasNum = 3, 5, 7, so three load-and-wait rounds follow.
			case 0:
				m_iThumLoadOffset = 0;
				m_iThumLoadID.Clear();
				m_ThumAtlas.Clear();
				m_ThumAtlasNum.Clear();

				MaxData = m_MstStone.mst_stone_store.Length;
				for (int i = 0; i < MaxData; i++)
				{
					Load = true;
					// Skips IDs already collected; the check below also keeps 0 out of the list.
					for (int j = 0; j < m_ThumAtlasNum.Count; j++)
					{
						if (m_MstStone.mst_stone_store[i].resource_id == m_ThumAtlasNum[j])
						{
							Load = false;
							break;
						}
					}

					if (Load)
					{
						if (m_MstStone.mst_stone_store[i].resource_id != 0)
						{
							m_ThumAtlasNum.Add(m_MstStone.mst_stone_store[i].resource_id);
						}
					}
				}

				MaxData = m_MstItem.mst_item_store.Length;
				for (int i = 0; i < MaxData; i++)
				{
					Load = true;
					for (int j = 0; j < m_ThumAtlasNum.Count; j++)
					{
						if (m_MstItem.mst_item_store[i].resource_id == m_ThumAtlasNum[j])
						{
							Load = false;
							break;
						}
					}

					if (Load)
					{
						if (m_MstItem.mst_item_store[i].resource_id != 0)
						{
							m_ThumAtlasNum.Add(m_MstItem.mst_item_store[i].resource_id);
						}
					}
				}

				MaxData = m_MstItemBuy.mst_item_buy.Length;
				for (int i = 0; i < MaxData; i++)
				{
					Load = true;
					for (int j = 0; j < m_ThumAtlasNum.Count; j++)
					{
						if (m_MstItemBuy.mst_item_buy[i].resource_id == m_ThumAtlasNum[j])
						{
							Load = false;
							break;
						}
					}

					if (Load)
					{
						if (m_MstItemBuy.mst_item_buy[i].resource_id != 0)
						{
							m_ThumAtlasNum.Add(m_MstItemBuy.mst_item_buy[i].resource_id);
						}
					}
				}

				//					 何もロードするものがない時
				if (m_ThumAtlasNum.Count == 0)
				{
					// m_iLoadProgress is still 0 here, so the next call starts collecting from
					// scratch.
					return true;
				}

				m_iLoadProgress++;
				break;

			case 1:
				// One atlas load is issued per round and its handle appended, so m_iThumLoadID[k]
				// matches m_ThumAtlasNum[k].
				Resource_id = resourceManager.Load(
					2,
					m_ThumAtlasNum[m_iThumLoadOffset]
				);
				m_iThumLoadID.Add(Resource_id);
				m_iLoadProgress++;
				break;

			case 2:
				// While the load is pending the method returns false every frame.
				if (resourceManager.IsLoadEnd(m_iThumLoadID[m_iThumLoadOffset]))
				{
					GameObject thumbObj = CMonoSingleton<CResourceManager>.Instance.GetData(m_iThumLoadID[m_iThumLoadOffset]) as GameObject;
					// Appended in load order, which keeps m_ThumAtlas aligned by index with
					// m_ThumAtlasNum.
					m_ThumAtlas.Add(thumbObj.GetComponent<UIAtlas>());
					m_iThumLoadOffset++;
					// Goes back to issue the next load until every collected ID has an atlas.
					if (m_iThumLoadOffset < m_ThumAtlasNum.Count)
					{
						m_iLoadProgress = 1;
					}
					else
					{
						m_iLoadProgress++;
					}
				}
				break;

			case 3:
				// Reset so the next call starts collecting again.
				m_iLoadProgress = 0;
				return true;
		}

		return false;
	}
	
	/// <summary>
	/// Unloads every atlas handle and clears the handle list; m_ThumAtlas and m_ThumAtlasNum are
	/// not cleared here.
	/// </summary>
	void ReleaseIcon()
	{
		CResourceManager resourceManager = CMonoSingleton<CResourceManager>.Instance;

		for (int i = 0; i < m_iThumLoadID.Count; i++)
		{
			resourceManager.Unload(m_iThumLoadID[i]);
		}
		m_iThumLoadID.Clear();
	}

	/// <summary>
	/// Builds the main menu: removes earlier clones, reparents the three fixed entries, adds one
	/// clone per item store entry, then repositions the grid and shows the sale badge when a sale
	/// is active.
	/// </summary>
	void CreateMainMenu()
	{
		// Unparenting and DestroyImmediate remove the old rows at once, so the Reposition below in
		// the same frame does not lay them out.
		if (m_MainMenuObj.Count > 0)
		{
			for (int i = 0; i < m_MainMenuObj.Count; i++)
			{
				m_MainMenuObj[i].transform.parent = null;
				m_MainMenuObj[i].SetActive(false);
				DestroyImmediate(m_MainMenuObj[i]);
			}
			m_MainMenuObj.Clear();
		}

		// クリスタル購入
		m_MainMenuCrystal.SetActive(true);
		m_MainMenuCrystal.transform.parent = m_MainMenuGrid.gameObject.transform;
		// Assigning Transform.parent keeps the world scale, so the local scale is set back to 1
		// after each reparent.
		m_MainMenuCrystal.transform.localScale = new Vector3(1, 1, 1);

		// 共用衣装棚
		m_MainMenuShelf.SetActive(true);
		m_MainMenuShelf.transform.parent = m_MainMenuGrid.gameObject.transform;
		m_MainMenuShelf.transform.localScale = new Vector3(1, 1, 1);

		// ゲンキ！回復
		m_MainMenuStamina.SetActive(true);
		m_MainMenuStamina.transform.parent = m_MainMenuGrid.gameObject.transform;
		m_MainMenuStamina.transform.localScale = new Vector3(1, 1, 1);

		{
			// アイテム購入
			UILabel ItemName;
			int MaxData = CMonoSingleton<CParamManager>.Instance.m_ShopParam.GetItemStoreListDataMax();
			for (int i = 0; i<MaxData; i++)
			{
				GameObject obj = (GameObject)Instantiate(m_MainMenuItem);

				obj.SetActive(true);
				obj.transform.parent = m_MainMenuGrid.gameObject.transform;
				obj.transform.localScale = new Vector3(1, 1, 1);
				// The row name is its list index, which MainToExtraBuy parses back with int.Parse.
				obj.name = i.ToString();

				ItemName = obj.FindDeep("Label").GetComponent<UILabel>();
				// mst_item_store_id is a string; GetMstItemStoreData parses it and falls back to
				// the first table row when nothing matches.
				CMstItemStore.CMstItemStoreData mst_item = GetMstItemStoreData(CMonoSingleton<CParamManager>.Instance.m_ShopParam.GetItemStoreListData(i).mst_item_store_id);
				ItemName.text = mst_item.name;

				m_MainMenuObj.Add(obj);
			}
		}

		m_MainMenuGrid.Reposition();

		// スタークリスタルセール
		for (int i = 0; i < CMonoSingleton<CParamManager>.Instance.m_ShopParam.GetStoneSaleListDataMax(); i++)
		{

			// One product with sale_type above 0 is enough to show the badge, so the loop stops at
			// the first one.
			if(GetMstStoneStoreData(CMonoSingleton<CParamManager>.Instance.m_ShopParam.GetStoneSaleListData(i).product_id).sale_type > 0)
			{
				GameObject CrystalObj = m_Main.gameObject.FindDeep("Crystal");
				CrystalObj.FindDeep("Sale").SetActive(true);
				break;
			}
		}
	}

	/// <summary>
	/// Runs an open popup: waits for the open animation, then for a button, then for the close,
	/// then leaves through eMAIN or the state that the dialog's OK leads to. Any button other than
	/// OK returns to eMAIN.
	/// </summary>
	bool FuncPopup()
	{
		switch (m_iSubProgress)
		{
			// Waits until the popup reports true from IsEndAnimation, then re-enables input so
			// a button can be pressed.
			case 0:
				// ポップアップ待ち
				if (!m_PopupWindow.IsEndAnimation()) { break; }
				// Input is released only now, so no button can be pressed while the popup is still
				// opening.
				SetCtrlStop(false);
				m_iSubProgress++;
				break;

			case 1:
				// BUTTON_RET_UNKNOWN means no button has been pressed yet.
				if (m_PopupWindow.GetPushButton() != CPopup.ePOPUP_BUTTON_RET.BUTTON_RET_UNKNOWN)
				{
					// 終了処理
					SetCtrlStop(true);
					m_PopupWindow.PlayViewAnimation(false);
					m_iSubProgress++;
				}
				break;

			case 2:
				if (!m_PopupWindow.IsEndAnimation()) { return false; }
				SetCtrlStop(false);

				// Default next state; the OK cases below override it.
				m_Progress = ePROG.eMAIN;

				// OKが押された
				if (m_PopupWindow.GetPushButton() == CPopup.ePOPUP_BUTTON_RET.BUTTON_RET_OK) 
				{
					switch ((eDIALOG_TYPE)m_iDialogType)
					{
						////// クリスタル購入処理 //////
						case eDIALOG_TYPE.eSTONE_BUY:
							SetCtrlStop(true);
							// Blocks the back button until FuncCrystalBuy finishes and clears the
							// flag.
							CMonoSingleton<CParamManager>.Instance.m_LocalParam.BackButtonStop = true;
							m_Progress = ePROG.eCRYSTAL_BUY;
							break;

						//--------------------------------//
						//			スタークリスタル購入完了通知
						//--------------------------------//
						case eDIALOG_TYPE.eSTONE_BUY_SUCCESS:
							// Refreshes the status display, then re-enters the crystal init flow,
							// which repeats Request(8), the billing init and the menu rebuild.
							CMonoSingleton<CPlayerStatus>.Instance.SetNow();
							SetCtrlStop(true);
							m_Progress = ePROG.eCRYSTAL_BUY_INIT;
							break;

						////// ゲンキ！回復処理 //////
						case eDIALOG_TYPE.eGENKI_DRINK_USE:
							SetCtrlStop(true);
							// 0 selects the drink; FuncStaminaHeal passes it on to the network
							// request.
							m_iGenkiStoneUse = 0;
							m_Progress = ePROG.eSTAMINA_HEAL;
							break;

						case eDIALOG_TYPE.eGENKI_STONE_USE:
							SetCtrlStop(true);
							m_iGenkiStoneUse = 1;
							m_Progress = ePROG.eSTAMINA_HEAL;
							break;

						////// 共用衣装棚拡張処理 //////
						case eDIALOG_TYPE.eCOM_SHELF_ADD:
							SetCtrlStop(true);
							m_Progress = ePROG.eCOM_SHELF;
							break;

						////// キャラ衣装棚拡張処理 //////
						case eDIALOG_TYPE.eCHARA_SHELF_ADD:
							SetCtrlStop(true);
							m_Progress = ePROG.eCHARA_SHELF;
							break;

						////// 共用アイテム購入処理 //////
						case eDIALOG_TYPE.eITEM_BUY:
							SetCtrlStop(true);
							m_Progress = ePROG.eITEM_BUY;
							break;

						////// 共用アイテム購入完了 //////
						case eDIALOG_TYPE.eITEM_BUY_SUCCESS:
							CMonoSingleton<CPlayerStatus>.Instance.SetNow();
							SetCtrlStop(true);
							m_Progress = ePROG.eITEM_BUY_INIT;
							break;

						////// エラー処理 //////
						case eDIALOG_TYPE.eGENKI_ERROR:
						case eDIALOG_TYPE.eCOM_SHELF_ERROR:
						case eDIALOG_TYPE.eCHARA_SHELF_ERROR:
						case eDIALOG_TYPE.eITEM_BUY_ERROR:
						case eDIALOG_TYPE.eGENKI_STONE_ERROR:
							// OK on a shortage prompt opens the year-check panel, the same step
							// MainToStartCrystalBuy takes to start a crystal purchase.
							m_YearCheck.PlayAnimation(true);
							break;

						////// 年齢確認処理 //////
						case eDIALOG_TYPE.eYEAR_WARN_BEFORE:
							SetCtrlStop(true);
							// FuncYearCheck hid these panels; the one matching m_SceneID is shown
							// again, and eSTART_WAIT releases input once every animation ends.
							if(m_SceneID == eSCENE.eMAIN){
								m_Main.PlayAnimation(true);
							}
							else if(m_SceneID == eSCENE.eSHELF_BUY){
								m_ShelfBuy.PlayAnimation(true);
							}
							else if(m_SceneID == eSCENE.eITEM_BUY){
								m_ItemBuy.PlayAnimation(true);
							}
							m_Progress = ePROG.eSTART_WAIT;
							break;

						////// 未処理 //////
						case eDIALOG_TYPE.eGENKI_SUCCESS:
						case eDIALOG_TYPE.eITEM_BUY_FAILURE:
						case eDIALOG_TYPE.eYEAR_WARN_AFTER:
						case eDIALOG_TYPE.eITEM_BUY_LIMITOVER:
						case eDIALOG_TYPE.eGENKI_DRINK_ERROR:
							break;

						// eMAX is also eBILLING_NONE, the billing-unavailable notice; the main
						// panel is shown again through eSTART_WAIT.
						case eDIALOG_TYPE.eMAX:
							SetCtrlStop(true);
							m_Main.PlayAnimation(true);
							m_Progress = ePROG.eSTART_WAIT;
							break;
					}
				}
				return true;
		}

		return false;
	}

	/// <summary>
	/// Runs after an age band is chosen. It hides the panels, then skips to crystal init when the
	/// band has no limit; otherwise it asks the server and compares this month's total against the
	/// limit.
	/// </summary>
	bool FuncYearCheck()
	{
		switch (m_iSubProgress)
		{
			case 0:
				m_Main.PlayAnimation(false);
				m_ShelfBuy.PlayAnimation(false);
				m_ItemBuy.PlayAnimation(false);
				m_YearCheck.PlayAnimation(false);
				SetCtrlStop(true);
				m_iSubProgress++;
				break;

			case 1:
				if (!IsEndAnimation()){ break; }
				// Limit 0 means the band has no cap, the same rule CheckYearLimit uses.
				if (GetYearCheckParam(m_iYearSelect).Limit == 0)
				{
					// 年齢チェックなし
					m_Progress = ePROG.eCRYSTAL_BUY_INIT;
					return true;
				}
				m_iSubProgress++;
				break;

			case 2:
				// Update pauses while this request runs, so sub-step 3 sees its result.
				GetComponent<CShopNetwork>().Request(5);
				m_iSubProgress++;
				break;

			case 3:
				// With a price of 0 this only checks whether the month total has already reached
				// the limit.
				if (CheckYearLimit(0))
				{
					// 購入限界値に未達なので、当月の購入情報を更新する必要がないため
					// クリスタル購入に進む
					m_Progress = ePROG.eCRYSTAL_BUY_INIT;
				}
				else
				{
					// 購入限界値を超えている為、全メニュー購入不可
					m_Progress = ePROG.eMAIN;
					// m_Progress has to be eMAIN first, because DialogStart ignores calls made in
					// any other state.
					DialogStart(eDIALOG_TYPE.eYEAR_WARN_BEFORE);
				}
				return true;
		}

		return false;
	}

	/// <summary>
	/// Opens the crystal list: after the animations it sends Request(8), then starts the billing
	/// init, then builds the menu from the billing product data.
	/// </summary>
	bool FuncCrystalBuyInit()
	{
		switch (m_iSubProgress)
		{
			case 0:
				m_iSubProgress++;
				break;

			case 1:
				if (!IsEndAnimation()) { break; }
				GetComponent<CShopNetwork>().Request(8);
				m_iSubProgress++;
				break;

			case 2:
				// Runs only after Request(8) ends, since Update pauses during requests; Update
				// then pauses again until the billing init finishes.
				GetComponent<CShopBilling>().StartInit();
				m_iSubProgress++;
				break;

			case 3:
				// When billing reports eBILLING_NONE, the list is not built and the fixed billing
				// message is shown instead.
				if (CShopBilling.eERROR.eBILLING_NONE == GetComponent<CShopBilling>().GetError()) {
					m_Progress = ePROG.eMAIN;
					DialogStart (eDIALOG_TYPE.eBILLING_NONE);
					return true;
				}

				CreateCrystalMenu();
				m_CrystalBuy.PlayAnimation(true);
				// The back button appears here only for the kIDOL_SHELF_ADD back scene, the case
				// where it is hidden on the main panel.
				if (((CShopCreateParam)m_CreateParam).m_iBackSceneID == kIDOL_SHELF_ADD) {
					PlayAnimationBackButton (true);
				}
				m_iSubProgress++;
				break;

			case 4:
				if (!IsEndAnimation()) { break; }
				SetCtrlStop(false);
				m_Progress = ePROG.eMAIN;
				// Set last, so TouchBackButton treats the crystal panel as in front only once it
				// is fully shown.
				m_SceneID = eSCENE.eCRYSTAL_BUY;
				return true;
		}

		return false;
	}

	/// <summary>
	/// Rebuilds the crystal list from the stone sale list, taking each title and price from billing
	/// product data and each icon from the loaded atlases.
	/// </summary>
	void CreateCrystalMenu()
	{
		if (m_CrystalMenuObj.Count > 0)
		{
			for (int i = 0; i < m_CrystalMenuObj.Count; i++)
			{
				m_CrystalMenuObj[i].transform.parent = null;
				m_CrystalMenuObj[i].SetActive(false);
				DestroyImmediate(m_CrystalMenuObj[i]);
			}
			m_CrystalMenuObj.Clear();
		}

		///////////////////////////////////////////
		// 隠しメニュー
		m_CrystalMenuLegal.transform.parent = null;
		m_CrystalMenuInfo.transform.parent = null;
		//---

		// ストーン特売
		GameObject obj;
		UILabel Item, LimitLabel;
		UISprite Icon;
		GoogleSkuInfo Info;
		int CanBuyNum = 0;

		CShopParam Store = CMonoSingleton<CParamManager>.Instance.m_ShopParam;
		int MaxData = Store.GetStoneSaleListDataMax();

		for (int i = 0; i < MaxData; i++)
		{
			Info = GetComponent<CShopBilling>().GetProductData(Store.GetStoneSaleListData(i).product_id);
			// Products unknown to billing are skipped, but the later rows still use their sale
			// list index as name, so CrystalBuySelect still maps to the right entry.
			if (Info == null)
			{
				Debug.LogError("StoneSaleList == null");
				continue;
			}

			obj = (GameObject)Instantiate(m_CrystalMenuItem);

			obj.SetActive(true);
			obj.transform.parent = m_CrystalMenuGrid.gameObject.transform;
			obj.transform.localScale = new Vector3(1, 1, 1);
			obj.name = i.ToString();

			Item = obj.FindDeep("Item").GetComponent<UILabel>();
			Item.text = Info.title;

			Item = obj.FindDeep("Money").GetComponent<UILabel>();
			Item.text = Info.price;

			// 購入回数
			if (Store.GetStoneSaleListData(i).buy_limit > 0) {
				CanBuyNum = Store.GetStoneSaleListData(i).buy_limit - Store.GetStoneSaleListData(i).buy_num;
				LimitLabel = obj.FindDeep("Limit").GetComponent<UILabel> ();
				LimitLabel.text = "あと" + CanBuyNum + "回購入可能";
				LimitLabel.gameObject.SetActive (true);
				if (CanBuyNum <= 0) {
					obj.FindDeep ("Icon_No").SetActive (true);
				}
			}

			// アイコン
			Icon = obj.FindDeep ("Icon").GetComponent<UISprite> ();
			// Takes the atlas whose resource ID matches; with no match the icon keeps the
			// template's atlas.
			for (int j = 0; j < m_ThumAtlasNum.Count; j++)
			{
				if (m_ThumAtlasNum[j] == Store.GetStoneSaleListData(i).resource_id)
				{
					Icon.atlas = m_ThumAtlas[j];
					Icon.spriteName = Store.GetStoneSaleListData(i).sprite_name;
				}
			}

			m_CrystalMenuObj.Add(obj);
		}

		///////////////////////////////////////////
		// 隠しメニュー
		m_CrystalMenuLegal.transform.parent = m_CrystalMenuGrid.gameObject.transform;
		m_CrystalMenuLegal.transform.localScale = new Vector3(1, 1, 1);
		m_CrystalMenuInfo.transform.parent = m_CrystalMenuGrid.gameObject.transform;
		m_CrystalMenuInfo.transform.localScale = new Vector3(1, 1, 1);
		//---
		///////////////////////////////////////////

		m_CrystalMenuGrid.Reposition();
	}

	/// <summary>
	/// Purchase after the confirm dialog's OK: Request(11) with the chosen store ID, then
	/// StartPurchase if the server returned no status codes, then a result dialog.
	/// </summary>
	bool FuncCrystalBuy()
	{
		switch (m_iSubProgress)
		{
			case 0:
				// ポップアップ待ち
				if (!m_PopupWindow.IsEndAnimation()) { break; }
				// Waits for the popup's close animation before sending.
				GetComponent<CShopNetwork>().SetMstStoneStoreID(CMonoSingleton<CParamManager>.Instance.m_ShopParam.GetStoneSaleListData(m_iSelectMenu).mst_stone_store_id);
				GetComponent<CShopNetwork>().Request(11);
				m_iSubProgress++;
				break;

			case 1:
				// エラーチェック
				if (GetComponent<CShopNetwork>().GetStatusCodes().Count > 0)
				{
					SetCtrlStop(false);
					CMonoSingleton<CParamManager>.Instance.m_LocalParam.BackButtonStop = false;
					m_Progress = ePROG.eMAIN;
					return true;
				}
				// ステータスをクリア
				GetComponent<CShopNetwork>().GetStatusCodes().Clear();
				// 要求送信
				GetComponent<CShopBilling>().StartPurchase(m_iSelectMenu);

				m_iSubProgress++;
				break;

			// Reached after billing finishes, because Update pauses while CShopBilling.isWait is
			// true.
			case 2:
				SetCtrlStop(false);
				CMonoSingleton<CParamManager>.Instance.m_LocalParam.BackButtonStop = false;
				m_Progress = ePROG.eMAIN;
				// The failure dialog is only for billing errors; with network status codes the
				// method returns to eMAIN without a dialog.
				if (GetComponent<CShopNetwork>().GetStatusCodes().Count == 0)
				{
					// ネットワークエラーがない場合
					if (GetComponent<CShopBilling>().GetError() == CShopBilling.eERROR.eNONE)
					{
						// 購入処理正常終了
						DialogStart(eDIALOG_TYPE.eSTONE_BUY_SUCCESS);
					}
					else
					{
						// 購入処理失敗
						DialogStart(eDIALOG_TYPE.eSTONE_BUY_FAILURE);
					}
				}
				return true;
		}

		return false;
	}

	/// <summary>
	/// Common shelf expansion: block input, send Request(2), wait for the animations, then show the
	/// success dialog if no status codes came back; otherwise return to eMAIN with no dialog.
	/// </summary>
	bool FuncCommonShelfAdd()
	{
		switch (m_iSubProgress)
		{
			case 0:
				SetCtrlStop(true);
				m_iSubProgress++;
				break;

			case 1:
				GetComponent<CShopNetwork>().Request(2);
				m_iSubProgress++;
				break;

			case 2:
				if (!IsEndAnimation()){ break; }
				SetCtrlStop(false);

				m_Progress = ePROG.eMAIN;
				if (GetComponent<CShopNetwork>().GetStatusCodes().Count == 0)
				{
					DialogStart(eDIALOG_TYPE.eCOM_SHELF_SUCCESS);
				}
				return true;
		}

		return false;
	}

	/// <summary>
	/// Same pattern as FuncCommonShelfAdd using Request(1), with the main character ID set on the
	/// network component before the request.
	/// </summary>
	bool FuncCharaShelfAdd()
	{
		CAsGetNowPlayerStatusAll Player = CMonoSingleton<CParamManager>.Instance.m_PlayerParam.GetPlayerParam();

		switch (m_iSubProgress)
		{
			case 0:
				SetCtrlStop(true);
				m_iSubProgress++;
				break;

			case 1:
				GetComponent<CShopNetwork>().SetExpandClosetCharacterID(Player.usr_character_id_main);
				GetComponent<CShopNetwork>().Request(1);
				m_iSubProgress++;
				break;

			case 2:
				if (!IsEndAnimation()){ break; }

				SetCtrlStop(false);
				m_Progress = ePROG.eMAIN;
				if (GetComponent<CShopNetwork>().GetStatusCodes().Count == 0)
				{
					DialogStart(eDIALOG_TYPE.eCHARA_SHELF_SUCCESS);
				}
				return true;
		}

		return false;
	}

	/// <summary>
	/// Stamina recovery: Request(3) with the character and m_iGenkiStoneUse, then Request(4) if
	/// there are no status codes, then an idol status refresh, a class-dependent voice and the
	/// success dialog.
	/// </summary>
	bool FuncStaminaHeal()
	{
		CAsGetNowPlayerStatusAll Player = CMonoSingleton<CParamManager>.Instance.m_PlayerParam.GetPlayerParam();

		switch (m_iSubProgress)
		{
			case 0:
				SetCtrlStop(true);
				m_iSubProgress++;
				break;

			case 1:				
				GetComponent<CShopNetwork>().SetHealStaminaCharacterID(Player.usr_character_id_main);
				GetComponent<CShopNetwork>().SetHealStaminaUseStone(m_iGenkiStoneUse);
				GetComponent<CShopNetwork>().Request(3);
				m_iSubProgress++;
				break;

			case 2:
				// Status codes from Request(3) end the flow in eMAIN with no dialog, and
				// Request(4) is not sent.
				if(GetComponent<CShopNetwork>().GetStatusCodes().Count > 0)
				{
					SetCtrlStop(false);
					m_Progress = ePROG.eMAIN;
				}
				else
				{
					GetComponent<CShopNetwork>().Request(4);
					m_iSubProgress++;
				}
				break;

			case 3:
				if (!IsEndAnimation()){ break; }

				SetCtrlStop(false);
				m_Progress = ePROG.eMAIN;

				// イドルステータスの更新がめんどいのでAPIで更新しておく
				CMonoSingleton<CIdoleStatus>.Instance.SetNow();

				// ゲンキ！ボイス
				CAsGetMyCharacter IdolStatus = CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetSelectIdolParam();

				// Pack comes from the row for this character; GetStaminaHealVoiceParam falls back
				// to the first row when none matches.
				int VoiceID = GetStaminaHealVoiceParam(IdolStatus.mst_character_id).Pack;

				// Class IDs 1, 2 and 3 pick ClassS, ClassC and ClassK; any other class leaves 0.
				int VoiceClass = 0;
				if (IdolStatus.mst_class_id == 1)
				{
					// スーパースター
					VoiceClass = GetStaminaHealVoiceParam(IdolStatus.mst_character_id).ClassS;
				}
				else if (IdolStatus.mst_class_id == 2)
				{
					// ドリームスター
					VoiceClass = GetStaminaHealVoiceParam(IdolStatus.mst_character_id).ClassC;
				}
				else if (IdolStatus.mst_class_id == 3)
				{
					// チャレンジャー
					VoiceClass = GetStaminaHealVoiceParam(IdolStatus.mst_character_id).ClassK;
				}
				CMonoSingleton<CSoundManager>.Instance.Play(CSoundManager.eSoundType.eST_VOICE, VoiceID, VoiceClass , false, 0);

				DialogStart(eDIALOG_TYPE.eGENKI_SUCCESS);
				return true;
		}

		return false;
	}

	/// <summary>
	/// Opens an item store entry: after the animations it sends Request(9), then for type 0 builds
	/// and shows the list panel; any other type returns to eMAIN without a panel.
	/// </summary>
	bool FuncItemBuyInit()
	{
		switch (m_iSubProgress)
		{
			case 0:
				m_iSubProgress++;
				break;

			case 1:
				if (!IsEndAnimation()) { break; }
				GetComponent<CShopNetwork>().Request(9);
				m_iSubProgress++;
				break;

			case 2:
				if (!IsEndAnimation()) { break; }
				
				CAsGetItemStoreList ItemBuy = CMonoSingleton<CParamManager>.Instance.m_ShopParam.GetItemStoreListData(m_iSelectItemBuy);

				// MainToExtraBuy handles type 1 itself, so this check sees type 0 or another
				// value.
				if (ItemBuy.type == 0)
				{
					CreateItemMenu();
					m_ItemBuy.PlayAnimation(true);
					if (((CShopCreateParam)m_CreateParam).m_iBackSceneID == kIDOL_SHELF_ADD) {
						PlayAnimationBackButton (true);
					}
				}
				else
				{
					SetCtrlStop(false);
					m_Progress = ePROG.eMAIN;
					return true;
				}
				m_iSubProgress++;
				break;

			case 3:
				if (!IsEndAnimation()){ break; }
				SetCtrlStop(false);
				
				m_Progress = ePROG.eMAIN;
				m_SceneID = eSCENE.eITEM_BUY;
				return true;
		}

		return false;
	}

	/// <summary>
	/// Rebuilds the item list panel for m_iSelectItemBuy: a title sprite from the store entry, then
	/// one row per item_buy_list entry showing its stone price, remaining buys and icon.
	/// </summary>
	void CreateItemMenu()
	{
		if (m_ItemMenuObj.Count > 0)
		{
			for (int i = 0; i < m_ItemMenuObj.Count; i++)
			{
				m_ItemMenuObj[i].transform.parent = null;
				m_ItemMenuObj[i].SetActive(false);
				DestroyImmediate(m_ItemMenuObj[i]);
			}
			m_ItemMenuObj.Clear();
		}

		CAsGetItemStoreList Item = CMonoSingleton<CParamManager>.Instance.m_ShopParam.GetItemStoreListData(m_iSelectItemBuy);
		CMstItemStore.CMstItemStoreData MstItem = GetMstItemStoreData(Item.mst_item_store_id);

		// タイトル
		UISprite Title = m_ItemBuy.gameObject.FindDeep("Title").GetComponent<UISprite>();
		for (int i = 0; i < m_ThumAtlasNum.Count; i++)
		{
			if (m_ThumAtlasNum[i] == MstItem.resource_id)
			{
				Title.atlas = m_ThumAtlas[i];
				Title.spriteName = MstItem.sprite_name;
				// MakePixelPerfect resizes the title to the new sprite's native size.
				Title.MakePixelPerfect();
			}
		}

		// アイテム購入
		UILabel ItemName;
		CAsGetItemBuyList ItemData;
		CMstItemBuy.CMstItemBuyData MstItemBuy;
		int MaxData = Item.item_buy_list.Length;
		for (int i = 0; i < MaxData; i++)
		{
			GameObject obj = (GameObject)Instantiate(m_ItemMenuItem);

			obj.SetActive(true);
			obj.transform.parent = m_ItemMenuGrid.gameObject.transform;
			obj.transform.localScale = new Vector3(1, 1, 1);
			// The row name is the item_buy_list index, which ExtraBuySelect parses into
			// m_iSelectMenu.
			obj.name = i.ToString();

			ItemData = Item.item_buy_list[i];
			MstItemBuy = GetMstItemBuyData (ItemData.mst_item_buy_id);

			ItemName = obj.FindDeep("Item").GetComponent<UILabel>();
			ItemName.text = MstItemBuy.name;

			ItemName = obj.FindDeep("Money").GetComponent<UILabel>();
			// Example: stone_num 5 shows kSTONE_NAME followed by 5個.
			ItemName.text = CDefine.kSTONE_NAME + MstItemBuy.stone_num + "個";

			// 購入回数
			if(ItemData.buy_limit > 0){
				// Example: limit 3 with 3 bought gives 0, which also shows Icon_No.
				int iLimit = ItemData.buy_limit - ItemData.buy_num;
				ItemName = obj.FindDeep("Limit").GetComponent<UILabel>();
				ItemName.text = "あと" + iLimit + "回購入可能";
				ItemName.gameObject.SetActive (true);
				if(iLimit <= 0){
					obj.FindDeep ("Icon_No").SetActive (true);
				}
			}

			Title = obj.FindDeep("Icon").GetComponent<UISprite>();
			for (int j = 0; j < m_ThumAtlasNum.Count; j++)
			{
				if (m_ThumAtlasNum[j] == ItemData.resource_id)
				{
					Title.atlas = m_ThumAtlas[j];
					Title.spriteName = ItemData.sprite_name;
				}
			}

			m_ItemMenuObj.Add(obj);
		}

		m_ItemMenuGrid.Reposition();
	}

	/// <summary>
	/// Buys the selected item_buy_list entry: Request(7) with its mst_item_buy_id, then after the
	/// animations the success dialog if no status codes came back.
	/// </summary>
	bool FuncItemBuy()
	{
		switch (m_iSubProgress)
		{
			case 0:
				SetCtrlStop(true);
				m_iSubProgress++;
				break;

			case 1:
				GetComponent<CShopNetwork>().SetMstItemStoreID(CMonoSingleton<CParamManager>.Instance.m_ShopParam.GetItemStoreListData(m_iSelectItemBuy).item_buy_list[m_iSelectMenu].mst_item_buy_id);
				GetComponent<CShopNetwork>().Request(7);
				m_iSubProgress++;
				break;

			case 2:
				if (!IsEndAnimation()){ break; }
				m_Progress = ePROG.eMAIN;
				// On status codes input is released and no dialog is shown.
				if (GetComponent<CShopNetwork>().GetStatusCodes().Count > 0)
				{
					SetCtrlStop(false);
					if (GetComponent<CShopNetwork>().GetStatusCodes()[0] == 30100)
					{
						// do nothing
					}
				}
				else
				{
					// DialogStart blocks input itself, so on this path input stays blocked until
					// the popup has opened.
					DialogStart(eDIALOG_TYPE.eITEM_BUY_SUCCESS);
				}
				return true;
		}

		return false;
	}

	/// <summary>
	/// メインからスタークリスタル購入選択
	/// </summary>
	public void MainToStartCrystalBuy()
	{
		// Starts a crystal purchase by showing the year-check panel; YearCheckSelect continues the
		// flow.
		m_YearCheck.PlayAnimation (true);
	}
	
	/// <summary>
	/// メインから共用衣装棚選択
	/// </summary>
	public void MainToShelfBuy()
	{
		m_Main.PlayAnimation(false);
		m_ShelfBuy.PlayAnimation(true);
		if (((CShopCreateParam)m_CreateParam).m_iBackSceneID == kIDOL_SHELF_ADD) {
			PlayAnimationBackButton (true);
		}
		// From here the back button returns to the main panel.
		m_SceneID = eSCENE.eSHELF_BUY;
	}

	/// <summary>
	/// メインからアイテム購入選択
	/// </summary>
	public void MainToExtraBuy(GameObject a_Obj)
	{
		// The row name set in CreateMainMenu is the store list index; int.Parse throws on any
		// other name.
		m_iSelectItemBuy = int.Parse(a_Obj.name);
		CAsGetItemStoreList Item = CMonoSingleton<CParamManager>.Instance.m_ShopParam.GetItemStoreListData(m_iSelectItemBuy);

		// Type 1 buys item_buy_list[0] straight from the main menu through a popup; other types
		// open the list panel through eITEM_BUY_INIT.
		if (Item.type == 1)
		{
			// GetDialogText reads item_buy_list[m_iSelectMenu], so it must be 0 for this direct
			// purchase.
			m_iSelectMenu = 0;

			//必要なスタークリスタルが足りない
			if(Item.item_buy_list == null)
			{
				Debug.LogError ("item_buy_list[0] == NULL");
				return;
			}
			CAsGetItemBuyList ItemData = Item.item_buy_list[0];

			CMstItemBuy.CMstItemBuyData MstItemBuy = GetMstItemBuyData(ItemData.mst_item_buy_id);
			// Stones are checked before the buy count. Example: cost 5 with 3 stones gives
			// eITEM_BUY_ERROR; enough stones with limit 3 and 3 bought gives eITEM_BUY_LIMITOVER.
			if(MstItemBuy.stone_num > CMonoSingleton<CParamManager>.Instance.m_PlayerParam.GetAllStarStoneNum())
			{
				DialogStart(eDIALOG_TYPE.eITEM_BUY_ERROR);
			}
			else if(ItemData.buy_limit - ItemData.buy_num > 0)
			{
				DialogStart(eDIALOG_TYPE.eITEM_BUY);
			}
			else
			{
				DialogStart(eDIALOG_TYPE.eITEM_BUY_LIMITOVER);
			}

		}
		else
		{
			m_Main.PlayAnimation(false);
			m_Progress = ePROG.eITEM_BUY_INIT;
		}
	}

	/// <summary>
	/// 年齢確認選択
	/// </summary>
	public void YearCheckSelect(GameObject a_Obj)
	{
		// An unknown name logs an error and falls back to the first band.
		switch (a_Obj.name)
		{
			case "YearType1": m_iYearSelect = 0; break;
			case "YearType2": m_iYearSelect = 1; break;
			case "YearType3": m_iYearSelect = 2; break;
			default: Debug.LogError("Error: YearCheckError"); m_iYearSelect = 0; break;
		}

		// Update picks up the new state on the next frame.
		m_Progress = ePROG.eYEAR_LIMIT_CHECK;
	}

	/// <summary>
	/// 年齢確認キャンセル
	/// </summary>
	public void YearCheckCancel()
	{
		m_YearCheck.PlayAnimation(false);
	}

	/// <summary>
	/// クリスタル購入選択
	/// </summary>
	public void CrystalBuySelect(GameObject a_ItemObj)
	{
		// Uses the same index convention as the row names set in CreateCrystalMenu.
		m_iSelectMenu = int.Parse(a_ItemObj.name);

		CAsGetStoneSaleList tmpCrystalData = CMonoSingleton<CParamManager>.Instance.m_ShopParam.GetStoneSaleListData (m_iSelectMenu);

		bool isCanBuy = true;
		// A limited entry is refused only when its remaining buys equal exactly 0; a buy_limit of
		// 0 never blocks.
		if (tmpCrystalData.buy_limit > 0 && ((tmpCrystalData.buy_limit - tmpCrystalData.buy_num) == 0)) {
			isCanBuy = false;
		}

		if (isCanBuy) {
			CMonoSingleton<CSoundManager>.Instance.Play (CSoundManager.eSoundType.eST_SE, 8, 2, false, 0);

			// The price comes from the master row matching product_id, or from the first row when
			// none matches.
			int BuyPrice = GetMstStoneStoreData (tmpCrystalData.product_id).price;
			

			// The price is added to this month's total before comparing, so a purchase that would
			// reach the limit gets eYEAR_WARN_AFTER.
			if (CheckYearLimit (BuyPrice)){
				DialogStart (eDIALOG_TYPE.eSTONE_BUY);
			}else{
				DialogStart (eDIALOG_TYPE.eYEAR_WARN_AFTER);
			}
		} else {
			CMonoSingleton<CSoundManager>.Instance.Play (CSoundManager.eSoundType.eST_SE, 7, 5, false, 0);
		}
	}

	/// <summary>
	/// クリスタル購入からAOS選択
	/// </summary>
	public void CrystalBuyToAOS()
	{
		// The AOS panel replaces the crystal panel; TouchBackButton brings the crystal panel back.
		m_CrystalBuy.PlayAnimation(false);
		PlayAnimationAOS(true);
		m_SceneID = eSCENE.eAOS;
	}

	/// <summary>
	/// クリスタル購入からASCT選択
	/// </summary>
	public void CrystalBuyToASCT()
	{
		// The ASCT panel replaces the crystal panel in the same way.
		m_CrystalBuy.PlayAnimation(false);
		PlayAnimationASCT(true);
		m_SceneID = eSCENE.eASCT;
	}

	public void GenkiDrinkUseIn()
	{
		// Ignored outside eMAIN, so the panel cannot open over a running flow.
		if (m_Progress != ePROG.eMAIN) { return; }

		CAsGetNowPlayerStatusAll Player = CMonoSingleton<CParamManager>.Instance.m_PlayerParam.GetPlayerParam();
		int AllStone = CMonoSingleton<CParamManager>.Instance.m_PlayerParam.GetAllStarStoneNum();

		m_GenkiCheckDrink.text = Player.drink_num.ToString();
		m_GenkiCheckStone.text = AllStone.ToString();
		m_GenkiCheck.PlayAnimation(true);
	}

	public void GenkiDrinkUseOut()
	{
		// Closing runs as a coroutine so that input stays blocked until the panel's animation
		// ends.
		StartCoroutine (GenkiDialogEnd ());

	}

	/// <summary>
	/// Keeps input blocked until the stamina panel reports true from IsEndAnimation after
	/// closing.
	/// </summary>
	IEnumerator GenkiDialogEnd(){
		SetCtrlStop(true);
		m_GenkiCheck.PlayAnimation (false);
		while (!m_GenkiCheck.IsEndAnimation ()) {
			yield return null;
		}
		SetCtrlStop (false);
	}

	public void GetnkiDrinkUseDrink()
	{
		CAsGetNowPlayerStatusAll Player = CMonoSingleton<CParamManager>.Instance.m_PlayerParam.GetPlayerParam();
		eDIALOG_TYPE DialogType;

		// Example: drink_num 0 against kGENKI_ITEM_USE 1 gives the shortage dialog, which has only
		// an OK button.
		if (Player.drink_num >= kGENKI_ITEM_USE)
		{
			DialogType = eDIALOG_TYPE.eGENKI_DRINK_USE;
		}
		else
		{
			DialogType = eDIALOG_TYPE.eGENKI_DRINK_ERROR;
		}

		// The stamina panel closes without waiting; DialogStart still opens the popup at once if
		// m_Progress is eMAIN.
		m_GenkiCheck.PlayAnimation(false);
		DialogStart(DialogType);

	}

	public void GetnkiDrinkUseStone()
	{
		int iAllStone = CMonoSingleton<CParamManager>.Instance.m_PlayerParam.GetAllStarStoneNum();

		eDIALOG_TYPE DialogType;

		// Example: 0 stones gives eGENKI_STONE_ERROR, whose OK leads to the year-check panel.
		if (iAllStone >= kGENKI_STONE_USE)
		{
			DialogType = eDIALOG_TYPE.eGENKI_STONE_USE;
		}
		else
		{
			DialogType = eDIALOG_TYPE.eGENKI_STONE_ERROR;
		}

		m_GenkiCheck.PlayAnimation(false);
		DialogStart(DialogType);
	}

	/// <summary>
	/// 共用衣装棚拡張選択
	/// </summary>
	public void CommonShelfIn()
	{
		if (m_Progress != ePROG.eMAIN) { return; }

		int iAllStone = CMonoSingleton<CParamManager>.Instance.m_PlayerParam.GetAllStarStoneNum();

		eDIALOG_TYPE DialogType;
		// Compares the total from GetAllStarStoneNum with kCOM_SHELF_USE; OK on the shortage
		// dialog leads to the crystal purchase.
		if (iAllStone >= kCOM_SHELF_USE) {
			DialogType = eDIALOG_TYPE.eCOM_SHELF_ADD;
		} else {
			DialogType = eDIALOG_TYPE.eCOM_SHELF_ERROR;
		}

		DialogStart(DialogType);
	}

	/// <summary>
	/// 個別衣装棚拡張選択
	/// </summary>
	public void IdleShelfIn()
	{
		if (m_Progress != ePROG.eMAIN) { return; }

		int iAllStone = CMonoSingleton<CParamManager>.Instance.m_PlayerParam.GetAllStarStoneNum();

		eDIALOG_TYPE DialogType;

		// Same check against kIDOL_SHELF_USE for the idol's own shelf.
		if (iAllStone >= kIDOL_SHELF_USE)
		{
			DialogType = eDIALOG_TYPE.eCHARA_SHELF_ADD;
		}
		else
		{
			DialogType = eDIALOG_TYPE.eCHARA_SHELF_ERROR;
		}

		DialogStart(DialogType);
	}

	public void ExtraBuySelect(GameObject a_ItemObj)
	{
		// m_iSelectMenu becomes the item_buy_list index taken from the row name.
		m_iSelectMenu = int.Parse(a_ItemObj.name);
		CAsGetItemStoreList Item = CMonoSingleton<CParamManager>.Instance.m_ShopParam.GetItemStoreListData(m_iSelectItemBuy);
		CAsGetItemBuyList ItemData = Item.item_buy_list[m_iSelectMenu];
		CMstItemBuy.CMstItemBuyData MstItemBuy = GetMstItemBuyData(ItemData.mst_item_buy_id);

		// スタークリスタルを購入できる
		bool isCanBuy = true;

		// A buy_limit of 0 never blocks; a positive limit blocks once buy_num reaches it, which
		// plays a different sound and opens no dialog.
		if (ItemData.buy_limit > 0 && ((ItemData.buy_limit - ItemData.buy_num) <= 0)) {
			isCanBuy = false;
		}
		
		if (isCanBuy) {
			CMonoSingleton<CSoundManager>.Instance.Play (CSoundManager.eSoundType.eST_SE, 8, 2, false, 0);

			// Example: 4 stones against a cost of 5 gives eITEM_BUY_ERROR.
			if (CMonoSingleton<CParamManager>.Instance.m_PlayerParam.GetAllStarStoneNum() >= MstItemBuy.stone_num) {
				DialogStart (eDIALOG_TYPE.eITEM_BUY);
			} else {
				DialogStart (eDIALOG_TYPE.eITEM_BUY_ERROR);
			}
		} else {
			CMonoSingleton<CSoundManager>.Instance.Play (CSoundManager.eSoundType.eST_SE, 7, 5, false, 0);
		}
	}

	/// <summary>
	/// Opens the popup for a dialog type: stores the type, builds text and button layout from it,
	/// and moves to ePOPUP. Calls outside eMAIN are dropped, so Func methods set eMAIN before
	/// calling this.
	/// </summary>
	void DialogStart(eDIALOG_TYPE a_DialogType)
	{
		if (m_Progress != ePROG.eMAIN) { return; }

		SetCtrlStop(true);
		// Stored before GetDialogText and GetDialogType, which both read it.
		m_iDialogType = (int)a_DialogType;
		m_PopupWindow.Create(GetDialogText(), GetDialogType());
		m_PopupWindow.PlayViewAnimation(true);
		m_Progress = ePROG.ePOPUP;

	}

	/// <summary>
	/// Builds the popup text for m_iDialogType from kDIALOG_TEXT, filling placeholders from player,
	/// idol, billing and item data; types without placeholders return the table text unchanged.
	/// </summary>
	string GetDialogText()
	{
		CAsGetNowPlayerStatusAll Player = CMonoSingleton<CParamManager>.Instance.m_PlayerParam.GetPlayerParam();
		CAsGetMyCharacter IdolStatus = CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetSelectIdolParam();
		int iAllStone = CMonoSingleton<CParamManager>.Instance.m_PlayerParam.GetAllStarStoneNum();

		CAsGetItemStoreList ItemBuy;
		CAsGetItemBuyList ItemData;
		CMstItemBuy.CMstItemBuyData MstItemBuy;
		GoogleSkuInfo StoneData;
		string strDialogText = string.Empty;

		// Values of eMAX and above have no table text; eMAX gets a fixed message below.
		if (m_iDialogType < (int)eDIALOG_TYPE.eMAX)
		{
			strDialogText = kDIALOG_TEXT[m_iDialogType];
		}

		switch ((eDIALOG_TYPE)m_iDialogType)
		{
			case eDIALOG_TYPE.eSTONE_BUY:
				StoneData = GetComponent<CShopBilling>().GetProductData(CMonoSingleton<CParamManager>.Instance.m_ShopParam.GetStoneSaleListData(m_iSelectMenu).product_id);
				// The title and price come from the billing product for the selected sale entry.
				strDialogText = string.Format(strDialogText, CDefine.kSTONE_NAME, StoneData.title, StoneData.price);
				break;
			case eDIALOG_TYPE.eSTONE_BUY_SUCCESS:
				break;
			case eDIALOG_TYPE.eSTONE_BUY_FAILURE:
				break;
			case eDIALOG_TYPE.eGENKI_DRINK_USE:
				// The literal 1 here and in the shelf cases is the count shown; it does not read
				// the k..._USE constants.
				strDialogText = string.Format(strDialogText, CDefine.kSTAMINA_ITEM_NAME, 1, IdolStatus.last_name, IdolStatus.first_name, Player.drink_num);
				break;
			case eDIALOG_TYPE.eGENKI_STONE_USE:
				strDialogText = string.Format(strDialogText, CDefine.kSTONE_NAME, 1, IdolStatus.last_name, IdolStatus.first_name, iAllStone);
				break;
			case eDIALOG_TYPE.eGENKI_ERROR:
				break;
			case eDIALOG_TYPE.eGENKI_SUCCESS:
				break;
			case eDIALOG_TYPE.eCOM_SHELF_ADD:
				// Example: max_common_closet 20 shows 20 → 25, with kCOM_SHELF_ADD at 5.
				strDialogText = string.Format(strDialogText, CDefine.kSTONE_NAME, 1, kCOM_SHELF_ADD, Player.max_common_closet, Player.max_common_closet + kCOM_SHELF_ADD, iAllStone);
				break;
			case eDIALOG_TYPE.eCOM_SHELF_ERROR:
				strDialogText = string.Format(strDialogText, CDefine.kSTONE_NAME, 1);
				break;
			case eDIALOG_TYPE.eCOM_SHELF_SUCCESS:
				break;
			case eDIALOG_TYPE.eCHARA_SHELF_ADD:
				// Example: max_closet 30 shows 30 → 40, with kIDOL_SHELF_ADD at 10.
				strDialogText = string.Format(strDialogText, CDefine.kSTONE_NAME, 1, IdolStatus.last_name, IdolStatus.first_name, kIDOL_SHELF_ADD, IdolStatus.max_closet, IdolStatus.max_closet + kIDOL_SHELF_ADD, iAllStone);
				break;
			case eDIALOG_TYPE.eCHARA_SHELF_ERROR:
				strDialogText = string.Format(strDialogText, CDefine.kSTONE_NAME, 1);
				break;
			case eDIALOG_TYPE.eCHARA_SHELF_SUCCESS:
				strDialogText = string.Format(strDialogText, IdolStatus.last_name, IdolStatus.first_name);
				break;
			case eDIALOG_TYPE.eITEM_BUY:
				ItemBuy = CMonoSingleton<CParamManager>.Instance.m_ShopParam.GetItemStoreListData(m_iSelectItemBuy);
				ItemData = ItemBuy.item_buy_list[m_iSelectMenu];
				MstItemBuy = GetMstItemBuyData(ItemData.mst_item_buy_id);
				// Example: limit 3 with 1 bought shows 3 as the cap and 2 remaining.
				strDialogText = string.Format(strDialogText, CDefine.kSTONE_NAME, MstItemBuy.stone_num, MstItemBuy.name, iAllStone, ItemData.buy_limit, ItemData.buy_limit - ItemData.buy_num);
				break;
			case eDIALOG_TYPE.eITEM_BUY_SUCCESS:
				ItemBuy = CMonoSingleton<CParamManager>.Instance.m_ShopParam.GetItemStoreListData(m_iSelectItemBuy);
				ItemData = ItemBuy.item_buy_list[m_iSelectMenu];
				MstItemBuy = GetMstItemBuyData(ItemData.mst_item_buy_id);
				strDialogText = string.Format(strDialogText, MstItemBuy.name);
				break;
			case eDIALOG_TYPE.eITEM_BUY_FAILURE:
				ItemBuy = CMonoSingleton<CParamManager>.Instance.m_ShopParam.GetItemStoreListData(m_iSelectItemBuy);
				ItemData = ItemBuy.item_buy_list[m_iSelectMenu];
				MstItemBuy = GetMstItemBuyData(ItemData.mst_item_buy_id);
				strDialogText = string.Format(strDialogText, MstItemBuy.name, 9999);
				break;
			case eDIALOG_TYPE.eITEM_BUY_ERROR:
				ItemBuy = CMonoSingleton<CParamManager>.Instance.m_ShopParam.GetItemStoreListData(m_iSelectItemBuy);
				ItemData = ItemBuy.item_buy_list[m_iSelectMenu];
				MstItemBuy = GetMstItemBuyData(ItemData.mst_item_buy_id);
				strDialogText = string.Format(strDialogText, MstItemBuy.name, CDefine.kSTONE_NAME);
				break;
			case eDIALOG_TYPE.eYEAR_WARN_BEFORE:
				strDialogText = string.Format(strDialogText, CDefine.kSTONE_NAME);
				break;
			case eDIALOG_TYPE.eYEAR_WARN_AFTER:
				// Remaining allowance, floored at 0: limit 5000 with 4200 spent shows 800; with
				// 6000 spent it shows 0.
				int LimitVal = GetYearCheckParam(m_iYearSelect).Limit - CMonoSingleton<CParamManager>.Instance.m_ShopParam.GetAmoutThisMonthData().amount;
				if(LimitVal < 0){ LimitVal = 0; }
				strDialogText = string.Format(strDialogText, CDefine.kSTONE_NAME, LimitVal);
				break;
			case eDIALOG_TYPE.eITEM_BUY_LIMITOVER:
				ItemBuy = CMonoSingleton<CParamManager>.Instance.m_ShopParam.GetItemStoreListData(m_iSelectItemBuy);
				ItemData = ItemBuy.item_buy_list[m_iSelectMenu];
				MstItemBuy = GetMstItemBuyData(ItemData.mst_item_buy_id);
				strDialogText = string.Format(strDialogText, MstItemBuy.name, ItemData.buy_limit);
				break;
			case eDIALOG_TYPE.eGENKI_DRINK_ERROR:
				strDialogText = string.Format(strDialogText, CDefine.kSTAMINA_ITEM_NAME);
				break;
			case eDIALOG_TYPE.eGENKI_STONE_ERROR :
				strDialogText = string.Format(strDialogText, CDefine.kSTONE_NAME);
				break;
			case eDIALOG_TYPE.eMAX:
				// eMAX is also the value of eBILLING_NONE.
				strDialogText = "スタークリスタルの購入を\nご利用いただけません。\n\nデバイスの設定をご確認のうえ\n再度お試しください。";
				break;
		}

		return strDialogText;
	}

	/// <summary>
	/// Button layout for m_iDialogType: the table entry below eMAX, OK for eMAX, and OK as the
	/// default for any higher value.
	/// </summary>
	CPopup.ePOPUP_TYPE GetDialogType()
	{
		CPopup.ePOPUP_TYPE PopupType = CPopup.ePOPUP_TYPE.ePOPUP_TYPE_OK;

		if (m_iDialogType < (int)eDIALOG_TYPE.eMAX)
		{
			PopupType = kDIALOG_TYPE[m_iDialogType];
		}
		else if (m_iDialogType == (int) eDIALOG_TYPE.eMAX)
		{
			PopupType = CPopup.ePOPUP_TYPE.ePOPUP_TYPE_OK;
		}

		return PopupType;
	}

	/// <summary>
	/// True when the chosen band has no limit, or when this month's total plus a_BuyPrice stays
	/// strictly below the limit. Example: limit 5000 with 4000 spent: price 500 passes, while price
	/// 1000 gives exactly 5000 and fails.
	/// </summary>
	bool CheckYearLimit(int a_BuyPrice = 0)
	{
		// 年齢確認チェック
		if (GetYearCheckParam(m_iYearSelect).Limit == 0)
		{
			// チェックなしなのでOK
			return true;
		}

		int MonthBuyPrice = CMonoSingleton<CParamManager> .Instance.m_ShopParam.GetAmoutThisMonthData().amount;
		int UserLimit = GetYearCheckParam(m_iYearSelect).Limit;

		if (MonthBuyPrice + a_BuyPrice < UserLimit)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// True only when every HUD element and every shop panel except m_GenkiCheck has finished
	/// animating; the states poll this before moving on.
	/// </summary>
	bool IsEndAnimation()
	{
		if (!CMonoSingleton<CCommonMenu>.Instance.IsEndAnimation()) { return false; }
		if (!CMonoSingleton<CGenki>.Instance.IsEndAnimation()) { return false; }
		if (!CMonoSingleton<CIdoleStatus>.Instance.IsEndAnimation()) { return false; }
		if (!CMonoSingleton<CPlayerStatus>.Instance.IsEndAnimation()) { return false; }
		if (!CMonoSingleton<CBackButtonView> .Instance.IsEndAnimation()) { return false; }
		if (!m_Main.IsEndAnimation()) { return false; }
		if (!m_CrystalBuy.IsEndAnimation()) { return false; }
		if (!m_ShelfBuy.IsEndAnimation()) { return false; }
		if (!m_ItemBuy.IsEndAnimation()) { return false; }
		if (!m_YearCheck.IsEndAnimation()) { return false; }
		if (!m_AOS.IsEndAnimation()) { return false; }
		if (!m_ASCT.IsEndAnimation()) { return false; }

		return true;
	}

	void SetCtrlStop(bool a_bStop)
	{
		m_CtrlStop.SetActive(a_bStop);
	}

	/// <summary>
	/// Shows or hides the AOS panel together with its web view. It does nothing when the panel is
	/// already in the requested state, so the repeated hides from eMAIN are harmless.
	/// </summary>
	void PlayAnimationAOS(bool a_bPlay)
	{
		if (m_AOS.IsDisp() == a_bPlay) {
			return;
		}
	
		CWebView webview = m_AOS.gameObject.FindDeep("WebView").GetComponent<CWebView>();
		// The web view is hidden before animating; when showing, it becomes visible only in the
		// completion callback, after the panel has moved in.
		webview.SetVisible(false);

		if (a_bPlay) {
			m_AOS.PlayAnimation(a_bPlay, () => {
				//アニメーション終了後に表示
				webview.SetVisible(a_bPlay);
			});
		} else {
			m_AOS.PlayAnimation(a_bPlay);
		}

		// Status HUD clicks are disabled while the panel is shown and re-enabled when it hides.
		CMonoSingleton<CIdoleStatus>.Instance.SetClickActive(!a_bPlay);
		CMonoSingleton<CPlayerStatus>.Instance.SetClickActive(!a_bPlay);
	}

	/// <summary>
	/// Same steps as PlayAnimationAOS, applied to the ASCT panel.
	/// </summary>
	void PlayAnimationASCT(bool a_bPlay)
	{
		if (m_ASCT.IsDisp() == a_bPlay) {
			return;
		}

		CWebView webview = m_ASCT.gameObject.FindDeep("WebView").GetComponent<CWebView>();
		webview.SetVisible(false);

		if (a_bPlay) {
			m_ASCT.PlayAnimation(a_bPlay, () => {
				//アニメーション終了後に表示
				webview.SetVisible(a_bPlay);
			});
		} else {
			m_ASCT.PlayAnimation(a_bPlay);
		}

		CMonoSingleton<CIdoleStatus>.Instance.SetClickActive(!a_bPlay);
		CMonoSingleton<CPlayerStatus>.Instance.SetClickActive(!a_bPlay);
	}

	void PlayAnimationBackButton(bool a_bPlay)
	{
		// Skipped when m_bVisible already matches, so the view animation is not replayed.
		if (CMonoSingleton<CBackButtonView>.Instance.m_bVisible == a_bPlay) {
			return;
		}
		CMonoSingleton<CBackButtonView>.Instance.PlayViewAnimation (a_bPlay);
	}

	/// <summary>
	/// Linear search by product_id. With no match it logs an error and returns the first row; an
	/// empty table throws IndexOutOfRangeException.
	/// </summary>
	CMstStoneStore.CMstStoneStoreData GetMstStoneStoreData(string a_ProductID)
	{
		int MaxData = m_MstStone.mst_stone_store.Length;
		for (int i = 0; i < MaxData; i++)
		{
			if (m_MstStone.mst_stone_store[i].product_id == a_ProductID)
			{
				return m_MstStone.mst_stone_store[i];
			}
		}

		Debug.LogError("Error:CMstStoneStoreData");
		return m_MstStone.mst_stone_store[0];
	}

	CMstItemStore.CMstItemStoreData GetMstItemStoreData(string a_mst_item_store_id)
	{
		// The string ID is parsed to int, and a non-numeric ID throws FormatException; with no
		// match it falls back to the first row like the other lookups.
		int ID = int.Parse(a_mst_item_store_id);
		int MaxData = m_MstItem.mst_item_store.Length;
		for (int i = 0; i < MaxData; i++)
		{
			if (m_MstItem.mst_item_store[i].id == ID)
			{
				return m_MstItem.mst_item_store[i];
			}
		}

		Debug.LogError("Error:CMstItemStoreData");
		return m_MstItem.mst_item_store[0];
	}

	CMstItemBuy.CMstItemBuyData GetMstItemBuyData(string a_mst_item_buy_id)
	{
		// Same parse-and-fallback rule for the item buy table.
		int ID = int.Parse(a_mst_item_buy_id);
		int MaxData = m_MstItemBuy.mst_item_buy.Length;
		for (int i = 0; i < MaxData; i++)
		{
			if (m_MstItemBuy.mst_item_buy[i].id == ID)
			{
				return m_MstItemBuy.mst_item_buy[i];
			}
		}

		Debug.LogError("Error:GetMstItemBuyData");
		return m_MstItemBuy.mst_item_buy[0];
	}

	/// <summary>
	/// Matches the ID field, so m_iYearSelect values 0 to 2 depend on the table using those IDs.
	/// </summary>
	CYearCheckParam.CYearCheckParamData GetYearCheckParam(int a_iID)
	{
		int MaxData = m_YearCheckParam.year_check_param.Length;
		for (int i = 0; i < MaxData; i++)
		{
			if (m_YearCheckParam.year_check_param[i].ID == a_iID)
			{
				return m_YearCheckParam.year_check_param[i];
			}
		}

		Debug.LogError("Error:CYearCheckParamData");
		return m_YearCheckParam.year_check_param[0];
	}

	/// <summary>
	/// Row for a character ID, or the first row when none matches.
	/// </summary>
	public CStaminaHealVoice.CStaminaHealVoiceData GetStaminaHealVoiceParam(int a_iChara)
	{
		int MaxData = m_TableStaminaHeal.stamina_heal_voice.Length;
		for (int i = 0; i < MaxData; i++)
		{
			if (m_TableStaminaHeal.stamina_heal_voice[i].Chara == a_iChara)
			{
				return m_TableStaminaHeal.stamina_heal_voice[i];
			}
		}

		Debug.LogError("Error:GetVoiceSampleParam() invalid CharaID.");
		return m_TableStaminaHeal.stamina_heal_voice[0];
	}

	/// <summary>
	/// BackButtonタッチイベント
	/// </summary>
	public void TouchBackButton(CBackButtonView a_Back)
	{
		// From the main panel it requests a return to the back scene; from a sub-panel it goes
		// back to main, and from AOS or ASCT back to the crystal panel.
		switch (m_SceneID)
		{
		case eSCENE.eMAIN:
			SetCtrlStop(true);
			// The eMAIN case in Update sees this value and starts the exit.
			m_iNextSceneID = ((CShopCreateParam)m_CreateParam).m_iBackSceneID;
				break;
		case eSCENE.eCRYSTAL_BUY:
			m_Main.PlayAnimation(true);
			m_CrystalBuy.PlayAnimation(false);
			if (((CShopCreateParam)m_CreateParam).m_iBackSceneID == kIDOL_SHELF_ADD) {
				PlayAnimationBackButton (false);
			}
			m_SceneID = eSCENE.eMAIN;
				break;
		case eSCENE.eSHELF_BUY:
			m_Main.PlayAnimation(true);
			m_ShelfBuy.PlayAnimation(false);
			if (((CShopCreateParam)m_CreateParam).m_iBackSceneID == kIDOL_SHELF_ADD) {
				PlayAnimationBackButton (false);
			}
			m_SceneID = eSCENE.eMAIN;
				break;
		case eSCENE.eITEM_BUY:
			m_Main.PlayAnimation(true);
			m_ItemBuy.PlayAnimation(false);
			if (((CShopCreateParam)m_CreateParam).m_iBackSceneID == kIDOL_SHELF_ADD) {
				PlayAnimationBackButton (false);
			}
			m_SceneID = eSCENE.eMAIN;
				break;
		case eSCENE.eAOS:
			m_CrystalBuy.PlayAnimation(true);
			PlayAnimationAOS(false);
			m_SceneID = eSCENE.eCRYSTAL_BUY;
				break;
		case eSCENE.eASCT:
			m_CrystalBuy.PlayAnimation(true);
			PlayAnimationASCT(false);
			m_SceneID = eSCENE.eCRYSTAL_BUY;
				break;
		}
	}

	/// <summary>
	/// シーン切り替え処理
	/// </summary>
	public void ChangeScene(CCommonMenu a_menu)
	{
		// A menu entry whose scene ID equals kIDOL_SHELF_ADD does nothing.
		if (a_menu.m_SceneID == kIDOL_SHELF_ADD)
		{
			return;
		}

		SetCtrlStop (true);
		// タッチを無効にする
		CMonoSingleton<CIdoleStatus>.Instance.SetClickActive(true);
		CMonoSingleton<CPlayerStatus>.Instance.SetClickActive(true);
		m_iNextSceneID = a_menu.m_SceneID;
	}

	/// <summary>
	/// プロフィール遷移処理
	/// </summary>
	public void ChangeProfileScene(CPlayerStatus a_status)
	{
		SetCtrlStop(true);
		// eCHANGE_SCENE matches 15 and builds a CProfileCreateParam for it.
		m_iNextSceneID = 15;
	}

	/// <summary>
	/// アイドル選択遷移処理
	/// </summary>
	public void ChangeIdolSelectScene(CIdoleStatus a_status)
	{
		SetCtrlStop(true);
		// eCHANGE_SCENE matches 8 and builds a CIdolSelectCreateParam for it.
		m_iNextSceneID = 8;
	}

	/// <summary>
	/// シーン生成パラメータを使う場合はコレを継承して使う
	/// </summary>
	public class CShopCreateParam : CSceneBase.CCreateSceneParameter
	{
		/// <summary>
		/// Default back scene. Values 21 and 22 start the fade in eSTART_NETWORK, and
		/// kIDOL_SHELF_ADD moves the back button off the main panel.
		/// </summary>
		public int m_iBackSceneID = CShop.kIDOL_SHELF_ADD;
	}
}
