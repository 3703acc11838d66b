/*
 * Drives the costume catalog screen as a per-frame state machine. Update steps m_Progress through
 * startup (network request, thumbnail setup, dialog icon load, table load), the scene
 * in-animation, an idle state, a detail view and the scene change. m_iSubProgress counts the steps
 * inside FuncStartNetwork and FuncView, and Update zeroes it whenever it changes m_Progress. UI
 * callbacks never change scenes directly: they set m_iNextSceneID or jump m_Progress to eVIEW, and
 * Update acts on that. Clicking an owned costume opens the status dialog and color list, and
 * picking a character or color builds slot IDs in LoadIdolPreview for the preview model.
 */
using System.Collections.Generic;
using UnityEngine;
using JsonFx.Json;
using System.Collections;

public class CCosCatalog : CSceneBase
{
    public CWindowBaseExtension m_Main;
    public CCosCatalogThumbList m_ThumbList;
    public CCosCatalogColorList m_ColorList;
    public GameObject m_View;
    public CCosStatusDialog m_CosStatusDialog;
    public CPopupSort m_PopupSort;
    public CCharacterPreview m_IdolPreview;

    /// <summary>
    /// Last thumbnail picked by ThumbClick; LoadIdolPreview reads its m_MstWear, so a preview can
    /// only be built after ThumbClick has set it.
    /// </summary>
    private CCostumeIcon m_SelectIcon;
    /// <summary>
    /// Taken from the clicked star icon's GameObject name in StarIconClick and used as the key for
    /// idol parameter lookups.
    /// </summary>
    private string m_SelectCharacterID;
    /// <summary>
    /// Filled by the LoadTable coroutine and null until that coroutine finishes; GetListInfo reads
    /// it.
    /// </summary>
    private CPreviewActionList m_ActionList;

    /// <summary>
    /// Handle returned by CResourceManager.Load, polled with IsLoadEnd and then used to fetch the
    /// JSON text.
    /// </summary>
    private int m_iLoadID;

    /// <summary>
    /// Order matters because most states advance with ++m_Progress, so inserting a value changes
    /// which state comes next; eVIEW is entered only from ThumbClick and goes back to eUPDATE.
    /// </summary>
    private enum ePROG
    {
        eINIT,
        eSTART_NETWORK,
        eSTART,
        eSTART_WAIT,
        eUPDATE,
        eCHANGE_SCENE,
        eVIEW,
        eMAX,
    };

    private ePROG m_Progress;
    private int m_iSubProgress;

    /// <summary>
    /// -1 means no scene change is pending; any other value is a scene ID that the eUPDATE state
    /// picks up to start the out-animation.
    /// </summary>
    private int m_iNextSceneID = -1;

    /// <summary>
    /// Resets the state machine and turns on the control mask, which stays on until every
    /// in-animation has ended in eSTART_WAIT.
    /// </summary>
    void Start()
    {
        m_Progress = ePROG.eINIT;
        m_iSubProgress = 0;
        m_iNextSceneID = -1;

        CMonoSingleton<CControlMask>.Instance.SetActive(true);
    }

    /// <summary>
    /// Copies the current popup index of every sort category, 0 up to eMAX, into the user save data
    /// and writes it; called right before the scene changes.
    /// </summary>
    public void Save()
    {
        CUserParameter pData = CMonoSingleton<CSaveDataManager>.Instance.GetData<CUserParameter>(CSaveDataManager.eDATA_TYPE.eUSER_DATA);
        for (int i = 0; i < (int)CCosCatalogSort.eSORT_CATEGORY.eMAX; ++i){
            pData.cosCatalogSort[i] = m_PopupSort.GetPopupSortListIndex(i);
        }
        CMonoSingleton<CSaveDataManager>.Instance.Save(CSaveDataManager.eDATA_TYPE.eUSER_DATA);
    }

    void Update()
    {
        // While the network component has a request in flight the whole frame is skipped, NoList
        // toggle included, so step 1 of FuncStartNetwork runs only after the request sent in step
        // 0 has finished.
        if (GetComponent<CCosCatalogNetwork>().isRequest())
        {
            return;
        }

        // The NoList object is found by name every frame and shown only when the thumbnail list
        // displays zero items.
        GameObject NoList = GameObjectExtensions.FindDeep(m_Main.gameObject, "NoList");
        NoList.SetActive(m_ThumbList.GetDispNum() == 0);
        
        // Kept so a state change made below can be detected and m_iSubProgress reset.
        ePROG prevProgress = m_Progress;
        switch (m_Progress)
        {
            case ePROG.eINIT:
                ++m_Progress;
                break;
            case ePROG.eSTART_NETWORK:
                if(FuncStartNetwork())++m_Progress;
                break;
            case ePROG.eSTART:
                PlaySceneAnim(true);
                m_Main.PlayAnimation(true);
                ++m_Progress;
                break;
            case ePROG.eSTART_WAIT:
                // IsPlaySceneAnim returns true once all parts have finished, and only then is
                // input unblocked.
                if (IsPlaySceneAnim())
                {
                    CMonoSingleton<CControlMask>.Instance.SetActive(false);
                    ++m_Progress;
                }
                break;
            case ePROG.eUPDATE:
                // Set by the back button and the scene-change callbacks; on the way out only the
                // back button and m_Main animate (see PlaySceneAnim).
                if (m_iNextSceneID != -1)
                {
                    PlaySceneAnim(false);
                    m_Main.PlayAnimation(false);
                    ++m_Progress;
                }
                break;
            case ePROG.eCHANGE_SCENE:
                if (IsPlaySceneAnim())
                {
                    // Only the profile and idol select scenes get a create parameter, both naming
                    // this catalog as the back scene; any other ID, such as the menu, passes null.
                    CSceneBase.CCreateSceneParameter Param = null;
                    switch (m_iNextSceneID)
                    {
                        case (int)CSceneList.eSCENE.ePROFILE:
                            Param = new CProfile.CProfileCreateParam { m_iBackSceneID = (int)CSceneList.eSCENE.eCOS_CATALOG };
                            break;
                        case (int)CSceneList.eSCENE.eIDOL_SELECT:
                            Param = new CIdolSelect.CIdolSelectCreateParam { m_iBackSceneID = (int)CSceneList.eSCENE.eCOS_CATALOG };
                            break;
                    }
                    // Sort settings are saved and icon data released before the scene manager
                    // switches scenes.
                    Save();
                    m_ThumbList.ReleaseCostumeIconList();
                    m_CosStatusDialog.ReleaseIconData();
                    CMonoSingleton<CSceneManager>.Instance.ChangeScene(m_iNextSceneID, Param);
                    // Clearing the request and going back to eUPDATE stops this branch from
                    // running again on later frames.
                    m_iNextSceneID = -1;
                    {
                        m_Progress = ePROG.eUPDATE;
                    }
                }
                break;
            case ePROG.eVIEW:
                if (FuncView())
                {
                    m_Progress = ePROG.eUPDATE;
                }
                break;
        }
        // This reset only runs when Update itself changes state. The direct jump to eVIEW in
        // ThumbClick therefore relies on m_iSubProgress already being 0. That holds because
        // entering eUPDATE zeroed it and eUPDATE never changes it.
        if(prevProgress != m_Progress)
        {
            m_iSubProgress = 0;
        }
    }

    /// <summary>
    /// Runs one step per frame and returns true only at step 3. Step 0 sends the request, step 1
    /// sets up thumbnails in catalog-number view, and step 2 repeats until the dialog's LoadIcon
    /// reports true. Step 3 starts the table coroutine without waiting for it, so m_ActionList may
    /// still be null when the scene starts.
    /// </summary>
    private bool FuncStartNetwork()
    {
        switch (m_iSubProgress)
        {
            case 0:
            {
                GetComponent<CCosCatalogNetwork>().Request(0);
                ++m_iSubProgress;
            }
            break;
            case 1:
            {
                m_ThumbList.SetIconViewType(CCostumeIcon.eVIEW_TYPE.eCATALOG_NO);
                m_ThumbList.Setup();
                ++m_iSubProgress;
            }
            break;
            case 2:
            {
                if (!m_CosStatusDialog.LoadIcon()) break;
                ++m_iSubProgress;
            }
            break;
            case 3:
            {
                StartCoroutine(LoadTable());
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Plays the status dialog in, waits for IsEndAnimation, then waits until IsDisp turns false;
    /// returning true sends Update back to eUPDATE.
    /// </summary>
    private bool FuncView()
    {
        switch (m_iSubProgress)
        {
            case 0:
                {
                    m_CosStatusDialog.PlayAnimation(true);
                    ++m_iSubProgress;
                }
                break;
            case 1:
                {
                    if (!m_CosStatusDialog.IsEndAnimation()) break;
                    ++m_iSubProgress;
                }
                break;
            case 2:
                {
                    if (m_CosStatusDialog.IsDisp()) break;
                    return true;
                }
        }
        return false;
    }

    //================================================================================
    // UIのコールバック関数
    //================================================================================
    public void ThumbClick(GameObject a_Icon)
    {        
        // Only costumes with possess_flag 1 open the status dialog and color list and switch to
        // eVIEW; any other value just plays a different sound effect.
        m_SelectIcon = a_Icon.GetComponent<CCostumeIcon>();
        if(m_SelectIcon.m_MstWear.possess_flag == 1)
        {
            m_CosStatusDialog.Create(m_SelectIcon);
            m_ColorList.Create(m_SelectIcon.m_MstWear);

            m_Progress = ePROG.eVIEW;
            CMonoSingleton<CSoundManager>.Instance.Play(CSoundManager.eSoundType.eST_SE, 8, 1, false, 0, false, 0);
        }
        else
        {
            CMonoSingleton<CSoundManager>.Instance.Play(CSoundManager.eSoundType.eST_SE, 7, 4, false, 0, false, 0);
        }
    }

    public void StarIconClick(GameObject a_Obj)
    {
        // The clicked object's name is the character ID. The dialog's Black overlay stays hidden
        // while the preview view is open, and TouchBackButton shows it again. The first preview
        // always uses color ID 1.
        m_SelectCharacterID = a_Obj.name;
        m_View.SetActive(true);
        GameObjectExtensions.FindDeep(m_CosStatusDialog.gameObject, "Black").SetActive(false);
        LoadIdolPreview(1);
    }

    public void ColorButtonClick()
    {
        // Clicks are ignored until the previous color window animation has ended. PlayAnimation
        // flips IsVisible at once, so the sound below follows the new state: opening plays one
        // effect and closing plays another.
        if (m_ColorList.IsEndAnimation())
        {
            m_ColorList.PlayAnimation(!m_ColorList.IsVisible());
            if (m_ColorList.IsVisible())
            {
                CMonoSingleton<CSoundManager>.Instance.Play(CSoundManager.eSoundType.eST_SE, 8, 12, false, 0, false, 0);
            }
            else
            {
                CMonoSingleton<CSoundManager>.Instance.Play(CSoundManager.eSoundType.eST_SE, 8, 13, false, 0, false, 0);
            }
        }
    }

    public void ColorIconClick(GameObject a_Obj)
    {
        // Ignored while isLoad reports true. Otherwise the current model is released and rebuilt
        // with the color ID parsed from the icon name, which CCosCatalogColorList.Create sets to
        // mst_wear_color_id. A non-numeric name makes int.Parse throw.
        if (!m_IdolPreview.isLoad())
        {
            m_IdolPreview.Release();
            LoadIdolPreview(int.Parse(a_Obj.name));
        }
    }

    //! プレビューモデルロード
    void LoadIdolPreview(int mst_wear_color_id)
    {
        // Param取得
        CIdolParam idolParam = CMonoSingleton<CParamManager>.Instance.m_IdolParam;
        CCostumeParam costumeParam = CMonoSingleton<CParamManager>.Instance.m_CostumeParam;

        // The character comes from the clicked star icon, but the class comes from the currently
        // selected idol; class IDs are 1-based and are turned into 0-based indexes further down.
        int mst_character_id = idolParam.GetIdolParam(m_SelectCharacterID).mst_character_id;
        int mst_class_id = idolParam.GetSelectIdolParam().mst_class_id;
        CAsMstWear mstwear = m_SelectIcon.m_MstWear;

        // Null when the character has no favorite wear set; it is passed unchanged to both lookups
        // below.
        CAsWearSet wear_set = GetFavoriteWearSet(mst_character_id);
        // partsID holds a resource ID per slot and wear_part holds the part type in each slot; the
        // cases below treat index 1 as tops, 2 as bottoms and 3 and 4 as accessories.
        int[] partsID = idolParam.GetIdolResourceID(m_SelectCharacterID, mst_class_id, wear_set);
        int[] wear_part = idolParam.GetIdolWearPartID(m_SelectCharacterID, mst_class_id, wear_set);

        switch ((CCostumeParam.eCOSTUME_PARTS_ID)mstwear.mst_wear_part_id)
        {
            // A full-body piece puts the same resource into both the tops and bottoms slots.
            case CCostumeParam.eCOSTUME_PARTS_ID.eFULLBODY:
                partsID[1] = costumeParam.GetResourceID(mst_character_id, mstwear.mst_wear_id, mst_class_id, mst_wear_color_id);
                partsID[2] = costumeParam.GetResourceID(mst_character_id, mstwear.mst_wear_id, mst_class_id, mst_wear_color_id);
                break;
            case CCostumeParam.eCOSTUME_PARTS_ID.eTOPS:
                partsID[1] = costumeParam.GetResourceID(mst_character_id, mstwear.mst_wear_id, mst_class_id, mst_wear_color_id);
                // If the current outfit has a full-body piece in slot 1 or 2, the bottoms slot
                // gets a fixed wear ID (30000) in color 1, so the full-body resource does not stay
                // there. BOTTOMS below does the mirror case with 20000 for slot 1.
                if (wear_part[1] == (int)CCostumeParam.eCOSTUME_PARTS_ID.eFULLBODY || wear_part[2] == (int)CCostumeParam.eCOSTUME_PARTS_ID.eFULLBODY)
                {
                    partsID[2] = costumeParam.GetResourceID(mst_character_id, 30000, mst_class_id, 1);
                }
                break;
            case CCostumeParam.eCOSTUME_PARTS_ID.eBOTTOMS:
                partsID[2] = costumeParam.GetResourceID(mst_character_id, mstwear.mst_wear_id, mst_class_id, mst_wear_color_id);
                if (wear_part[1] == (int)CCostumeParam.eCOSTUME_PARTS_ID.eFULLBODY || wear_part[2] == (int)CCostumeParam.eCOSTUME_PARTS_ID.eFULLBODY)
                {
                    partsID[1] = costumeParam.GetResourceID(mst_character_id, 20000, mst_class_id, 1);
                }
                break;
            case CCostumeParam.eCOSTUME_PARTS_ID.eACCESSORY_FULLFACE:
                // With slot 3 empty, a full-face piece goes into slot 3 and clears a head, ear or
                // face accessory from slot 4. With only slot 4 empty, it replaces slot 3 if that
                // holds head, ear or face, and otherwise takes slot 4. With both slots filled, it
                // replaces slot 3 and clears slot 4 if that holds head, ear or face. Example: slot
                // 3 = head, slot 4 empty, so the head accessory is replaced.
                if (partsID[3] == 0)
                {
                    partsID[3] = costumeParam.GetResourceID(mst_character_id, mstwear.mst_wear_id, mst_class_id, mst_wear_color_id);
                    wear_part[3] = mstwear.mst_wear_part_id;
                    if (wear_part[4] == (int)CCostumeParam.eCOSTUME_PARTS_ID.eACCESSORY_EAR ||
                        wear_part[4] == (int)CCostumeParam.eCOSTUME_PARTS_ID.eACCESSORY_HEAD ||
                        wear_part[4] == (int)CCostumeParam.eCOSTUME_PARTS_ID.eACCESSORY_FACE)
                    {
                        partsID[4] = 0;
                        wear_part[4] = 0;
                    }
                }
                else if (partsID[4] == 0)
                {
                    if (wear_part[3] == (int)CCostumeParam.eCOSTUME_PARTS_ID.eACCESSORY_EAR ||
                        wear_part[3] == (int)CCostumeParam.eCOSTUME_PARTS_ID.eACCESSORY_HEAD ||
                        wear_part[3] == (int)CCostumeParam.eCOSTUME_PARTS_ID.eACCESSORY_FACE)
                    {
                        partsID[3] = costumeParam.GetResourceID(mst_character_id, mstwear.mst_wear_id, mst_class_id, mst_wear_color_id);
                        wear_part[3] = mstwear.mst_wear_part_id;
                    }
                    else
                    {
                        partsID[4] = costumeParam.GetResourceID(mst_character_id, mstwear.mst_wear_id, mst_class_id, mst_wear_color_id);
                        wear_part[4] = mstwear.mst_wear_part_id;
                    }
                }
                else
                {
                    partsID[3] = costumeParam.GetResourceID(mst_character_id, mstwear.mst_wear_id, mst_class_id, mst_wear_color_id);
                    wear_part[3] = mstwear.mst_wear_part_id;

                    if (wear_part[4] == (int)CCostumeParam.eCOSTUME_PARTS_ID.eACCESSORY_EAR ||
                        wear_part[4] == (int)CCostumeParam.eCOSTUME_PARTS_ID.eACCESSORY_HEAD ||
                        wear_part[4] == (int)CCostumeParam.eCOSTUME_PARTS_ID.eACCESSORY_FACE)
                    {
                        partsID[4] = 0;
                        wear_part[4] = 0;
                    }
                }
                break;
            case CCostumeParam.eCOSTUME_PARTS_ID.eACCESSORY_HEAD:
            case CCostumeParam.eCOSTUME_PARTS_ID.eACCESSORY_EAR:
            case CCostumeParam.eCOSTUME_PARTS_ID.eACCESSORY_FACE:
                if (partsID[3] == 0)
                {
                    partsID[3] = costumeParam.GetResourceID(mst_character_id, mstwear.mst_wear_id, mst_class_id, mst_wear_color_id);
                    wear_part[3] = mstwear.mst_wear_part_id;
                    if (wear_part[4] == (int)CCostumeParam.eCOSTUME_PARTS_ID.eACCESSORY_FULLFACE)
                    {
                        partsID[4] = 0;
                        wear_part[4] = 0;
                    }
                }
                else if (partsID[4] == 0)
                {
                    if (wear_part[3] == (int)CCostumeParam.eCOSTUME_PARTS_ID.eACCESSORY_FULLFACE)
                    {
                        partsID[3] = costumeParam.GetResourceID(mst_character_id, mstwear.mst_wear_id, mst_class_id, mst_wear_color_id);
                        wear_part[3] = mstwear.mst_wear_part_id;
                    }
                    else
                    {
                        partsID[4] = costumeParam.GetResourceID(mst_character_id, mstwear.mst_wear_id, mst_class_id, mst_wear_color_id);
                        wear_part[4] = mstwear.mst_wear_part_id;
                    }
                }
                else
                {
                    partsID[3] = costumeParam.GetResourceID(mst_character_id, mstwear.mst_wear_id, mst_class_id, mst_wear_color_id);
                    if (wear_part[4] == (int)CCostumeParam.eCOSTUME_PARTS_ID.eACCESSORY_FULLFACE)
                    {
                        partsID[4] = 0;
                        wear_part[4] = 0;
                    }
                }
                partsID[3] = costumeParam.GetResourceID(mst_character_id, mstwear.mst_wear_id, mst_class_id, mst_wear_color_id);
                wear_part[3] = mstwear.mst_wear_part_id;
                partsID[4] = 0;
                wear_part[4] = 0;
                break;
            case CCostumeParam.eCOSTUME_PARTS_ID.eACCESSORY_ARM:
            case CCostumeParam.eCOSTUME_PARTS_ID.eACCESSORY_BACK:
            case CCostumeParam.eCOSTUME_PARTS_ID.eACCESSORY_HIP:
                // Arm, back and hip accessories always overwrite slot 3 and leave slot 4 as it
                // was.
                partsID[3] = costumeParam.GetResourceID(mst_character_id, mstwear.mst_wear_id, mst_class_id, mst_wear_color_id);
                wear_part[3] = mstwear.mst_wear_part_id;
                break;
        }

        // The first five slot IDs go into the request for this class, at index mst_class_id - 1.
        for (int i = 0; i < 5; ++i)
        {
            m_IdolPreview.m_RequestParam[mst_class_id - 1].m_iPartID[i] = partsID[i];
        }
        // Accessory part types are copied from wear_part starting at index 3, so wear_part needs
        // at least 3 + m_iAccPartsID.Length entries.
        for (int i = 0; i < m_IdolPreview.m_RequestParam[mst_class_id - 1].m_iAccPartsID.Length; ++i)
        {
            m_IdolPreview.m_RequestParam[mst_class_id - 1].m_iAccPartsID[i] = wear_part[3 + i];
        }

        // Position and rotation come from the preview action table for the selected idol and
        // class; GetListInfo returns null when no idol in the table matches.
        CPreviewActionList.CClassData ListData = GetListInfo();
        m_IdolPreview.SetPos(ListData.CharaPos[0], ListData.CharaPos[1], ListData.CharaPos[2]);
        m_IdolPreview.SetRot(ListData.CharaRot[0], ListData.CharaRot[1], ListData.CharaRot[2]);

        m_IdolPreview.SetCharaID(mst_character_id);
        m_IdolPreview.SetClassID(mst_class_id-1);

        //ロードリクエスト
        m_IdolPreview.LoadRequest(false);
    }

    //! キャラクターに該当するセットを探して返す
    //! 無ければnull
    CAsWearSet GetFavoriteWearSet(int a_mst_character_id)
    {
        // Linear search; the first entry whose character ID matches is returned.
        CCostumeParam param = CMonoSingleton<CParamManager>.Instance.m_CostumeParam;
        for (int i = 0; i < param.GetWearSetFavoriteAll().wear_set_favorite_list.Length; ++i)
        {
            if (a_mst_character_id == param.GetWearSetFavoriteAll().wear_set_favorite_list[i].mst_character_id)
            {
                return param.GetWearSetFavoriteAll().wear_set_favorite_list[i].wear_set_favorite;
            }
        }

        return null;
    }

    /// <summary>
    /// Going in, the bottom menu and status parts animate with the back button. Going out, only the
    /// back button animates, yet IsPlaySceneAnim still checks every part.
    /// </summary>
    private void PlaySceneAnim(bool a_bIn)
    {
        // 下部メニュー
        if (a_bIn)
        {
            CMonoSingleton<CCommonMenu>.Instance.PlayAnimation(a_bIn);
            CMonoSingleton<CGenki>.Instance.PlayAnimation(a_bIn);
            CMonoSingleton<CIdoleStatus>.Instance.PlayAnimation(a_bIn);
            CMonoSingleton<CPlayerStatus>.Instance.PlayAnimation(a_bIn);
        }
        // 戻るボタン
        CMonoSingleton<CBackButtonView>.Instance.PlayViewAnimation(a_bIn);
    }

    /// <summary>
    /// Returns true only when every one of these parts reports true from IsEndAnimation.
    /// </summary>
    private bool IsPlaySceneAnim()
    {
        if (!CMonoSingleton<CCommonMenu>.Instance.IsEndAnimation())
        {
            return false;
        }

        if (!CMonoSingleton<CGenki>.Instance.IsEndAnimation())
        {
            return false;
        }

        if (!CMonoSingleton<CIdoleStatus>.Instance.IsEndAnimation())
        {
            return false;
        }

        if (!CMonoSingleton<CPlayerStatus>.Instance.IsEndAnimation())
        {
            return false;
        }

        if (!CMonoSingleton<CBackButtonView>.Instance.IsEndAnimation())
        {
            return false;
        }

        if (!m_Main.IsEndAnimation())
        {
            return false;
        }

        return true;
    }

    private CPreviewActionList.CClassData GetListInfo()
    {
        // Uses the character and class of the currently selected idol.
        CAsGetMyCharacter asChar = CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetSelectIdolParam();
        return GetListInfo(asChar.mst_character_id, asChar.mst_class_id);
    }

    private CPreviewActionList.CClassData GetListInfo(int a_mst_character_id, int a_mst_class_id)
    {
        // Returns ClassData for the 1-based class ID. With no matching IdolID it logs an error and
        // returns null.
        for(int i=0; i<m_ActionList.preview_action_list.Length; ++i)
        {
            if (m_ActionList.preview_action_list[i].IdolID == a_mst_character_id)
            {
                return m_ActionList.preview_action_list[i].ClassData[a_mst_class_id - 1];
            }
        }

        Debug.LogError("IDOL_ERROR");
        return null;
    }

    //================================================================================
    // ロード処理
    //================================================================================

    //! テーブルデータをロード
    IEnumerator LoadTable()
    {
        CResourceManager res = CMonoSingleton<CResourceManager>.Instance;

        // Checks the resource manager once per frame until the JSON file has loaded, then
        // deserializes the text into m_ActionList.
        m_iLoadID = res.Load((int)CDefine.FILE_CATEGORY.kJSON, (int)CResourcePathManager.FILE_APACK_JSON.preview_action_list);
        while (!res.IsLoadEnd(m_iLoadID))
        {
            yield return null;
        }

        string json = CMonoSingleton<CResourceManager>.Instance.GetTableData(m_iLoadID);
        m_ActionList = JsonReader.Deserialize<CPreviewActionList>(json);
    }

    public void TouchBackButton(CBackButtonView a_Back)
    {
        // With the preview view closed, back leaves for the menu and blocks input until the scene
        // change. With it open, back only closes the preview, hides the color window, shows the
        // Black overlay hidden by StarIconClick again and releases the model.
        if (!m_View.activeSelf)
        {
            CMonoSingleton<CControlMask>.Instance.SetActive(true);
            m_iNextSceneID = (int)CSceneList.eSCENE.eMENU;
        }
        else
        {
            m_View.SetActive(false);
            m_ColorList.PlayAnimation(false);
            GameObjectExtensions.FindDeep(m_CosStatusDialog.gameObject, "Black").SetActive(true);
            m_IdolPreview.Release();
        }
    }

    /// <summary>
    /// Each scene-change callback blocks input and records the target; Update only acts on it in
    /// the eUPDATE state.
    /// </summary>
    public void ChangeScene(CCommonMenu a_menu)
    {
        CMonoSingleton<CControlMask>.Instance.SetActive(true);
        m_iNextSceneID = a_menu.m_SceneID;
        Debug.Log("Change Scene:" + a_menu.m_SceneID);
    }


    public void ChangeProfileScene(CPlayerStatus a_status)
    {
        CMonoSingleton<CControlMask>.Instance.SetActive(true);
        m_iNextSceneID = (int)CSceneList.eSCENE.ePROFILE;
        Debug.Log("Change ProfileScene");
    }

    public void ChangeIdolSelectScene(CIdoleStatus a_status)
    {
        CMonoSingleton<CControlMask>.Instance.SetActive(true);
        m_iNextSceneID = (int)CSceneList.eSCENE.eIDOL_SELECT;
        Debug.Log("Change IdolSelectScene");
    }
}
