/*
 * Builds and manages a scrollable grid of costume icons for the selected idol. IconCreate makes
 * one inactive icon per costume from the shared costume parameters, with an optional unequip icon
 * first. SortProc orders the list by the status and up/down choices in the sort popup.
 * AttachIconToRoot filters by shelf, costume type and accessory choices and parents the remaining
 * icons into the UIGrid in list order. Setup runs the whole chain from the popup setup;
 * OnSortOKClick only relabels, detaches, re-sorts and re-attaches the same icon objects. Selection
 * state lives on each icon, and a blocked selection opens an OK popup that Update steps through.
 */
using UnityEngine;
using System.IO;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using ICSharpCode.SharpZipLib.Zip;

public class CCostumeThumbList : MonoBehaviour
{
	/// <summary>
	/// Chooses which sort categories and options SetupSortItem builds for the popup; it is read on
	/// each Setup.
	/// </summary>
	public enum eSORT_TYPE
	{
		eLIST = 0,
		eCHANGE_ACC,
		eSELECT_CHARA,
	}
	
	public enum eSORT_CAT_MAX
	{
		eCHANGE_TOPS_MAX    = 3,
		eCHANGE_BOTTOMS_MAX = 3,
		eCHANGE_ACC_1_MAX   = 4,
		eCHANGE_ACC_2_MAX   = 4,
		eBASE_SELECT_MAX    = 4,
		eMAT_SELECT_MAX     = 4,
		eLIST_MAX           = 4,
	}
	
	
	
	
	/// <summary>
	/// Must carry a UIGrid: AttachIconToRoot adds visible icons to it as children and then
	/// repositions them.
	/// </summary>
	[SerializeField] GameObject				m_IconRoot = null;							//!< 根っこ
	[SerializeField] CCostumeIcon		    m_IconBase = null;							//!< Iconの親
	/// <summary>
	/// Indexed in parallel with the popup's categories: label i shows the name of category i, and
	/// its active state becomes that category's m_Active in SetupPopupSort, so there must be at
	/// least as many labels as categories.
	/// </summary>
	[SerializeField] List<UILabel>          m_SortLabel = null;                         //!< ソートラベル
	public CPopupSort                       m_PopupSort = null;                         //!< ポップアップ
	/// <summary>
	/// Only used when m_bLockAndSetErroFlag is set; when it is null the lock and wear-set checks in
	/// ChangeSelectIcon are skipped.
	/// </summary>
	[SerializeField] CPopup                 m_PopupWin = null;                          //!< 強化使用不可のポップアップ
	[SerializeField] UIScrollView           m_ScrollView = null;                        //!< スクロール
	/// <summary>
	/// Optional; toggled after each attach pass depending on whether any icon was attached.
	/// </summary>
	[SerializeField] GameObject             m_NoList = null;                            //!< リストに表示する物がない時に表示するテキスト
    /// <summary>
    /// Display order after SortProc; the unequip icon is the entry whose m_Wear is null.
    /// </summary>
    protected List<CCostumeIcon>	    	m_CostumeIconList = new List<CCostumeIcon>();	//!< 全部のアイコン
	protected CCostumeIcon.eVIEW_TYPE		m_IconViewType = CCostumeIcon.eVIEW_TYPE.eSTART;	//!< アイコンの表示ステート
	protected CCostumeListSort				m_CosListSort = new CCostumeListSort();                 //!< ソート一括管理
	/// <summary>
	/// Compared against the number of selected icons after each toggle in ChangeSelectIcon.
	/// </summary>
	protected int							m_iLimitSelectNum = 0;									//!< 選択数の上限(0は常に可能)
	protected eSORT_TYPE					m_SortType = eSORT_TYPE.eLIST;							//!< ソートの種類
	/// <summary>
	/// Counts icons attached in the last AttachIconToRoot pass; SelectIconRelease lowers it when it
	/// removes attached icons.
	/// </summary>
	protected int							m_iAttachCnt = 0;										//!< ルートに張り付けてる現在の数
	protected bool							m_bLockAndSetErroFlag = false;							//!< ロックと衣装セットに入ってるIconは選択できないフラグ OnSelectIconの前に呼ぶこと
	/// <summary>
	/// Step of the blocking-popup sequence run by PopupWindowUpdate: 0 opening, 1 waiting for OK, 2
	/// closing.
	/// </summary>
	protected int							m_iSubProgress = 0;										//!< 処理別Progress
	/// <summary>
	/// Set by ChangeSelectIcon when a selection is refused; while false PopupWindowUpdate does
	/// nothing.
	/// </summary>
	protected bool							m_bPopupMode = false;									//!< ポップアップモード
	protected bool                          m_bEquipNoneIconCreate = false;                         //!< 装備解除の切り替え用ステータス
	/// <summary>
	/// Costumes whose usr_wear_id is listed get no icon in IconCreate and are also skipped in
	/// AttachIconToRoot.
	/// </summary>
	protected List<string>				    m_ExceptionIDList = new List<string>();					//!< 例外ID
	protected bool						    m_bWearSetAll = false;									//!< 衣装セット内全検索
	/// <summary>
	/// "0" means no idol is selected; eSELECT_CHARA shelf options and shelf code 2 depend on it.
	/// </summary>
	private string                          m_SelectUsrCharaId = "0";                               //!< 選択中のアイドルのデータID(CloselookUpサブ画面用)
	/// <summary>
	/// Consumed by position in SetupPopupSort: entry i is the default option of sort category i.
	/// </summary>
	private List<int>					    m_iDefaultIdxList = new List<int>();					//!< デフォルトで選択される項目の番号
	
	
	void Start()
	{
	}
	
	
	/// <summary>
	/// Polls the popup each frame; the sequence only advances while m_bPopupMode is true.
	/// </summary>
	void Update ()
	{
		// ポップアップウィンドウの処理
		PopupWindowUpdate();
	}

    
	/// <summary>
	/// ポップアップのUpdate
	/// </summary>
	protected void PopupWindowUpdate()
	{
		if(!m_bPopupMode){
			return;
		}
		
		// Waits for the open animation to finish, then for the OK button, which starts the close
		// animation; once that ends the mode is cleared and the step resets to 0 for the next
		// refusal.
		switch(m_iSubProgress){
			case 0:
			if(m_PopupWin.IsEndAnimation()){
				m_iSubProgress ++;
			}
			break;
			
			case 1:
			if(m_PopupWin.GetPushButton() == CPopup.ePOPUP_BUTTON_RET.BUTTON_RET_OK){
				m_PopupWin.PlayViewAnimation(false);
				
				m_iSubProgress ++;
			}
			break;
			
			case 2:
			if(m_PopupWin.IsEndAnimation()){
				m_iSubProgress = 0;
				m_bPopupMode   = false;
			}
			break;
		}
	}
	
	/// <summary>
	/// ソートボタン反転を一括クリア
	/// </summary>
	public void ClearDefaultIdx()
	{
        m_iDefaultIdxList.Clear();
	}
	
	/// <summary>
	/// ソートボタン反転ON
	/// </summary>
	public void AddDefaultIdx( int a_iIdx )
	{
        // Values are applied in the order added, so callers must add them in category order before
        // Setup.
        m_iDefaultIdxList.Add(a_iIdx);
	}

    /// <summary>
    /// 装備解除の切り替え用フラグ
    /// </summary>
    /// <param name="a_bFlag"></param>
    public void SetEquipNoneIconCreateFlag(bool a_bFlag)
    {
        // Read by IconCreate on the next Setup to decide whether the unequip icon is created.
        m_bEquipNoneIconCreate = a_bFlag;
    }
	
	/// <summary>
	/// ロックと衣装セットに入ってるIconは選択できないフラグ
	/// </summary>
	public void SetLockAndSetError( bool a_bFlag )
	{
		m_bLockAndSetErroFlag = a_bFlag;
	}
	
	/// <summary>
	/// ソートの種類
	/// </summary>
	public void SetSortType( eSORT_TYPE a_eType )
	{
		m_SortType = a_eType;
	}

    /// <summary>
    /// 選択中のアイドルのデータIDを設定
    /// </summary>
    /// <param name="a_usr_character_id">アイドルのデータID</param>
    public void SetSelectUsrCharaId(string a_usr_character_id)
    {
        m_SelectUsrCharaId = a_usr_character_id;
    }
	
	/// <summary>
	/// 選択の上限数
	/// </summary>
	public void SetLimitSelectNum( int a_iNum )
	{
		m_iLimitSelectNum = a_iNum;
	}
	
	/// <summary>
	/// 全部のアイコンを取得
	/// </summary>
	public List<CCostumeIcon> GetCostumeIconList()
	{
		// Returns the list instance itself, so callers see later sorting and removals.
		return m_CostumeIconList;
	}
	
	/// <summary>
	/// 例外ID追加
	/// </summary>
	public void AddExceptionID( string a_usr_wear_id )
	{
		m_ExceptionIDList.Add( a_usr_wear_id );
	}
	
	/// <summary>
	/// 例外ID一括削除
	/// </summary>
	public void ClearExceptionID()
	{
		m_ExceptionIDList.Clear();
	}
	
	/// <summary>
	/// 例外IDだったらtrue
	/// </summary>
	protected bool IsExceptionID( string a_usr_wear_id )
	{
		// A linear Contains over the list; adding the same ID twice has no extra effect.
		return m_ExceptionIDList.Contains( a_usr_wear_id );
	}
	
	/// <summary>
	/// 衣装セット内全検索
	/// </summary>
	public void SetUseWearSetAllParam( bool a_bFlag )
	{
		m_bWearSetAll = a_bFlag;
	}
	
	/// <summary>
	/// コスチュームリストのIcon全部初期化して表示
	/// </summary>
	public void Setup()
	{
		// コスチュームリストのソート用ポップアップの初期化
		SetupPopupSort();
		
		// アイコン全部削除
		AllIconDelete();
		
		// Icon作成
		IconCreate();
		
		// ソート処理
		SortProc();
		
		// 全部のIconをRootのDispに添付する
		AttachIconToRoot();
	}
	
	/// <summary>
	/// ラベルの表示設定
	/// </summary>
	/// <param name="a_iLabelIdx">a_iLabelIdx番目のラベルを</param>
	/// <param name="a_bVisible">表示：true、非表示：falseにする</param>
	public void SetLabelVisible( int a_iLabelIdx, bool a_bVisible )
	{
		// Takes effect on the popup at the next SetupPopupSort; for the accessory category a
		// hidden label also turns that filter off in AccTypeCheck.
		m_SortLabel[a_iLabelIdx].gameObject.SetActive( a_bVisible );
	}
	
	/// <summary>
	/// コスチュームThumbListの表示ステータス切り替え
	/// </summary>
	public void SetIconViewType( CCostumeIcon.eVIEW_TYPE a_IconViewType )
	{
		// Stored so icons created later start in the same view, and pushed to every existing icon
		// right away.
		m_IconViewType = a_IconViewType;
		
		foreach( CCostumeIcon costume in m_CostumeIconList ){
			costume.m_ViewType = m_IconViewType;
			costume.ViewChange();
		}
	}
	
	/// <summary>
	/// Iconを必要なパラメータで作成
	/// </summary>
	public void IconCreate()
	{
		// Clears the icon list without destroying the old GameObjects; Setup destroys them first
		// through AllIconDelete.
		CAsWear		wear;
		// The selected idol's class picks which thumbnail row is used for each costume.
		CAsGetMyCharacter usrCharacter = CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetSelectIdolParam();
		m_CostumeIconList.Clear();
		// Added before any costume icon, so when enabled the unequip icon starts at list index 0.
		NoneEquipIconCreate();
        for (int i = 0; i < CMonoSingleton<CParamManager>.Instance.m_CostumeParam.GetCostumeMax(); ++i)
        {
			CCostumeParam costumeParam	= CMonoSingleton<CParamManager>.Instance.m_CostumeParam;
			wear    					= costumeParam.GetCostumeParameter(i);
			
			CAsWearSet wearset = null;
			// With m_bWearSetAll the wear set is looked up across all parameters; otherwise
			// through the costume's set number.
			if( m_bWearSetAll )
            {
				wearset = costumeParam.GetCostumeSetParamFromAllParam( wear.usr_wear_id );
			} else {
				int	wearSetNum 				= costumeParam.GetCostumeSetNum(wear.usr_wear_id);
				wearset						= costumeParam.GetCostumeSetParamFromSetNum(wearSetNum);
			}
			// Master wear and thumbnail are looked up for every costume, including those skipped
			// just below.
			CMstWear.CMstWearData mstWear			= costumeParam.GetMstWear(wear.mst_wear_id);
			CMstWearThumbnail.CMstWearThumbnailData mstThumb = CMonoSingleton<CTableManager>.Instance.m_MstWearThumbnail.GetMstWearThumbnailData(mstWear.id, usrCharacter.mst_class_id);
			
			// Costumes with part id 12 never get an icon.
			if( wear.mst_wear_part_id == 12)
            {
				continue;
			}
			if( IsExceptionID( wear.usr_wear_id ) ){
				continue;
			}

        	GameObject	icon   = GameObject.Instantiate( m_IconBase.gameObject ) as GameObject;
			icon.GetComponent<CCostumeIcon>().SetWearSetAllParam( m_bWearSetAll );
			
			m_CostumeIconList.Add(icon.GetComponent<CCostumeIcon>() );
			int idx = m_CostumeIconList.Count-1;
			
			// m_Index keeps the costume parameter index, not the list position: if costume 2 is
			// skipped, the next icon has m_Index 3 at list index 2, or 3 when the unequip icon
			// comes first.
			m_CostumeIconList[idx].m_Index		= i;
			m_CostumeIconList[idx].m_Wear		= wear;
			m_CostumeIconList[idx].m_WearSet	= wearset;
			// Without a thumbnail row the icon keeps the resource and sprite it was instantiated
			// with, and an error is logged.
			if(!CMonoSingleton<CTableManager>.Instance.m_MstWearThumbnail.IsNullOrEmpty(mstThumb))
			{
				m_CostumeIconList[idx].m_iIconResourceID	= mstThumb.resource_id;
				m_CostumeIconList[idx].m_IconSpriteName		= mstThumb.sprite_name;
			}
			else
			{
				Debug.LogError( "[IconCreate] MstWear.icon null::" + mstWear.id );
			}
			m_CostumeIconList[idx].m_ViewType	= m_IconViewType;
			m_CostumeIconList[idx].SetNow();
			
			// The GameObject is named after the costume parameter index as well.
			m_CostumeIconList[idx].gameObject.name = i.ToString();
			
			// 生成したままだとRootにつけてから表示？が２回発生しIconが２重に増えるので非アクティブでアイコン作る
			m_CostumeIconList[idx].gameObject.SetActive( false );
        }
	}

    /// <summary>
    /// 衣装解除用のアイコン
    /// </summary>
    private void NoneEquipIconCreate()
    {
		// Only created when SetEquipNoneIconCreateFlag(true) was called before Setup.
		if(!m_bEquipNoneIconCreate){
			return;
		}
       	GameObject	icon   = GameObject.Instantiate( m_IconBase.gameObject ) as GameObject;
		m_CostumeIconList.Add(icon.GetComponent<CCostumeIcon>() );
		int idx = m_CostumeIconList.Count-1;
		// m_Index -1 and a null m_Wear mark this entry; the filters skip it, ItemSort keeps it
		// first and the selection helpers address it with "0".
		m_CostumeIconList[idx].m_Index			= -1;
		m_CostumeIconList[idx].m_Wear			= null;
		// A fixed resource id and sprite name, not taken from the thumbnail table.
		m_CostumeIconList[idx].m_iIconResourceID = 46;
		m_CostumeIconList[idx].m_IconSpriteName	= "tex_21thum_cos_99common_000";
		m_CostumeIconList[idx].m_ViewType		= CCostumeIcon.eVIEW_TYPE.eNONE;
		m_CostumeIconList[idx].SetNow();
		m_CostumeIconList[idx].gameObject.name = m_CostumeIconList[idx].m_Index.ToString();
		m_CostumeIconList[idx].gameObject.SetActive( false );
    }

    /// <summary>
    /// ソートアイテムセットアップ（ベース処理）
    /// </summary>
    private void SetupSortItem()
    {
        // ソート項目リスト初期化
        m_CosListSort.ClearCategoryList();

        // For each category the options are registered first and then the category is committed
        // with AddCategoryList; the order in which categories are committed sets the index used by
        // labels and default indices.
        switch (m_SortType)
        {
            case eSORT_TYPE.eLIST:
                // 0 コスチュームリストのソート ----------
                for (int i = 0; i < 4; ++i )
                {
                    m_CosListSort.AddCategoryNameList((CCostumeListSort.eSORT_CATEGORY)i);
                }
                // 1.所持場所
                m_CosListSort.AddShelfNameList(CCostumeListSort.eSORT_SHELF.eCOMMON);
                // In list mode the shelf options are the common shelf followed by one entry per
                // idol.
                m_CosListSort.AddShelfNameListAllIdol();
                m_CosListSort.AddCategoryList(CCostumeListSort.eSORT_CATEGORY.eSHELF);

                // 2.衣装の種類
                for(int i = 0; i < 12; ++i)
                {
                    m_CosListSort.AddCosTypeNameList((CCostumeListSort.eSORT_COS_TYPE)i);
                }
                m_CosListSort.AddCategoryList(CCostumeListSort.eSORT_CATEGORY.eCOSTYPE);

                // 3.ステータス
                for(int i = 0; i < 11; ++i)
                {
                    m_CosListSort.AddStatusNameList((CCostumeListSort.eSORT_STATUS)i);
                }
                m_CosListSort.AddCategoryList(CCostumeListSort.eSORT_CATEGORY.eSTATUS);

                // 4.昇順、降順
                for (int i = 0; i < 2; ++i)
                {
                    m_CosListSort.AddUpDownNameList((CCostumeListSort.eSORT_UP_DOWN)i);
                }
                m_CosListSort.AddCategoryList(CCostumeListSort.eSORT_CATEGORY.eUPDOWN);
                break;

            // Accessory change mode registers shelf, status, up/down and accessory categories,
            // with no costume type category.
            case eSORT_TYPE.eCHANGE_ACC:
                // 1.所持場所
                m_CosListSort.AddCategoryNameList(CCostumeListSort.eSORT_CATEGORY.eSHELF);
                // 2.ステータス
                m_CosListSort.AddCategoryNameList(CCostumeListSort.eSORT_CATEGORY.eSTATUS);
                // 3.昇順、降順
                m_CosListSort.AddCategoryNameList(CCostumeListSort.eSORT_CATEGORY.eUPDOWN);
                // 4.アクセサリー
                m_CosListSort.AddCategoryNameList(CCostumeListSort.eSORT_CATEGORY.eACCESSORY);
                // 所持場所のリスト追加
                m_CosListSort.AddShelfNameList(CCostumeListSort.eSORT_SHELF.eCOMMON_SELECTIDOL);	// 全アイドル所持
                // Here the shelf options are the selected-idol shelf, the common shelf, then the
                // selected idol's own entries.
                m_CosListSort.AddShelfNameList(CCostumeListSort.eSORT_SHELF.eCOMMON);				// 装備無し（共通）
                // 1.所持場所
                m_CosListSort.AddShelfNameListSelectIdol();
                m_CosListSort.AddCategoryList(CCostumeListSort.eSORT_CATEGORY.eSHELF);
                // 2.ステータス
                for (int i = 0; i < 11; ++i)
                {
                    m_CosListSort.AddStatusNameList((CCostumeListSort.eSORT_STATUS)i);
                }
                m_CosListSort.AddCategoryList(CCostumeListSort.eSORT_CATEGORY.eSTATUS);
                // 3.昇順、降順
                for (int i = 0; i < 2; ++i)
                {
                    m_CosListSort.AddUpDownNameList((CCostumeListSort.eSORT_UP_DOWN)i);
                }
                m_CosListSort.AddCategoryList(CCostumeListSort.eSORT_CATEGORY.eUPDOWN);
                // 4.アクセサリー
                for (int i = 0; i < 8; ++i)
                {
                    m_CosListSort.AddAccTypeNameList((CCostumeListSort.eSORT_ACC_TYPE)i);
                }
                m_CosListSort.AddCategoryList(CCostumeListSort.eSORT_CATEGORY.eACCESSORY);
                break;

            // Same as list mode except that the shelf options depend on m_SelectUsrCharaId.
            case eSORT_TYPE.eSELECT_CHARA:
                // 0 コスチュームリストのソート ----------
                for (int i = 0; i < 4; ++i)
                {
                    m_CosListSort.AddCategoryNameList((CCostumeListSort.eSORT_CATEGORY)i);
                }
                // 1.所持場所
                if (m_SelectUsrCharaId != "0")
                {
                    // アイドル選択中
                    m_CosListSort.AddShelfNameList(CCostumeListSort.eSORT_SHELF.eCOMMON_USRSELECTIDOL);
                    m_CosListSort.AddShelfNameList(CCostumeListSort.eSORT_SHELF.eCOMMON);
                    m_CosListSort.AddShelfNameListIdolByID(m_SelectUsrCharaId);
                }
                else
                {
                    // アイドル未選択
                    m_CosListSort.AddShelfNameList(CCostumeListSort.eSORT_SHELF.eCOMMON);
                }
                m_CosListSort.AddCategoryList(CCostumeListSort.eSORT_CATEGORY.eSHELF);

                // 2.衣装の種類
                for (int i = 0; i < 12; ++i)
                {
                    m_CosListSort.AddCosTypeNameList((CCostumeListSort.eSORT_COS_TYPE)i);
                }
                m_CosListSort.AddCategoryList(CCostumeListSort.eSORT_CATEGORY.eCOSTYPE);

                // 3.ステータス
                for (int i = 0; i < 11; ++i)
                {
                    m_CosListSort.AddStatusNameList((CCostumeListSort.eSORT_STATUS)i);
                }
                m_CosListSort.AddCategoryList(CCostumeListSort.eSORT_CATEGORY.eSTATUS);

                // 4.昇順、降順
                for (int i = 0; i < 2; ++i)
                {
                    m_CosListSort.AddUpDownNameList((CCostumeListSort.eSORT_UP_DOWN)i);
                }
                m_CosListSort.AddCategoryList(CCostumeListSort.eSORT_CATEGORY.eUPDOWN);
                break;

        }
    }

    /// <summary>
    /// コスチュームリストのソート用ポップアップの初期化
    /// </summary>
    private void SetupPopupSort()
    {
        // ソート条件準備
        SetupSortItem();

        // ポップアップに送る情報作成
        CPopupSort.PopupInitParam[] initParams = m_CosListSort.SetUpSort();

        // Missing entries default to 0: with m_iDefaultIdxList {2} and four categories, category 0
        // starts on option 2 and the rest on option 0.
        for (int i = 0; i < initParams.Length; ++i)
        {
            if (i < m_iDefaultIdxList.Count)
            {
                initParams[i].m_DefaultIndex = m_iDefaultIdxList[i];
            }
            else
            {
                initParams[i].m_DefaultIndex = 0;
            }
        }
		for( int i=0; i<initParams.Length; i++ ){
			// Each category's active state copies the matching sort label, so a hidden label
			// disables its category in the popup.
			initParams[i].m_Active = m_SortLabel[i].gameObject.activeSelf;
		}
		
		List<EventDelegate> del = new List<EventDelegate>();
		// Confirming the popup runs OnSortOKClick, which re-sorts and re-attaches without
		// recreating icons.
		del.Add( new EventDelegate( OnSortOKClick ) );
		
        // Entry hands over the options and callback; Apply follows before the labels read back the
        // chosen names.
        m_PopupSort.Entry(initParams, del);
        m_PopupSort.Apply();

        // ソートラベル設定
        SetupLabel();
    }

    /// <summary>
    /// オンアイコン選択
    /// </summary>
    /// <param name="a_Icon">CCostumeIconが入っているオブジェクト</param>
	public void OnChangeSelectIcon( GameObject a_Icon )
    {		
		// Expects an icon with a non-null m_Wear, so it is meant for costume icons and not for the
		// unequip icon.
		ChangeSelectIcon( a_Icon.GetComponent<CCostumeIcon>().m_Wear.usr_wear_id );
	}
	
	/// <summary>
	/// Linear search for the first icon with that usr_wear_id; the unequip icon never matches, and
	/// null is returned when nothing does.
	/// </summary>
	public CCostumeIcon GetIcon( string a_usr_wear_id )
	{
		foreach(CCostumeIcon icon in m_CostumeIconList){
			if( icon.m_Wear != null && icon.m_Wear.usr_wear_id == a_usr_wear_id){
				return icon;
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// アイコン選択
	/// </summary>
	public void ChangeSelectIcon( string a_usr_wear_id )
	{
		// bMaxOver marks a refused selection, whether because of the limit or the lock and
		// wear-set checks.
		bool			bMaxOver = false;
		CCostumeIcon	SelIcon  = null;
		
		SelIcon = GetIcon( a_usr_wear_id ); 
		
		if(SelIcon != null){
			// Toggles first and counts afterwards, so the count includes this change.
			SelIcon.SelectState = !SelIcon.SelectState;
		}

		int	i   = 0;
		foreach(CCostumeIcon icon in m_CostumeIconList){
			if(icon.SelectState){
				i++;
			}
		}

		// A limit of 0 means no limit. Example: limit 3 and a fourth icon toggled on gives a count
		// of 4, so that icon is set back to unselected.
		if( m_iLimitSelectNum > 0 && m_iLimitSelectNum < i ){
			bMaxOver = true;
			SelIcon.SelectState = false;
		}
		
		// ロックと衣装セット登録済みは強化素材にできないフラグ
		if( m_bLockAndSetErroFlag && m_PopupWin != null && SelIcon.m_Wear != null ){
			bool flag = false;
			// Checked in order: lock first, then a wear-set number other than -1, then, with
			// m_bWearSetAll, membership found in all parameters.
			if( SelIcon.m_Wear.lock_state == 1 ){
				m_PopupWin.Create( "この衣装はロックされているた為\n強化素材にする事はできません。", CPopup.ePOPUP_TYPE.ePOPUP_TYPE_OK );
				flag = true;
			} else if( CMonoSingleton<CParamManager>.Instance.m_CostumeParam.GetCostumeSetNum( SelIcon.m_Wear.usr_wear_id ) != -1 ){
				m_PopupWin.Create( "この衣装は衣装セットに登録されている為\n強化素材にする事はできません。", CPopup.ePOPUP_TYPE.ePOPUP_TYPE_OK );
				flag = true;
			} else if( m_bWearSetAll && CMonoSingleton<CParamManager>.Instance.m_CostumeParam.GetCostumeSetParamFromAllParam( SelIcon.m_Wear.usr_wear_id ) != null ){
				m_PopupWin.Create( "この衣装は衣装セットに登録されている為\n強化素材にする事はできません。", CPopup.ePOPUP_TYPE.ePOPUP_TYPE_OK );
				flag = true;
			}
			
			// A refused icon is unselected, the popup is shown, and the three-step sequence in
			// PopupWindowUpdate is started from step 0.
			if(flag){
				bMaxOver = true;
				
				m_PopupWin.PlayViewAnimation( true );
				
				SelIcon.SelectState = false;
				m_bPopupMode 	  = true;
				m_iSubProgress 	  = 0;
			}
		}
		
		if( bMaxOver ){
			CMonoSingleton<CSoundManager>.Instance.Play(CSoundManager.eSoundType.eST_SE,  8, 1, false, 0, false, 0 );
		} else {
			CMonoSingleton<CSoundManager>.Instance.Play(CSoundManager.eSoundType.eST_SE,  8, 1, false, 0, false, 0 );
		}
	}
	
	/// <summary>
	/// 渡したIDのアイコンのセレクト状態を残して他のアイコンを非選択状態にする
	/// </summary>
	public void DispSelectIconOtherHide(  string a_usr_wear_id  )
	{
		// Single-selection helper by ID: only the matching costume icon stays selected, and "0"
		// selects the unequip icon instead.
		foreach(CCostumeIcon icon in m_CostumeIconList ){
			if( icon.m_Wear != null ){
				if( icon.m_Wear.usr_wear_id == a_usr_wear_id ){
					icon.SelectState = true;
				} else {
					icon.SelectState = false;
				}
			} else {
				if( a_usr_wear_id == "0" ){
					icon.SelectState = true;
				} else {
					icon.SelectState = false;
				}
			}
		}
	}
	
	/// <summary>
	/// 渡したIDのアイコンのセレクト状態を残して他のアイコンを非選択状態にする
	/// </summary>
	public void DispSelectIconOtherHide(  int a_iIdx  )
	{
		// The index is a position in the current sorted list; an index past the end changes
		// nothing, while a negative index matches no icon and unselects all.
		if( m_CostumeIconList.Count <= a_iIdx ){
			return;
		}
		
		for( int i=0; i<m_CostumeIconList.Count; i++ ){
			if( a_iIdx == i ){
				m_CostumeIconList[i].SelectState = true;
			} else {
				m_CostumeIconList[i].SelectState = false;
			}
		}
	}
	
	/// <summary>
	/// EventDelegate用
	/// 渡したIDのアイコンのセレクト状態を残して他のアイコンを非選択状態にする
	/// </summary>
	public void OnDispSelectIconOtherHide(  GameObject a_Icon )
	{
		// The sound plays only for costume icons; the unequip icon is mapped to "0" so it becomes
		// the single selection.
		if( a_Icon.GetComponent<CCostumeIcon>().m_Wear != null ){
			CMonoSingleton<CSoundManager>.Instance.Play(CSoundManager.eSoundType.eST_SE,  8, 1, false, 0, false, 0 );
			DispSelectIconOtherHide(  a_Icon.GetComponent<CCostumeIcon>().m_Wear.usr_wear_id  );
		} else {
			DispSelectIconOtherHide(  "0"  );
		}
	}
	
	/// <summary>
	/// ソートウィンドウ
	/// ON
	/// </summary>
	public void OnSortClick()
	{
        // Opens the sort popup; confirming it calls OnSortOKClick through the delegate registered
        // in SetupPopupSort.
        m_PopupSort.In(false);
	}

	public bool IsPlayAnimationPopupSort()
	{
		return m_PopupSort.IsEndAnimation();
	}
	
	/// <summary>
	/// ソートボタン
	/// OK
	/// </summary>
	public void OnSortOKClick()
	{	
		// ソートラベル設定
		SetupLabel();
		
		// 並び替え用にスクロールから剥がす
		AllIconParentRemove();
		
		// ソート基準設定
		SortProc();
		
		// 全部のIconをRootのDispに添付する
		AttachIconToRoot();
	}
	
	/// <summary>
	/// ソートラベル設定
	/// </summary>
	private void SetupLabel()
	{
        // Label i shows the chosen option name of popup category i; the loop runs once per label.
        for(int i = 0; i < m_SortLabel.Count; ++i)
        {
            m_SortLabel[i].text = m_PopupSort.GetPopupSortListName(i);
        }
	}
	
	/// <summary>
	/// 全部のIconをRootのDispに添付する
	/// </summary>
	private void AttachIconToRoot()
	{
		// 0初期化
		m_iAttachCnt = 0;
		
		// Icon個数分
		foreach(CCostumeIcon costume in m_CostumeIconList){
			// Only costume icons are filtered; the unequip icon is always attached.
			if( costume.m_Wear != null  ){
				if( IsExceptionID( costume.m_Wear.usr_wear_id ) ){
					continue;
				}
				if( !ShelfCheck( costume ) ){
					continue;
				}
				if( !CosTypeCheck( costume ) ){
					continue;
				}
				if( !AccTypeCheck( costume ) ){
					continue;
				}
			}
			
			// 0番目から入れる
	        m_IconRoot.GetComponent<UIGrid>().AddChild(costume.transform );
	        // The local transform is reset after adding so each icon sits cleanly in its grid cell
	        // before Reposition.
	        costume.transform.localPosition = Vector3.zero;
	        costume.transform.localRotation = Quaternion.identity;
	        costume.transform.localScale    = Vector3.one;
	        
	        // アタッチしたら表示する
	        costume.gameObject.SetActive( true );
			
			// Only icons that passed the filters are counted; m_NoList uses this count.
			m_iAttachCnt++;
		}

		if(m_NoList != null){
			if(m_iAttachCnt == 0){
				m_NoList.SetActive(true);
			}else{
				m_NoList.SetActive(false);
			}
		}
		
		// リスト整形
        m_IconRoot.GetComponent<UIGrid>().Reposition();
		
		// After re-attaching, the scroll view is returned to its start.
		if( m_ScrollView != null ){
			m_ScrollView.SetDragAmount( 0f, 0f, false );
			m_ScrollView.ResetPosition();
		}
	}
	
	/// <summary>
	/// 表示するかチェック（アクセサリ）
	/// </summary>
	private bool AccTypeCheck( CCostumeIcon a_Icon )
	{
		// 装備データを使って比較する
		int CosCatAccIdx = m_CosListSort.SearchCategoryIdx( CCostumeListSort.eSORT_CATEGORY.eACCESSORY );
		// The popup's chosen option for the accessory category; -1 means no choice is available
		// and every icon passes.
		int MatCatAccIdx = m_PopupSort.GetPopupSortListIndex( CosCatAccIdx );
		
		if( MatCatAccIdx == -1 ){
			return true;
		}

		// A hidden accessory label turns the filter off even when an option is chosen.
		if( CosCatAccIdx < m_SortLabel.Count && CosCatAccIdx >= 0 && !m_SortLabel[ CosCatAccIdx ].gameObject.activeSelf ){
			return true;
		}

		// Option 0 keeps all; options 1 to 7 keep part ids 5 to 11, for example option 3 keeps
		// only part 7.
		switch( MatCatAccIdx )
		{
		case 0:	/* 全部 */				break;
		case 1:	if( a_Icon.m_Wear.mst_wear_part_id != 5 )		return false;	break;
		case 2:	if( a_Icon.m_Wear.mst_wear_part_id != 6 )		return false;	break;
		case 3:	if( a_Icon.m_Wear.mst_wear_part_id != 7 )		return false;	break;
		case 4:	if( a_Icon.m_Wear.mst_wear_part_id != 8 )		return false;	break;
		case 5:	if( a_Icon.m_Wear.mst_wear_part_id != 9 )		return false;	break;
		case 6:	if( a_Icon.m_Wear.mst_wear_part_id != 10 )	return false;	break;
		case 7:	if( a_Icon.m_Wear.mst_wear_part_id != 11 )	return false;	break;
		}

		return true;
	}
	
	/// <summary>
	/// 表示するかチェック（衣装）
	/// </summary>
	private bool CosTypeCheck( CCostumeIcon a_Icon )
	{
		// 装備データを使って比較する
		int MatCat = m_PopupSort.GetPopupSortListIndex( m_CosListSort.SearchCategoryIdx( CCostumeListSort.eSORT_CATEGORY.eCOSTYPE ) );
		
		// -1 means there is no costume type choice, so no filtering is done.
		if( MatCat == -1 ){
			return true;
		}
		
        // Options 1 to 10 keep part id option plus one, for example option 4 keeps part 5; option
        // 11 keeps part 1.
        switch (MatCat)
        {
            case 0: /* 全部 */ break;
            case 1: if (a_Icon.m_Wear.mst_wear_part_id != 2) return false; break;
            case 2: if (a_Icon.m_Wear.mst_wear_part_id != 3) return false; break;
            case 3: if (a_Icon.m_Wear.mst_wear_part_id != 4) return false; break;
            case 4: if (a_Icon.m_Wear.mst_wear_part_id != 5) return false; break;
            case 5: if (a_Icon.m_Wear.mst_wear_part_id != 6) return false; break;
            case 6: if (a_Icon.m_Wear.mst_wear_part_id != 7) return false; break;
            case 7: if (a_Icon.m_Wear.mst_wear_part_id != 8) return false; break;
            case 8: if (a_Icon.m_Wear.mst_wear_part_id != 9) return false; break;
            case 9: if (a_Icon.m_Wear.mst_wear_part_id != 10) return false; break;
            case 10: if (a_Icon.m_Wear.mst_wear_part_id != 11) return false; break;
            case 11: if (a_Icon.m_Wear.mst_wear_part_id != 1) return false; break;
        }
		return true;
	}
	
	/// <summary>
	/// 表示するかチェック（所持場所）
	/// </summary>
	private bool ShelfCheck( CCostumeIcon a_Icon )
	{
		// 装備データを使って比較する
		CAsGetMyCharacter	idolMy = null;
		int					iID    = 0;

		// The popup option index is turned into a shelf code by GetIdxConvNum, since the options
		// offered differ per sort type.
		int MatCat = m_PopupSort.GetPopupSortListIndex( m_CosListSort.SearchCategoryIdx( CCostumeListSort.eSORT_CATEGORY.eSHELF ) );
		if( MatCat >= 0 ){
			MatCat = m_CosListSort.GetIdxConvNum( CCostumeListSort.eSORT_CATEGORY.eSHELF, MatCat );
		}
		
		if( MatCat == -1 ){
			return true;
		}

		// どこの所持場所かチェック
		switch( MatCat )
		{
		// Codes: 0 all; 3 only unequipped costumes ("0"); 1 unequipped or worn by the selected
		// idol; 2 unequipped or worn by m_SelectUsrCharaId; 4 and above, one idol shelf.
		case 0:	/* 全部 */	break;
		case 3:	if( a_Icon.m_Wear.usr_character_id != "0" ){ return false; } break;		// 装備無しチェック
		case 1:
			CAsGetMyCharacter idolSelect = CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetSelectIdolParam();
			if( a_Icon.m_Wear.usr_character_id != "0" && a_Icon.m_Wear.usr_character_id != idolSelect.usr_character_id ){ return false; }	break;
		case 2:
            if (a_Icon.m_Wear.usr_character_id != "0" && a_Icon.m_Wear.usr_character_id != m_SelectUsrCharaId){ return false; }	break;
		default:
			// Codes from 4 up map to idol shelf entries: code 6 reads shelf entry 2.
			iID = MatCat - 4;
			
			string sheldIdolID = m_CosListSort.GetSheldIdolID( iID );
			bool   IdolOwn = false;

			// アイドルが自分の持ってるアイドルか探す
			for (int i = 0; i < CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetIdolMax(); i++)
            {
				idolMy = CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetIdolParam(i);
				if(idolMy.usr_character_id == sheldIdolID){
					IdolOwn = true;
					break;
				}
			}
			// When the shelf idol is not among the owned idols, no filter is applied and the icon
			// is shown.
			if( IdolOwn && idolMy.usr_character_id != a_Icon.m_Wear.usr_character_id ){ return false; }
			
			break;
		}
		return true;
	}
	
	/// <summary>
	/// 選択中アイドルのID取得
	/// </summary>
	public string GetShelfUser()
	{
		string retStr   = "0";
		// Uses the same shelf codes as ShelfCheck: 3 returns "0", 1 the selected idol, 2
		// m_SelectUsrCharaId, and codes from 4 up the idol of shelf entry code minus 4.
		int    SheldCat = GetShelfMode();
		
		switch( SheldCat )
		{
		case 3:	break;		// 装備無しチェック
		case 1:
			retStr = CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetSelectIdolParam().usr_character_id;
			break;
		case 2:
			retStr = m_SelectUsrCharaId;
			break;
		default:
			retStr = m_CosListSort.GetSheldIdolID( SheldCat - 4 );
			break;
		}
		
		return retStr;
	}
	
	/// <summary>
	/// 選択中の所持場所を取得
	/// </summary>
	/// <returns></returns>
	public int GetShelfMode()
	{
		// Returns -1 when no shelf choice is available, otherwise the converted shelf code.
		int	SheldCat = m_PopupSort.GetPopupSortListIndex( m_CosListSort.SearchCategoryIdx( CCostumeListSort.eSORT_CATEGORY.eSHELF ) );
		if( SheldCat >= 0 ){
			SheldCat = m_CosListSort.GetIdxConvNum( CCostumeListSort.eSORT_CATEGORY.eSHELF, SheldCat );
		}
		
		return SheldCat;
	}
	
	/// <summary>
	/// ソート
	/// </summary>
	private void SortProc()
	{
		// Status option picks the ItemSort key; an up/down option of 1 reverses the result.
		int iIdx   = m_PopupSort.GetPopupSortListIndex( m_CosListSort.SearchCategoryIdx( CCostumeListSort.eSORT_CATEGORY.eSTATUS ) );
		int iUpDwn = m_PopupSort.GetPopupSortListIndex( m_CosListSort.SearchCategoryIdx( CCostumeListSort.eSORT_CATEGORY.eUPDOWN ) );

		// ItemSort breaks ties by master and user wear IDs, so equal keys still get a fixed order.
		m_CostumeIconList.Sort( delegate(CCostumeIcon a, CCostumeIcon b) { return ItemSort(iIdx, a, b); } );
		// Descending order keeps the unequip icon at the front: [none, A, B, C] becomes [none, C,
		// B, A].
		if( iUpDwn == 1 && m_CostumeIconList.Count > 0 ){
			if( m_CostumeIconList[ 0 ].m_Wear == null ){
				m_CostumeIconList.Reverse(1, m_CostumeIconList.Count-1  );
			} else {
				m_CostumeIconList.Reverse();
			}
		}
	}
	
	/// <summary>
	/// ソート用
	/// </summary>
	private int ItemSort( int a_iIdx, CCostumeIcon a_a, CCostumeIcon a_b )
	{
		// Status options 0 to 10 compare name, dance, vocal, rhythm, influence, skill name, skill
		// level, rarity, genre, level and base_up.
		int ret = 0; 
		
		if(a_a.m_Wear != null && a_b.m_Wear != null){
            switch (a_iIdx)
            {
                case 0: ret = string.Compare(a_a.m_sWearName, a_b.m_sWearName); break;
                case 1: ret = a_a.m_Wear.wear_status.dance_notes.CompareTo(a_b.m_Wear.wear_status.dance_notes); break;
                case 2: ret = a_a.m_Wear.wear_status.vocal_notes.CompareTo(a_b.m_Wear.wear_status.vocal_notes); break;
                case 3: ret = a_a.m_Wear.wear_status.rhythm_notes.CompareTo(a_b.m_Wear.wear_status.rhythm_notes); break;
                case 4: ret = a_a.m_Wear.wear_status.influence_notes.CompareTo(a_b.m_Wear.wear_status.influence_notes); break;
                case 5: ret = string.Compare(a_a.m_sSkillName, a_b.m_sSkillName); break;
                case 6: ret = a_a.m_Wear.skill_level.CompareTo(a_b.m_Wear.skill_level); break;
                case 7: ret = a_a.m_Wear.mst_wear_rarity_id.CompareTo(a_b.m_Wear.mst_wear_rarity_id); break;
                case 8: ret = a_a.m_iGenreID.CompareTo(a_b.m_iGenreID); break;
				case 9: ret = a_a.m_Wear.wear_status.level.CompareTo(a_b.m_Wear.wear_status.level); break;
				case 10: ret = a_a.m_Wear.wear_status.base_up.CompareTo(a_b.m_Wear.wear_status.base_up); break;
                default: break;
            }

            if (ret == 0)
            {
                ret = a_a.m_Wear.mst_wear_id.CompareTo(a_b.m_Wear.mst_wear_id);
            }
            if (ret == 0)
            {
                // User wear IDs are compared as numbers, so "9" sorts before "10".
                long idA = long.Parse(a_a.m_Wear.usr_wear_id);
                long idB = long.Parse(a_b.m_Wear.usr_wear_id);
                ret = idA.CompareTo(idB);
            }
		}
		// The unequip icon, with a null m_Wear, always sorts before costume icons.
		if(a_a.m_Wear == null){
			ret = (a_b.m_Wear == null) ? 0 : -1;
		} else if(a_b.m_Wear == null){
			ret = 1;
		}
		
		return ret;
	}
	
	/// <summary>
	/// リストアイコンすべてSet操作から外す
	/// </summary>
	private void AllIconParentRemove()
	{
		// Detaches and hides every icon so AttachIconToRoot can add them back to the grid in the
		// new order.
		foreach(CCostumeIcon costume in m_CostumeIconList){
			costume.gameObject.transform.parent 	  = null;
			costume.gameObject.SetActive( false );
		}
	}
	
	/// <summary>
	/// リストアイコンすべて削除
	/// </summary>
	private void AllIconDelete()
	{
		// Each icon is activated and detached before being destroyed at once; the list itself is
		// cleared later by IconCreate.
		foreach(CCostumeIcon costume in m_CostumeIconList){
			costume.gameObject.SetActive( true );
			costume.gameObject.transform.parent = null;
			GameObject.DestroyImmediate( costume.gameObject );
		}
	}
	
	/// <summary>
	/// 現在の選択数を取得
	/// </summary>
	/// <returns></returns>
	public int GetSelectCnt()
	{
		// Counts every selected icon in the list, attached or not, including the unequip icon.
		int i=0;
		
		foreach(CCostumeIcon costume in m_CostumeIconList){
			if(costume.SelectState){
				i++;
			}
		}
		
		return i;
	}
	
	/// <summary>
	/// 全部選択カーソルを非表示にする
	/// </summary>
	public void AllSelectCursorHide()
	{
		foreach(CCostumeIcon costume in m_CostumeIconList){
			costume.SelectState = false;
		}
	}
	
	/// <summary>
	/// アタッチしているCCOsumeIconの数を取得する
	/// </summary>
	/// <returns></returns>
	public int GetAttachCnt()
	{
		// The value from the last attach pass, minus icons released since then.
		return m_iAttachCnt;
	}
	
	/// <summary>
	/// 選択している　かつ　ゲームオブジェクトのアタッチが外れているものをリストから解放して削除
	/// </summary>
	public void SelectIconRelease()
	{
		// Each outer pass removes at most one selected icon and then leaves the inner foreach,
		// because removing from a list during foreach is not allowed; passes are capped at the
		// starting count.
		int num = m_CostumeIconList.Count;
		for(int i=0; i<num; i++){
			foreach(CCostumeIcon costume in m_CostumeIconList){
				if(costume.SelectState){
					// ルートから外れている
					if(costume.gameObject.transform.parent != null){
						// The attach count only drops for icons that still have a parent when they
						// are removed.
						m_iAttachCnt--;
					}
					
					// 削除
					m_CostumeIconList.Remove( costume );
					// Removed from the list first, then released through the icon's own Release.
					costume.Release();
					break;
				}
			}
		}
	}
}
