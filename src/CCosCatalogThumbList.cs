/*
 * Shows the costume catalog as a filtered, sorted grid of icons with an optional selection limit.
 * Setup prepares the sort popup from saved choices, creates one inactive icon per qualifying
 * catalog entry, sorts the icon list, and attaches to the grid the icons that pass the idol, part
 * and exclusion filters. Confirming the popup repeats the detach, sort and attach steps on the
 * same icons. The popup's current indices are read on every comparison and filter pass, so the
 * popup must be set up before sorting or attaching.
 */
using UnityEngine;

using System.Collections.Generic;

public class CCosCatalogThumbList : MonoBehaviour
{
    /// <summary>
    /// アイコン配置先
    /// </summary>
    [SerializeField]
    private GameObject m_IconRoot;
    /// <summary>
    /// アイコンベース
    /// </summary>
    [SerializeField]
    private CCostumeIcon m_IconBase;
    /// <summary>
    /// ソートラベル
    /// </summary>
    [SerializeField]
    private List<UILabel> m_SortLabel;
    /// <summary>
    /// ソートポップアップ
    /// </summary>
    [SerializeField]
    private CPopupSort m_PopupSort;

    [SerializeField]
    private UIScrollView m_ScrollView;

    /// <summary>
    /// アイコンタイプ
    /// </summary>
    private CCostumeIcon.eVIEW_TYPE m_IconViewType;

    /// <summary>
    /// 選択制限
    /// </summary>
    private int m_iLimitSelectNum;

    /// <summary>
    /// Counts the icons attached by the last AttachIconToRoot call, and GetDispNum returns it.
    /// </summary>
    private int m_iDispNum = 0;

    /// <summary>
    /// コスアイコンのゲームオブジェクト
    /// </summary>
    private List<CCostumeIcon> m_CostumeIconList = new List<CCostumeIcon>();

    /// <summary>
    /// ソートクラス
    /// </summary>
    private CCosCatalogSort m_CosCatalogSort = new CCosCatalogSort();

    /// <summary>
    /// Holds the usr_wear_id values whose icons AttachIconToRoot skips. Duplicates are allowed,
    /// because Contains only checks presence.
    /// </summary>
    private List<string> m_ExceptionIDList = new List<string>();

    private void Awake()
    {
    }

    private void Start()
    {
    }

    private void Update()
    {
    }

    /// <summary>
    /// Zero or a negative number means no limit in ChangeSelectIcon.
    /// </summary>
    public void SetLimitSelectNum(int a_iNum)
    {
        m_iLimitSelectNum = a_iNum;
    }

    public List<CCostumeIcon> GetCostumeIconList()
    {
        return m_CostumeIconList;
    }

    public void AddExceptionID(string a_usr_wear_id)
    {
        m_ExceptionIDList.Add(a_usr_wear_id);
    }

    public void ClearExceptionID()
    {
        m_ExceptionIDList.Clear();
    }

    private bool IsExceptionID(string a_usr_wear_id)
    {
        return m_ExceptionIDList.Contains(a_usr_wear_id);
    }

    /// <summary>
    /// The order matters. The popup must hold its indices before SortProc and AttachIconToRoot read
    /// them, and icons from an earlier Setup are detached before the list is rebuilt so they leave
    /// the grid.
    /// </summary>
    public void Setup()
    {
        // ポップアップ準備
        SetupPopupSort();

        // 全アイコンを親子付けを外す
        AllIconParentRemove();

        // アイコンを作成
        IconCreate();

        // ソート
        SortProc();

        // アイコンをルートに配置
        AttachIconToRoot();
    }

    /// <summary>
    /// ソートラベルビジブル設定
    /// </summary>
    public void SetLabelVisible(int a_iLabelIdx, bool a_bVisible)
    {
        m_SortLabel[a_iLabelIdx].gameObject.SetActive(a_bVisible);
    }

    /// <summary>
    /// アイコン表示タイプ設定
    /// </summary>
    public void SetIconViewType(CCostumeIcon.eVIEW_TYPE a_IconViewType)
    {
        m_IconViewType = a_IconViewType;

        // Only existing icons are updated here, while icons made later by IconCreate take
        // m_IconViewType when they are created.
        foreach (CCostumeIcon icon in m_CostumeIconList)
        {
            icon.m_ViewType = m_IconViewType;
            icon.ViewChange();
        }
    }

    /// <summary>
    /// アイコンを作る
    /// </summary>
    public void IconCreate()
    {
        CAsGetMyCharacter idolParam = CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetSelectIdolParam();
        CAsMstWear wear = null;

        m_CostumeIconList.Clear();
        for (int i = 0; i < CMonoSingleton<CParamManager>.Instance.m_CostumeParam.GetCotumeCatalogParamMax(); ++i)
        {
            // Entries whose part id equals eACCESSORY_NONE, or whose catalog_no is 0, get no icon.
            wear = CMonoSingleton<CParamManager>.Instance.m_CostumeParam.GetCotumeCatalogParam(i);
            
            // ルーム衣装は除外
            if (wear.mst_wear_part_id == (float)CCostumeParam.eCOSTUME_PARTS_ID.eACCESSORY_NONE)		// ルーム
            {
                continue;
            }

            // カタログ衣装で無い物は除外
            if (wear.catalog_no == 0)
            {
                continue;
            }
            
            // オブジェクトを生成
            GameObject icon_obj = GameObject.Instantiate(m_IconBase.gameObject);
            // 生成したオブジェクトを配列に
            m_CostumeIconList.Add(icon_obj.GetComponent<CCostumeIcon>());

            // m_Index and the object name both keep the catalog position i, so there are gaps
            // where entries were skipped. m_Wear and m_WearSet start null, leaving only m_MstWear
            // filled.
            int iListMax = m_CostumeIconList.Count-1;
            // 衣装クラスに必要な情報を入れていく
            m_CostumeIconList[iListMax].m_Index = i;
            m_CostumeIconList[iListMax].m_Wear = null;
            m_CostumeIconList[iListMax].m_WearSet = null;
            m_CostumeIconList[iListMax].m_MstWear = wear;

            // 所持している場合
            if (wear.possess_flag == 1)
            {
                //サムネイル情報登録
				CMstWearThumbnail.CMstWearThumbnailData pWearThumbnail = CMonoSingleton<CTableManager>.Instance.m_MstWearThumbnail.GetMstWearThumbnailData(wear.mst_wear_id,idolParam.mst_class_id);
                // Owned costumes use the thumbnail for this wear and the selected idol's class. If
                // no row is found, the icon's sprite fields are not assigned here.
                if(!CMonoSingleton<CTableManager>.Instance.m_MstWearThumbnail.IsNullOrEmpty(pWearThumbnail))
                {
					m_CostumeIconList[iListMax].m_iIconResourceID = pWearThumbnail.resource_id;
					m_CostumeIconList[iListMax].m_IconSpriteName   = pWearThumbnail.sprite_name;
				}
            }
            else
            {
                // Costumes that are not owned all share one fixed placeholder resource and sprite.
                m_CostumeIconList[iListMax].m_iIconResourceID = 46;
                m_CostumeIconList[iListMax].m_IconSpriteName = "tex_21thum_cos_99common_001";
            }
            m_CostumeIconList[iListMax].m_ViewType = m_IconViewType;
            m_CostumeIconList[iListMax].SetNow();
            icon_obj.name = i.ToString();

            // 一旦非アクティブ
            m_CostumeIconList[iListMax].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// ソートポップアップ準備
    /// </summary>
    private void SetupPopupSort()
    {
        // ポップアップの初期化
        CPopupSort.PopupInitParam[] initParam = m_CosCatalogSort.SetUpSort();

        // Loads the saved user data so each category's popup opens at the index last saved in
        // cosCatalogSort, which needs at least one entry per category.
        CMonoSingleton<CSaveDataManager>.Instance.Load<CUserParameter>(CSaveDataManager.eDATA_TYPE.eUSER_DATA);
        CUserParameter userParameter = CMonoSingleton<CSaveDataManager>.Instance.GetData<CUserParameter>(CSaveDataManager.eDATA_TYPE.eUSER_DATA);
        // 前回保存した値を適応させる
        for (int i = 0; i < (int)CCosCatalogSort.eSORT_CATEGORY.eMAX; ++i)
        {
            initParam[i].m_DefaultIndex = userParameter.cosCatalogSort[i];
        }

        // OnSortOKClick is the only callback registered, so confirming the popup relabels,
        // re-sorts and re-filters the grid.
        List<EventDelegate> del = new List<EventDelegate>();
        // デリゲート設定
        del.Add(new EventDelegate(OnSortOKClick));

        // ポップアップ準備
        m_PopupSort.Entry(initParam, del);

        // 適応
        m_PopupSort.Apply();

        // ラベルセット
        SetupLabel();
    }

    /// <summary>
    /// 選択アイコン変更
    /// </summary>
    public void OnChangeSelectIcon(GameObject a_Icon)
    {
        ChangeSelectIcon(a_Icon.GetComponent<CCostumeIcon>().m_Wear.usr_wear_id);
    }
    /// <summary>
    /// 選択アイコン変更
    /// </summary>
    public void ChangeSelectIcon(string a_usr_wear_id)
    {
        // Toggles the first icon whose usr_wear_id matches, then counts all selected icons, and
        // undoes the toggle if a positive limit is exceeded. For example, with a limit of 3 and
        // three selected, selecting a fourth makes the count 4, so it is switched back off.
        // Deselecting is never blocked.
        CCostumeIcon selectObj = null;

        int iSelectTotalNum = 0;

        // 指定された物を反転させる
        foreach (CCostumeIcon icon in m_CostumeIconList)
        {
            if (icon.m_Wear.usr_wear_id == a_usr_wear_id)
            {
                icon.SelectState = !icon.SelectState;
                selectObj = icon;
                break;
            }
        }

        foreach (CCostumeIcon icon in m_CostumeIconList)
        {
            if (icon.SelectState)
            {
                iSelectTotalNum++;
            }
        }
        // 制限よりオーバー
        if (m_iLimitSelectNum > 0 && m_iLimitSelectNum < iSelectTotalNum)
        {
            selectObj.SelectState = false;
        }
    }

    /// <summary>
    /// 指定された衣装以外を非表示
    /// </summary>
    public void DispSelectIconOtherHide(string a_usr_wear_id)
    {
        // Only the selection state changes: the matching icon becomes selected and every other
        // icon is deselected, with no limit check and no change to visibility.
        foreach (CCostumeIcon icon in m_CostumeIconList)
        {
            // 指定された物
            if (icon.m_Wear.usr_wear_id == a_usr_wear_id)
            {
                icon.SelectState = true;
            }
            else
            {
                icon.SelectState = false;
            }
        }
    }

    /// <summary>
    /// 指定された衣装以外を非表示
    /// </summary>
    public void OnDispSelectIconOtherHide(GameObject a_Icon)
    {
        DispSelectIconOtherHide(a_Icon.GetComponent<CCostumeIcon>().m_Wear.usr_wear_id);
    }

    /// <summary>
    /// ソートクリック
    /// </summary>
    public void OnSortClick()
    {
        m_PopupSort.In(false);
    }

    /// <summary>
    /// ソートポップアップOK
    /// </summary>
    public void OnSortOKClick()
    {
        // ラベルセット
        SetupLabel();

        // 全アイコンを親子付けを外す
        AllIconParentRemove();

        // ソート
        SortProc();

        // アイコンをルートに配置
        AttachIconToRoot();
    }

    /// <summary>
    /// ラベルセットアップ
    /// </summary>
    private void SetupLabel()
    {
        int i = 0;
        // Label i shows the current option name of popup category i, so labels pair with
        // categories by position.
        for (i = 0; i < m_SortLabel.Count; ++i)
        {
            m_SortLabel[i].text = m_PopupSort.GetPopupSortListName(i);
        }
    }

    /// <summary>
    /// 衣装アイコンをルートにくっつける
    /// </summary>
    private void AttachIconToRoot()
    {
        // Both indices are read once per pass. The idol index counts the no-filter option as 0, so
        // idol n of the parameter list is at n + 1.
        int iTypeIdx = m_PopupSort.GetPopupSortListIndex((int)CCosCatalogSort.eSORT_CATEGORY.eCOSTYPE);
        int iIdolIdx = m_PopupSort.GetPopupSortListIndex((int)CCosCatalogSort.eSORT_CATEGORY.eIDOL);

        CAsGetMyCharacter pMyCharacter = null;

        // Icons arrive detached and inactive. Only those that pass every filter are re-added, in
        // list order, which is the sorted order.
        m_iDispNum = 0;
        foreach (CCostumeIcon icon in m_CostumeIconList)
        {
            // Icons with no m_Wear cannot be excluded by ID.
            if (icon.m_Wear != null && IsExceptionID(icon.m_Wear.usr_wear_id))
            {
                continue;
            }

            // eSORT_CATEGORY.eIDOL is 0, so this compares against the first popup option, the one
            // with no idol, and under it every icon passes.
            bool hit_flg = false;

            // アイドルの指定がなかった場合は、強制的にヒットフラグをおこす
            if (iIdolIdx == (int)CCosCatalogSort.eSORT_CATEGORY.eIDOL)
            {
                hit_flg = true;
            }
            // アイドルの紐付け指定がある
            else
            {
                // アイドルフリー衣装のやつ
                if (iIdolIdx < 0)
                {
                    // A negative index is replaced by 1, the first idol. Because iIdolIdx is
                    // declared outside the loop, the replacement also holds for the remaining
                    // icons.
                    iIdolIdx = 1;
                    Debug.LogError("[AttachIconToRoot] iIdolIdx < 0");
                }

                // idarray属性の場合は別で処理をしないとだめ
                if (icon.m_MstWear.usr_character_id != null)
                {
                    // 衣装のmst_class_idとアイドルのmst_class_idと一致してたら表示
                    pMyCharacter = CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetIdolParam(iIdolIdx - 1);

                    // Under an idol filter, an icon shows only if its usr_character_id array
                    // contains that idol's character ID, and icons whose array is null stay
                    // hidden. For example, popup index 3 looks up GetIdolParam(2).
                    for (int i = 0; i < icon.m_MstWear.usr_character_id.Length; ++i)
                    {
                        if (icon.m_MstWear.usr_character_id[i] == pMyCharacter.usr_character_id)
                        {
                            hit_flg = true;
                            break;
                        }
                    }
                }
            }

            if(!hit_flg)
            {
                continue;
            }

            // 衣装のタイプの分別
            switch ((CCosCatalogSort.eSORT_COS_TYPE)iTypeIdx)
            {
                // 衣装全部
                case CCosCatalogSort.eSORT_COS_TYPE.eALL:
                    // 表示する
                    break;
                // Each case keeps only icons whose mst_wear_part_id equals the part for the chosen
                // option. A continue here skips to the next icon, not just out of the switch.
                // eALL, and any index outside the enum, keep the icon.
                case CCosCatalogSort.eSORT_COS_TYPE.eFULLBODY:
                    if (icon.m_MstWear.mst_wear_part_id != (int)CCostumeParam.eCOSTUME_PARTS_ID.eFULLBODY)
                    {
                        continue;
                    }
                    break;
                case CCosCatalogSort.eSORT_COS_TYPE.eTOPS:
                    if (icon.m_MstWear.mst_wear_part_id != (int)CCostumeParam.eCOSTUME_PARTS_ID.eTOPS)
                    {
                        continue;
                    }
                    break;
                case CCosCatalogSort.eSORT_COS_TYPE.eBOTTOMS:
                    if (icon.m_MstWear.mst_wear_part_id != (int)CCostumeParam.eCOSTUME_PARTS_ID.eBOTTOMS)
                    {
                        continue;
                    }
                    break;
                case CCosCatalogSort.eSORT_COS_TYPE.eACC_HEAD_FULL:
                    if (icon.m_MstWear.mst_wear_part_id != (int)CCostumeParam.eCOSTUME_PARTS_ID.eACCESSORY_FULLFACE)
                    {
                        continue;
                    }
                    break;
                case CCosCatalogSort.eSORT_COS_TYPE.eACC_HEAD:
                    if (icon.m_MstWear.mst_wear_part_id != (int)CCostumeParam.eCOSTUME_PARTS_ID.eACCESSORY_HEAD)
                    {
                        continue;
                    }
                    break;
                case CCosCatalogSort.eSORT_COS_TYPE.eACC_FACE:
                    if (icon.m_MstWear.mst_wear_part_id != (int)CCostumeParam.eCOSTUME_PARTS_ID.eACCESSORY_FACE)
                    {
                        continue;
                    }
                    break;
                case CCosCatalogSort.eSORT_COS_TYPE.eACC_EAR:
                    if (icon.m_MstWear.mst_wear_part_id != (int)CCostumeParam.eCOSTUME_PARTS_ID.eACCESSORY_EAR)
                    {
                        continue;
                    }
                    break;
                case CCosCatalogSort.eSORT_COS_TYPE.eACC_ARM:
                    if (icon.m_MstWear.mst_wear_part_id != (int)CCostumeParam.eCOSTUME_PARTS_ID.eACCESSORY_ARM)
                    {
                        continue;
                    }
                    break;
                case CCosCatalogSort.eSORT_COS_TYPE.eACC_BACK:
                    if (icon.m_MstWear.mst_wear_part_id != (int)CCostumeParam.eCOSTUME_PARTS_ID.eACCESSORY_BACK)
                    {
                        continue;
                    }
                    break;
                case CCosCatalogSort.eSORT_COS_TYPE.eACC_HIP:
                    if (icon.m_MstWear.mst_wear_part_id != (int)CCostumeParam.eCOSTUME_PARTS_ID.eACCESSORY_HIP)
                    {
                        continue;
                    }
                    break;

            }

            // The local transform is reset after parenting so an icon's earlier position, rotation
            // or scale does not carry into the grid. Reposition after the loop then lays out all
            // added children.
            m_IconRoot.GetComponent<UIGrid>().AddChild(icon.transform);
            icon.transform.localPosition = Vector3.zero;
            icon.transform.localRotation = Quaternion.identity;
            icon.transform.localScale = Vector3.one;
            icon.gameObject.SetActive(true);

            m_iDispNum++;
        }
        m_IconRoot.GetComponent<UIGrid>().Reposition();
        // Sets the scroll view's drag amount to 0 on both axes after each re-layout, so each new
        // filter result starts from the same scroll position.
        m_ScrollView.SetDragAmount(0.0f, 0.0f, false);
    }

    /// <summary>
    /// コスアイコンをソートする
    /// </summary>
    private void SortProc()
    {
        // List.Sort is not stable, so CompareFunc ends with a catalog_no tie-break that keeps
        // equal items in a fixed order.
        m_CostumeIconList.Sort(CompareFunc);
    }

    /// <summary>
    /// ソートの関数
    /// </summary>
    private int CompareFunc(CCostumeIcon a, CCostumeIcon b)
    {
        // 現在の昇降順、ステータスを取得
        int sortUpDown = m_PopupSort.GetPopupSortListIndex((int)CCosCatalogSort.eSORT_CATEGORY.eSORT);
        // Both indices are read from the popup on every comparison, so they must not change while
        // Sort runs.
        int sortStatus = m_PopupSort.GetPopupSortListIndex((int)CCosCatalogSort.eSORT_CATEGORY.eSTATUS);

        int returnValue = 0;

        // ソートに合わせて比較
        switch ((CCosCatalogSort.eSORT_STATUS) sortStatus)
        {
            // The name comparison uses culture-sensitive string.Compare. Rarity, genre and catalog
            // number compare by integer difference, where a negative result puts a first.
            case CCosCatalogSort.eSORT_STATUS.eCOS_NAME:
                returnValue = string.Compare(a.m_sWearName,b.m_sWearName);
                break;
            case CCosCatalogSort.eSORT_STATUS.eRARE:
                returnValue = a.m_MstWear.mst_wear_rarity_id - b.m_MstWear.mst_wear_rarity_id;
                break;
            case CCosCatalogSort.eSORT_STATUS.eGENRE:
                returnValue = a.m_iGenreID - b.m_iGenreID;
                break;
            case CCosCatalogSort.eSORT_STATUS.eCATALOG_NO:
                returnValue = a.m_MstWear.catalog_no - b.m_MstWear.catalog_no;
                break;
        }

        // ソート 昇順降順
        switch ((CCosCatalogSort.eSORT_UP_DOWN)sortUpDown)
        {
            case CCosCatalogSort.eSORT_UP_DOWN.eUP:
                break;
            case CCosCatalogSort.eSORT_UP_DOWN.eDOWN:
                // Descending only negates the key result, and the possession rule and tie-break
                // below are applied afterwards without being reversed.
                returnValue *= -1;
                break;
        }

        // カタログ番号を引いて "持っているカタログを優先" という処理
        if (sortStatus != (int)CCosCatalogSort.eSORT_STATUS.eCATALOG_NO)
        {
            // For every key except catalog number, possession overrides the key: owned comes
            // before unowned, and two unowned costumes compare equal so they fall back to catalog
            // order. For example, sorting by rarity descending, owned A (rarity 3) against unowned
            // B (rarity 5) gives -1, which puts A first.
            if (a.m_MstWear.possess_flag == 0)
            {
                if (b.m_MstWear.possess_flag == 0)
                {
                    returnValue = 0;
                }
                else
                {
                    returnValue = 1;
                }
            }
            else
            {
                if (b.m_MstWear.possess_flag == 0)
                {
                    returnValue = -1;
                }
            }
        }

        // もし値が同じだったら、カタログ番号をソートして中身順もかわらないようにする
        if (returnValue == 0)
        {
            // Ties always end in ascending catalog_no, whatever the direction, and sorting by
            // catalog number itself ignores possession.
            returnValue = a.m_MstWear.catalog_no - b.m_MstWear.catalog_no;
        }
        return returnValue;
    }

    /// <summary>
    /// 全コスアイコンゲームオブジェクトの親子付けを外す
    /// </summary>
    private void AllIconParentRemove()
    {
        foreach (CCostumeIcon icon in m_CostumeIconList)
        {
            // Clearing the parent and deactivating lets AttachIconToRoot rebuild the grid from
            // scratch in the new order.
            icon.gameObject.transform.parent = null;
            icon.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 現在のアイコンの数を取得
    /// </summary>
    public int GetDispNum()
    {
        return m_iDispNum;
    }

    /// <summary>
    /// アイコン情報の破棄
    /// </summary>
    public void ReleaseCostumeIconList()
    {
        // Release is called on each icon before the list is emptied. Afterwards AttachIconToRoot
        // has nothing to attach until IconCreate runs again.
        if (m_CostumeIconList == null)
        {
            return;
        }

        for (int i = 0; i < m_CostumeIconList.Count; ++i)
        {
            m_CostumeIconList[i].Release();
        }

        m_CostumeIconList.Clear();
    }
}
