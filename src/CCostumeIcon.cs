/*
 * Drives one costume icon in the costume screens. Callers fill the public data fields (m_Wear,
 * m_WearSet or m_MstWear, resource ID, sprite name, m_ViewType) and then call SetNow, which copies
 * that data into the labels and sprites and sets m_bLoadRequest. The next Update starts the
 * EnumLoad coroutine, which waits on the resource manager and then applies the atlas and the
 * rarity frame. ViewChange chooses which widget groups are shown for the current view type. Update
 * also runs a long-press timer fed by OnPress and OnDrag; after one second of holding it opens
 * m_Dialog for this icon, and when the dialog has closed the press state is reset.
 */
using UnityEngine;
using System.Collections;

/*--------------------------------------------------------------------------------------
	摘要 : アイコンを生成する
--------------------------------------------------------------------------------------*/
public class CCostumeIcon : MonoBehaviour
{

	//--------------------------------------------------------------------------------------
	// 外部取得パラメータ
	//--------------------------------------------------------------------------------------
	public enum eVIEW_TYPE
	{
		eSTART,
		/// <summary>
		/// eSELL shares value 0 with eSTART, so both names select the same case in ViewChange; the
		/// following members count on from 1, giving eLOCK_SET 1, eNONE 3 and eMAX 6.
		/// </summary>
		eSELL		= eSTART,
		eLOCK_SET,
		eCOSTUME,
		eNONE,
		eFAVORITE,
		eCATALOG_NO,
		eMAX,
	};

	[SerializeField] UISprite m_RaritySpr;
	[SerializeField] UISprite m_IconSpr;
	[SerializeField] UISprite m_EquipIcon;
	[SerializeField] UISprite m_SelectIcon;
	[SerializeField] UISprite m_FavoriteSpr;
	[SerializeField] UISprite m_Color;
	[SerializeField] UILabel m_LvStr;
	[SerializeField] UILabel m_LvNum;
	[SerializeField] UILabel m_GradeUpPlus;
	[SerializeField] UILabel m_GradeUp;
	[SerializeField] UISprite m_GenreIcon;
	[SerializeField] UISprite m_CoinIcon;
	[SerializeField] UILabel m_CoinNum;
	[SerializeField] UISprite m_StarIcon;
	[SerializeField] UILabel m_StarPlus;
	[SerializeField] UILabel m_StarNum;
	[SerializeField] UISprite m_LockIcon;
	[SerializeField] UILabel m_SetNum;
	[SerializeField] UILabel m_CatalogStr;
	[SerializeField] UILabel m_CatalogNo;
	[SerializeField] CCostumeInfoDialog m_Dialog;

	
	/// <summary>
	/// Index of the costume set this icon shows; CCostumeSet uses it to read the set again from the
	/// parameter manager.
	/// </summary>
	[HideInInspector]public int		m_Index; 				// 衣装セット配列
	[HideInInspector]public string	m_IconSpriteName = string.Empty;		// アイコン名前
	/// <summary>
	/// Prefix for the rarity frame sprite; EnumLoad appends the rarity ID, so rarity 3 gives this
	/// name followed by 3.
	/// </summary>
	[SerializeField] string	m_IconTexBaseName = "tex_03mana_01cosbtnrare_0";

	/// <summary>
	/// Data sources for SetNow: m_Wear drives the owned-costume values, m_MstWear overrides rarity,
	/// name, skill and genre when it is set, and m_WearSet is read only by the favorite view.
	/// </summary>
	[HideInInspector]public CAsWearSet 	m_WearSet = null; 		// 衣装セット情報
	[HideInInspector]public CAsWear		m_Wear = null; 			// 衣装情報
	[HideInInspector]public CAsMstWear	m_MstWear = null; 		// 衣装マスタ情報

	[HideInInspector]public string m_sWearName = string.Empty;
	[HideInInspector]public string m_sSkillName = string.Empty;

	[HideInInspector]public int		m_iIconResourceID; 	// リソースID
	[HideInInspector]public bool	m_bEquip;			// 装備中フラグ
	[HideInInspector]public int		m_iSetNum;			// セット番号
	[HideInInspector]public int		m_iGenreID;			// ジャンルID
	[HideInInspector]public eVIEW_TYPE 	m_ViewType;		// 表示タイプ
	/// <summary>
	/// Rarity used when the icon image finishes loading; 0 selects the plain background frame in
	/// EnumLoad.
	/// </summary>
	int		m_iMstWearRarityId;	// 衣装レア度ID

	/// <summary>
	/// Handle returned by CResourceManager.Load, kept so that Release unloads the same resource.
	/// </summary>
	int			m_iLoadTarget; 	// 読み込みターゲット
	bool		m_bLoadRequest;	// 画像のロード要求
	int			m_iSubProgress;      // 読み込み進捗度

	/// <summary>
	/// When true, the equip and set-number lookups use the ...All variants of the costume parameter
	/// queries.
	/// </summary>
	bool m_bWearSetAllParam = false; 

	/// <summary>
	/// Long-press state: m_bPress is set on touch down, m_bPressReleaseRequest asks the next
	/// DialogModeJudge to clear the press, m_fPressTime holds the seconds held, and m_bDialogActive
	/// blocks new presses until the dialog closes.
	/// </summary>
	bool m_bPress = false;
	bool m_bPressReleaseRequest = false;
	float m_fPressTime = 0.0f;
	bool m_bDialogActive = false;

	//--------------------------------------------------------------------------------------
	//! @brief 描画前更新処理
	//--------------------------------------------------------------------------------------
	void Start ()
	{
	}

	//--------------------------------------------------------------------------------------
	//! @brief 表示タイプ設定 
	//--------------------------------------------------------------------------------------
	private void SetCostumeViewData(bool a_bVisible)
	{
		m_LvStr.enabled = a_bVisible;
		m_LvNum.enabled = a_bVisible;
		m_GenreIcon.enabled = a_bVisible;

		// Grade-up labels appear only for an icon with a wear whose base_up is nonzero, so they
		// stay hidden for icons without wear data and for unraised costumes even when a_bVisible
		// is true.
		if(m_Wear == null || m_Wear.wear_status.base_up == 0)
		{
			m_GradeUp.enabled = false;
			m_GradeUpPlus.enabled = false;
		}
		else
		{
			m_GradeUp.enabled = a_bVisible;
			m_GradeUpPlus.enabled = a_bVisible;
		}
	}
	/// <summary>
	/// Shows or hides the sale price widgets as one group.
	/// </summary>
	private void SetSellViewData(bool a_bVisible)
	{
		m_CoinIcon.enabled = a_bVisible;
		m_CoinNum.enabled = a_bVisible;
		m_StarIcon.enabled = a_bVisible;
		m_StarNum.enabled = a_bVisible;
		m_StarPlus.enabled = a_bVisible;
	}
	/// <summary>
	/// The lock icon is switched with the group here, and ViewChange then overrides it by the
	/// actual lock state.
	/// </summary>
	private void SetLockSetViewData(bool a_bVisible)
	{
		m_LockIcon.enabled = a_bVisible;
		m_SetNum.enabled = a_bVisible;
	}
	private void SetCatalogViewData(bool a_bVisible){
		m_CatalogStr.enabled = a_bVisible;
		m_CatalogNo.enabled = a_bVisible;
	}

	//--------------------------------------------------------------------------------------
	//! @brief 選択状態の取得
	//--------------------------------------------------------------------------------------
	public bool SelectState{
		// Selection is stored only as the select sprite's enabled flag, so anything that hides
		// that sprite also deselects the icon.
		get
		{
			return m_SelectIcon.enabled;
		}
		set
		{
			m_SelectIcon.enabled = value;
		}
	}

	/// <summary>
	/// Must be set before SetNow, because SetWearData reads it to choose which lookups to use.
	/// </summary>
	public void SetWearSetAllParam(bool a_bFlag){
		m_bWearSetAllParam = a_bFlag;
	}

	/// <summary>
	/// Hides every optional group first and then enables only the group for m_ViewType, so
	/// switching types never leaves the previous type's widgets visible. The equip, select,
	/// favorite and color sprites are not reset here; only the cases that touch them change them.
	/// </summary>
	public void ViewChange(){
		// 衣装
		SetCostumeViewData(false);
		// 売却
		SetSellViewData(false);
		// ロック衣装設定
		SetLockSetViewData(false);
		// カタログ
		SetCatalogViewData(false);
		switch(m_ViewType)
		{
		case eVIEW_TYPE.eCOSTUME:
			// 衣装表示
			SetCostumeViewData(true);
			break;
		case eVIEW_TYPE.eSTART:
			// 売却画面
			SetSellViewData(true);
			break;
		case eVIEW_TYPE.eLOCK_SET:
			// ロック衣装設定
			SetLockSetViewData(true);
			// Overrides the group setting so that the lock icon shows only when lock_state is 1.
			m_LockIcon.enabled = (m_Wear.lock_state==1)?true:false;
			break;
		case eVIEW_TYPE.eFAVORITE:
			m_EquipIcon.enabled = false;
			// The favorite view hides the equip mark and shows the favorite sprite only for
			// favorite_state 1.
			if(m_WearSet.favorite_state == 1)
			{
				m_FavoriteSpr.enabled = true;
			}else
			{
				m_FavoriteSpr.enabled = false;
			}
			break;
		case eVIEW_TYPE.eCATALOG_NO:
			// カタログ画面
			SetCatalogViewData(true);
			// Catalog icons show no color strip, equip mark or selection.
			m_Color.enabled = false;
			m_EquipIcon.enabled = false;
			m_SelectIcon.enabled = false;
			break;
		case eVIEW_TYPE.eNONE:
			m_EquipIcon.enabled = false;
			m_SelectIcon.enabled = false;
			break;
		}
	}

	//--------------------------------------------------------------------------------------
	//! @brief 空データ設定
	//--------------------------------------------------------------------------------------
	public void SetNoEquip(){
		// データ削除
		m_Wear = null;
		// Clears the data so that a following SetNow shows no color strip or wear values and,
		// unless m_MstWear is set, loads the plain rarity frame.
		m_WearSet = null;
		m_IconSpr.enabled = true;
	}

	//--------------------------------------------------------------------------------------
	//! @brief 現在の表示データを作成 
	//--------------------------------------------------------------------------------------
	public void SetNow()
	{
		// おぶじぇくと表示
		m_IconSpr.enabled = true;
		m_RaritySpr.enabled = true;

		// 色
		SetColorData();
		// 衣装
		m_iMstWearRarityId = 0;
		// Rarity is reset before the two data steps so that an icon with neither m_Wear nor
		// m_MstWear loads the plain frame; SetMstWearData runs last, so master data wins when both
		// are present.
		SetWearData();
		// マスタ衣装
		SetMstWearData();

		// The image is not loaded here but on the next Update.
		m_bLoadRequest = true;

		// ViewChange runs after the data steps because it reads m_Wear and m_WearSet for the lock
		// and favorite states.
		ViewChange();
	}

	//--------------------------------------------------------------------------------------
	//! @brief 色表示
	//--------------------------------------------------------------------------------------
	private void SetColorData(){
		//  カタログの場合横の色はなし
		if(m_Wear == null)
		{
			m_Color.enabled = false;
			return;
		}
		m_Color.enabled = true;
		// The color comes from the color master table, looked up by the wear's color ID.
		m_Color.color = CMonoSingleton<CTableManager>.Instance.m_MstColor.GetColor(m_Wear.mst_wear_color_id);
	}
	
	//--------------------------------------------------------------------------------------
	//! @brief 装備中衣装
	//--------------------------------------------------------------------------------------
	private void SetWearData()
	{
		//  カタログの場合は衣装の設定はなし
		if(m_Wear == null)
			return;
		// The equip state sets the equip mark; SetMstWearData may hide it again afterwards.
		if(m_bWearSetAllParam){
			m_bEquip = CMonoSingleton<CParamManager>.Instance.m_CostumeParam.isEquipCostumeAll(m_Wear.usr_character_id, m_Wear.usr_wear_id);
		}else{
			m_bEquip = CMonoSingleton<CParamManager>.Instance.m_CostumeParam.isEquipCostume(m_Wear.usr_character_id, m_Wear.usr_wear_id);
		}

		m_EquipIcon.enabled = m_bEquip;
		
		// レアリティID
		m_iMstWearRarityId = m_Wear.mst_wear_rarity_id;
		// レベル
		m_LvNum.text = m_Wear.wear_status.level.ToString();
		// 限界突破数
		m_GradeUp.text = m_Wear.wear_status.base_up.ToString();
		Color col = m_GradeUp.effectColor;
		// The grade-up number and its plus sign share one outline color, with one color once
		// base_up equals max_base_up and another below it.
		if(m_Wear.wear_status.base_up == m_Wear.max_base_up)
		{
			col.r = 180.0f / 255.0f;
			col.g =  90.0f / 255.0f;
			col.b =   0.0f / 255.0f;
		}
		else
		{
			col.r =  82.0f / 255.0f;
			col.g = 143.0f / 255.0f;
			col.b = 255.0f / 255.0f;
		}
		m_GradeUpPlus.effectColor = col;
		m_GradeUp.effectColor = col;
		// 売却金額
		m_CoinNum.text = CMonoSingleton<CParamManager>.Instance.m_PlayerParam.NumToCommaNumConv(m_Wear.coin);

		// 売却石堅結片
		m_StarNum.text = m_Wear.stone_crumb.ToString();
		
		// セットしている部位
		if(m_bWearSetAllParam){
			// The lookup result is shifted by one for display: a result of 0 shows "セット1", and a
			// result of -1 or lower gives 0 or less and leaves the label empty.
			m_iSetNum = CMonoSingleton<CParamManager>.Instance.m_CostumeParam.GetCostumeSetNumAll(m_Wear.usr_wear_id)+1;
		}else{
			m_iSetNum = CMonoSingleton<CParamManager>.Instance.m_CostumeParam.GetCostumeSetNum(m_Wear.usr_wear_id)+1;
		}
		if(m_iSetNum <= 0){
			m_SetNum.text = string.Empty;
		}else{
			m_SetNum.text = "セット" + m_iSetNum.ToString();
		}

		// マスタ衣装データ取得
		CMstWear.CMstWearData mstWear = CMonoSingleton<CParamManager>.Instance.m_CostumeParam.GetMstWear(m_Wear.mst_wear_id);

		// 衣装名
		m_sWearName = mstWear.read_name;
		// スキル名
		m_sSkillName = CMonoSingleton<CParamManager>.Instance.m_CostumeParam.GetSkillName(m_Wear.usr_wear_id);

		// 属性ジャンル0〜7
		m_iGenreID = mstWear.mst_genre_id;
		// The genre sprite name is the prefix plus the genre ID, so ID 3 gives tex_03mana_attS03.
		m_GenreIcon.spriteName = "tex_03mana_attS0" + m_iGenreID.ToString();
	}

	//--------------------------------------------------------------------------------------
	//! @brief 選択中衣装表示
	//--------------------------------------------------------------------------------------
	private void SetMstWearData()
	{
		// Runs after SetWearData, so for an icon with master data these values replace the ones
		// taken from m_Wear and the equip mark is cleared.
		if(m_MstWear==null)
			return;
		
		// 装備マーク消去
		m_EquipIcon.enabled = false;
		// レアリティID
		m_iMstWearRarityId = m_MstWear.mst_wear_rarity_id;
		// カタログ番号
		m_CatalogNo.text = m_MstWear.catalog_no.ToString();
		// 衣装名
		m_sWearName = m_MstWear.read_name;
		// スキル名
		m_sSkillName = m_MstWear.skill_name;
		// 属性ジャンル0〜7
		m_iGenreID = m_MstWear.mst_genre_id;
		m_GenreIcon.spriteName = "tex_03mana_attS0" + m_iGenreID.ToString();
	}						

	//--------------------------------------------------------------------------------------
	//! @brief 更新処理
	//--------------------------------------------------------------------------------------
	void Update ()
	{
		// リクエストがtrueなら読み込み実行
		if(m_bLoadRequest)
		{
			// The flag is cleared in the same frame, so each SetNow or LoadRequest starts exactly
			// one load coroutine.
			StartCoroutine( EnumLoad( (int)CDefine.FILE_CATEGORY.k2D , m_iIconResourceID ) );
			m_bLoadRequest = false;
		}
		// The judge runs first; a dialog it opens this frame is still visible when DialogMode
		// checks it, so closing is only detected in later frames.
		DialogModeJudge();
		DialogMode();
	}

	void DialogModeJudge(){
		// ウィンドウ表示中は処理をしない
		if(m_bDialogActive){
			m_bPress = false;
			m_fPressTime = 0.0f;
			m_bPressReleaseRequest = false;
			return;
		}
		//　押されてなければ処理をしない
		if(!m_bPress){
			return;
		}
		// 押されてない場合も処理をしない ドラック時などに使用
		if(m_bPressReleaseRequest){
			m_bPress = false;
			m_fPressTime = 0.0f;
			m_bPressReleaseRequest = false;
			return;
		}

		// Held time accumulates per frame; at 60 frames per second, for example, the dialog opens
		// after about 60 frames of unbroken holding.
		m_fPressTime += Time.deltaTime;
		// 一定時間押されていなければ処理をしない
		if(m_fPressTime < 1.0f){
			return;
		}
		// ウィンドウ表示リクエスト
		CMonoSingleton<CSoundManager>.Instance.Play( CSoundManager.eSoundType.eST_SE, (int)CSoundManager.eSe.eSE_SE, 12, false, 0, false );
		// The dialog reads its content from this icon, so m_BaseIcon must be set before its
		// SetNow.
		m_Dialog.m_BaseIcon = this;
		m_Dialog.SetNow();
		m_Dialog.m_bVisible = true;
		m_Dialog.PlayAnimation(true);
		m_bDialogActive = true;
	}

	void DialogMode(){
		if(!m_bDialogActive){
			return;
		}
		// 離されたのならウィンドウを閉じる
		if((!m_Dialog.m_bVisible) && m_Dialog.IsEndAnimation())
		{
			// The dialog counts as closed only once it is hidden and its animation has ended;
			// lock-setting icons are rebuilt with SetNow so that the lock icon is read from m_Wear
			// again.
			if(m_ViewType == eVIEW_TYPE.eLOCK_SET)
			{
				SetNow();
			}
			m_bPress = false;
			m_fPressTime = 0.0f;
			m_bPressReleaseRequest = false;
			m_bDialogActive = false;
		}
	}
	//--------------------------------------------------------------------
	//! @brief	UIボタンのタッチイベント用関数
	//--------------------------------------------------------------------
	void OnPress(bool isDown) 
	{
		// Icons without wear data, or without a dialog, ignore touches, so no long press can start
		// on them.
		if(m_Dialog == null || m_Wear == null)
			return;

		if(isDown){
			m_bPress = true;
			m_bPressReleaseRequest = false;
		}else{
			// A release is passed to DialogModeJudge through the request flag rather than clearing
			// m_bPress directly.
			m_bPressReleaseRequest = true;
		}
	}

	//--------------------------------------------------------------------
	//! @brief	UIボタンのタッチイベント用関数
	//--------------------------------------------------------------------
	void OnDrag() 
	{
		// A drag cancels a pending long press the same way a release does.
		m_bPressReleaseRequest = true;
	}

	//--------------------------------------------------------------------------------------
	//! @brief	画像の読み込み要求
	//--------------------------------------------------------------------------------------
	public void LoadRequest()
	{
		// Sets the same flag as SetNow, which reloads the image without rebuilding the data.
		m_bLoadRequest = true;
	}

	//--------------------------------------------------------------------------------------
	//! @brief 画像の読み込み
	//! @param a_Category	読み込み先カテゴリー
	//! @param a_ID			読み込むID
	//--------------------------------------------------------------------------------------
	private IEnumerator EnumLoad( int a_Category, int a_ID )
	{
		m_iLoadTarget = 0;
		CResourceManager res = CMonoSingleton<CResourceManager>.Instance;
		m_iLoadTarget = res.Load( a_Category, a_ID );

		// Polls the resource manager once per frame until the load identified by m_iLoadTarget
		// ends.
		while( !res.IsLoadEnd( m_iLoadTarget ) ){
			yield return 0;
		}

		// アトラスをDontDestroyから取得
		GameObject TempObj = CMonoSingleton<CResourceManager>.Instance.GetData(m_iLoadTarget) as GameObject;

		// The rarity frame is chosen when the load finishes, from the rarity set by the latest
		// SetNow; 0 gives the plain background sprite.
		if( m_iMstWearRarityId == 0)
		{
			m_RaritySpr.spriteName = "tex_03mana_02cosbtnBG_01";
		}
		else
		{
			m_RaritySpr.spriteName = m_IconTexBaseName + m_iMstWearRarityId;
		}
		// The loaded object must carry a UIAtlas; the icon sprite then uses m_IconSpriteName
		// within that atlas.
		m_IconSpr.atlas = TempObj.GetComponent<UIAtlas>();
		m_IconSpr.spriteName = m_IconSpriteName;
	}

	//--------------------------------------------------------------------------------------
	//! @brief 取得したアトラスの設定
	//--------------------------------------------------------------------------------------
	public UIAtlas GetAtlas()
	{
		// Returns the atlas that EnumLoad last assigned, or the prefab's atlas if no load has
		// finished yet.
		return m_IconSpr.atlas;
	}

	//--------------------------------------------------------------------------------------
	//! @brief 取得したスプライト名の設定
	//--------------------------------------------------------------------------------------
	public string GetSpriteName()
	{
		return m_IconSpr.spriteName;
	}

	//--------------------------------------------------------------------------------------
	//! @brief 取得したアトラスの設定
	//--------------------------------------------------------------------------------------
	public UIAtlas GetRareAtlas()
	{
		// This class never changes the rarity sprite's atlas, so this returns the one set on the
		// prefab.
		return m_RaritySpr.atlas;
	}

	//--------------------------------------------------------------------------------------
	//! @brief 取得したスプライト名の設定
	//--------------------------------------------------------------------------------------
	public string GetRareSpriteName()
	{
		return m_RaritySpr.spriteName;
	}

	//--------------------------------------------------------------------------------------
	//! @brief 内容物を削除して、自身を削除する
	//--------------------------------------------------------------------------------------
	public void Release()
	{
		// Unloads the resource from the last Load before destroying the object, and detaches it
		// first so it leaves its parent's children at once.
		CMonoSingleton<CResourceManager>.Instance.Unload(m_iLoadTarget);
		gameObject.transform.parent = null;
		DestroyImmediate(gameObject);
	}
}
