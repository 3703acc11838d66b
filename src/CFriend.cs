/*
 * Runs the friend-list scene as a per-frame state machine. Update moves m_Progress through
 * start-up, an idle state, and one-shot flows for search, accept, reject, cancel and cut. Each
 * flow is a Func method that advances m_iSubProgress by one step per frame and returns true when
 * it is done. Network calls go through the sibling CFriendNetwork component, and Update does
 * nothing while a request is in flight, so each Request finishes before the next step runs.
 * CreateList builds sorted rows from CParamManager friend data, using thumbnail atlases that
 * LoadIcon and LoadIconAdd load and ReleaseIcon unloads. Button handlers only set state and raise
 * the input blocker, leaving the work to Update.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CFriend : CSceneBase
{
    /// <summary>
    /// Values are compared with CAsGetFriendStatus.status. CompareFunc subtracts them, so in
    /// ascending order sent requests sort before received ones and received ones before friends.
    /// </summary>
    enum eFRIEND_STATUS
    {
        eREQUEST,   // フレンド申請送信中
        eRECEIVE,   // フレンド申請受信中
        eFRIEND,    // フレンド

        eMAX,
    }

    /// <summary>
    /// The order of the first five values matters: Update reaches eUPDATE from eINIT by
    /// incrementing m_Progress, so reordering them would break start-up.
    /// </summary>
    enum ePROG
    {
        eINIT,         // 初期
        eSTART_NETWORK,
        eSTART,        // 開始アニメーション
        eSTART_WAIT,   // 開始アニメーション待ち
        eUPDATE,       // 定常
        eCHANGE_SCENE,
        eSEARCH,
        eSEARCH_INPUT,
        eSEARCH_DECIDE,
        eACCEPT,
        eREJECT,
        eCANCEL,
        eCUT,

        eMAX,
    }

    /// <summary>
    /// Indexes m_iLoadID, one resource handle per table.
    /// </summary>
    enum eTABLE
    {
        eMST_NICKNAME,

        eMAX,
    }

    /// <summary>
    /// Also indexes m_DialogText, so the inspector strings must follow this order and eMAX sizes
    /// that array.
    /// </summary>
    enum eDIALOG
    {
        eCANCEL,        // 申請キャンセル
        eACCEPT,        // 承認確認
        eCUT,           // 解除確認
        eACCEPT_ERROR,  // 承認できないエラー

        eMAX,
    }

    public CWindowBaseExtension m_Main;
    public CWindowBaseExtension m_DialogSearch;
    public CWindowBaseExtension m_DialogResult;
    public CWindowBaseExtension m_DialogButton;
    public CUserStatus m_UserStatus;

    public UILabel m_PlayerID;
    public UILabel m_SearchID;
    /// <summary>
    /// Shown in m_SearchID when the keyboard returns an empty string.
    /// </summary>
    public string m_SearchDefault;

    /// <summary>
    /// The ID that FuncSearch sends through SetFriendID. It is also the initial text the keyboard
    /// opens with.
    /// </summary>
    private string m_SearchText = string.Empty;

    /// <summary>
    /// Supplies the parameter array that SetupSort passes to m_PopupSort.
    /// </summary>
    private CFriendSort m_FriendSort = new CFriendSort();
    public CPopupSort m_PopupSort;
    public UILabel m_LabelStatus;
    public UILabel m_LabelSort;

    public UIGrid m_ListGrid;
    public GameObject m_ListBase;
    /// <summary>
    /// Row objects instantiated by CreateList and destroyed on every rebuild.
    /// </summary>
    private List<GameObject> m_ListObj = new List<GameObject>();
    /// <summary>
    /// Sorted copy of the friend data. FriendListClick uses it to map a clicked row's name back to
    /// a friend.
    /// </summary>
    private List<CAsGetMyFriend> m_FriendList = new List<CAsGetMyFriend>();
    /// <summary>
    /// Target of the accept, reject, cancel, cut and add requests and of the dialog text.
    /// FriendListClick or a successful search sets it.
    /// </summary>
    private CAsGetMyFriend m_SelectFriend;
    /// <summary>
    /// Set when the last friend request returned status codes. Update then skips the accept
    /// confirmation dialog.
    /// </summary>
    private bool m_bButtonError;

    /// <summary>
    /// Parallel lists: index j in m_ThumAtlasNum (distinct bundle ids), m_iThumLoadID (resource
    /// handles) and m_ThumAtlas (loaded atlases) always refers to the same bundle. The row and
    /// search code depends on this alignment.
    /// </summary>
    private List<int> m_iThumLoadID = new List<int>();
    private List<UIAtlas> m_ThumAtlas = new List<UIAtlas>();
    private List<int> m_ThumAtlasNum = new List<int>();
    /// <summary>
    /// Index of the bundle that LoadIcon is currently loading.
    /// </summary>
    private int m_iThumLoadOffset = 0;
    private CFriend.ePROG m_Progress;
    /// <summary>
    /// Step within the running Func method. Update resets it to 0 whenever m_Progress changes.
    /// </summary>
    private int m_iSubProgress;
    /// <summary>
    /// Separate step counter for LoadIcon and LoadIconAdd, so they can run inside one Func step
    /// without touching m_iSubProgress. It returns to 0 when a load completes.
    /// </summary>
    private int m_iLoadProgress;
    /// <summary>
    /// -1 means no scene change is pending. The navigation handlers set it, but it is only acted on
    /// while m_Progress is eUPDATE.
    /// </summary>
    private int m_iNextSceneID = -1;
    /// <summary>
    /// Remembers which eDIALOG is open, so DialogDecide knows which progress to enter.
    /// </summary>
    private int m_iDialogType;

    CMstNickName m_MstNickName;
    [Multiline]
    public string[] m_DialogText = new string[(int)CFriend.eDIALOG.eMAX];

    /// <summary>
    /// Active while input must be blocked; toggled only through SetCtrlStop.
    /// </summary>
    public GameObject m_CtrlStop;
    /// <summary>
    /// Added to this GameObject on the first copy and reused afterwards.
    /// </summary>
    private ClipboardObject m_ClipObject;


    private int[] m_iLoadID = new int[(int)eTABLE.eMAX];

    void Start()
    {
        // Input stays blocked from here until eSTART_WAIT sees the entry animations end.
        m_Progress = ePROG.eINIT;
        m_iSubProgress = 0;
        m_iLoadProgress = 0;
        m_iNextSceneID = -1;

        SetupSort();

        SetCtrlStop(true);
    }

    private void SetupSort()
    {
        // Entry 0 of the sort parameters is the sort key used by CompareFunc, and entry 1 is the
        // direction that ListSort applies.
        CPopupSort.PopupInitParam[] l_UpdateParam = m_FriendSort.SetUpSort();

        // 並び替え情報取得
        CMonoSingleton<CSaveDataManager>.Instance.Load<CUserParameter>(CSaveDataManager.eDATA_TYPE.eUSER_DATA);
        CUserParameter l_UseData = CMonoSingleton<CSaveDataManager>.Instance.GetData<CUserParameter>(CSaveDataManager.eDATA_TYPE.eUSER_DATA);

        // Only the first two entries take saved defaults. This relies on the saved friendSort
        // array and the parameter array each holding at least two items.
        for (int i = 0; i < 2; i++)
        {
            l_UpdateParam[i].m_DefaultIndex = l_UseData.friendSort[i];
        }

        List<EventDelegate> l_Decide = new List<EventDelegate>();
        // Registers CallPopupSortDone as the decide callback, so a choice in the popup relabels
        // and rebuilds the list.
        l_Decide.Add(new EventDelegate(CallPopupSortDone));

        m_PopupSort.Entry(l_UpdateParam, l_Decide);

        m_PopupSort.Apply();

        m_LabelStatus.text = m_PopupSort.GetPopupSortListName(0);
        m_LabelSort.text = m_PopupSort.GetPopupSortListName(1);
    }

    private void Save()
    {
        // Writes the current key and direction indices back so the next SetupSort restores them.
        // It is called only on scene change.
        CUserParameter l_UseData = CMonoSingleton<CSaveDataManager>.Instance.GetData<CUserParameter>(CSaveDataManager.eDATA_TYPE.eUSER_DATA);

        for (int i = 0; i < 2; i++)
        {
            l_UseData.friendSort[i] = m_PopupSort.GetPopupSortListIndex(i);
        }

        CMonoSingleton<CSaveDataManager>.Instance.Save(CSaveDataManager.eDATA_TYPE.eUSER_DATA);
    }

    void Update()
    {
        // Each step that issues a Request finishes on the frame it sends. This early return keeps
        // every later step from running until the response is in.
        if (GetComponent<CFriendNetwork>().isRequest())
            return;

        // Compared at the end so any change of state, made here or by a handler, restarts the new
        // Func at sub-step 0.
        ePROG l_OldProgress = m_Progress;

        switch (m_Progress)
        {
            case ePROG.eINIT:
                {
                    // eINIT only spends one frame before network start-up begins.
                    m_Progress++;
                }
                break;
            case ePROG.eSTART_NETWORK:
                {
                    if (FuncStartNetwork() == true)
                    {
                        m_Progress++;
                    }
                }
                break;
            case ePROG.eSTART:
                {
                    // Shared header views and the main window animate in together. eSTART_WAIT
                    // polls all of them.
                    PlaySceneAnim(true);
                    m_Main.PlayAnimation(true);
                    m_Progress++;
                }
                break;
            case ePROG.eSTART_WAIT:
                {
                    // アニメーションが終了したら
                    if (IsPlaySceneAnim())
                    {
                        SetCtrlStop(false);
                        m_Progress++;
                    }
                }
                break;
            case ePROG.eUPDATE:
                {
                    // A handler has asked for another scene. The outro only starts from the idle
                    // state, so requests made during a flow wait until the flow ends.
                    if (m_iNextSceneID != -1)
                    {
                        // With false, PlaySceneAnim animates only the back button; the shared
                        // header views are not played out.
                        PlaySceneAnim(false);
                        m_Main.PlayAnimation(false);
                        m_Progress = ePROG.eCHANGE_SCENE;
                    }
                }
                break;
            case ePROG.eCHANGE_SCENE:
                {
                    if (IsPlaySceneAnim())
                    {
                        CSceneBase.CCreateSceneParameter l_SceneParam = null;

                        // Only scenes 15 and 8 get a create parameter, both with back scene 29.
                        // Any other ID is changed to with a null parameter.
                        switch (m_iNextSceneID)
                        {
                            case 15:    // プロフィール詳細
                                {
                                    l_SceneParam = new CProfile.CProfileCreateParam();
                                    (l_SceneParam as CProfile.CProfileCreateParam).m_iBackSceneID = 29;
                                }
                                break;
                            case 8:     // アイドル選択
                                {
                                    l_SceneParam = new CIdolSelect.CIdolSelectCreateParam();
                                    (l_SceneParam as CIdolSelect.CIdolSelectCreateParam).m_iBackSceneID = 29;

                                }
                                break;
                        }

                        // The sort choice is saved and the thumbnail handles are unloaded before
                        // the scene is left.
                        Save();
                        ReleaseIcon();

                        CMonoSingleton<CSceneManager>.Instance.ChangeScene(m_iNextSceneID, l_SceneParam);
                        // Cleared so the change is not triggered again if this component keeps
                        // running.
                        m_iNextSceneID = -1;
                        m_Progress = ePROG.eUPDATE;
                    }
                }
                break;
            case ePROG.eSEARCH:
                {
                    if (FuncSearch())
                    {
                        m_Progress = ePROG.eUPDATE;
                    }
                }
                break;
            case ePROG.eSEARCH_INPUT:
                {
                    if (FuncSearchInput())
                    {
                        m_Progress = ePROG.eUPDATE;
                    }
                }
                break;
            // All five states share FuncListReload, which reads m_Progress to choose which request
            // to send.
            case ePROG.eSEARCH_DECIDE:
            case ePROG.eACCEPT:
            case ePROG.eREJECT:
            case ePROG.eCANCEL:
            case ePROG.eCUT:
                {
                    if (FuncListReload())
                    {
                        // The accept confirmation is only shown when the accept request came back
                        // without status codes.
                        if (m_Progress == ePROG.eACCEPT && m_bButtonError == false)
                        {
                            DialogStart(eDIALOG.eACCEPT);
                        }

                        m_Progress = ePROG.eUPDATE;
                    }
                }
                break;
        }

        if (l_OldProgress != m_Progress)
        {
            m_iSubProgress = 0;
        }
    }

    // 初期化
    private bool FuncStartNetwork()
    {
        // Steps 0 and 1 each send one request. Update's isRequest check spaces them out, so step 2
        // starts only after both have completed.
        switch (m_iSubProgress)
        {
            case 0:
                {
                    GetComponent<CFriendNetwork>().Request(0);
                    m_iSubProgress++;
                }
                break;
            case 1:
                {
                    GetComponent<CFriendNetwork>().Request(1);
                    m_iSubProgress++;
                }
                break;
            case 2:
                {
                    // Starts loading the nickname table. Step 3 polls the handle and deserializes
                    // the JSON with JsonFx into m_MstNickName, which GetNickName reads.
                    m_iLoadID[(int)eTABLE.eMST_NICKNAME] = CMonoSingleton<CResourceManager>.Instance.Load((int)CDefine.FILE_CATEGORY.kTABLE, (int)GameDefine.CLIENT_TABLE_ID.MST_NICKNAME);
                    m_iSubProgress++;
                }
                break;
            case 3:
                {
                    if (CMonoSingleton<CResourceManager>.Instance.IsLoadEnd(m_iLoadID[(int)eTABLE.eMST_NICKNAME]) == true)
                    {
                        string l_pJson = CMonoSingleton<CResourceManager>.Instance.GetTableData(m_iLoadID[(int)eTABLE.eMST_NICKNAME]) as string;
                        m_MstNickName = JsonFx.Json.JsonReader.Deserialize<CMstNickName>(l_pJson);
                        m_iSubProgress++;
                    }
                }
                break;
            case 4:
                {
                    // Thumbnails and rows are only built when there is at least one friend.
                    if (CMonoSingleton<CParamManager>.Instance.m_FriendParam.GetMyFriendMax() > 0)
                    {
                        // アイコンのロード開始
                        if (LoadIcon() == false)
                        {
                            // Leaving the method with false keeps m_iSubProgress at 4, so the next
                            // frame calls LoadIcon again until it finishes.
                            break;
                        }

                        // リスト生成
                        CreateList();
                    }

                    // フレンド数
                    UILabel l_FreindNum = GameObjectExtensions.FindDeep(m_Main.gameObject, "Num").GetComponent<UILabel>();
                    // Shows the current friend count and the player's max_friend limit, each
                    // followed by "人".
                    l_FreindNum.text = CMonoSingleton<CParamManager>.Instance.m_FriendParam.GetMyFriendMax().ToString() + "人";
                    l_FreindNum = GameObjectExtensions.FindDeep(m_Main.gameObject, "Max").GetComponent<UILabel>();
                    l_FreindNum.text = CMonoSingleton<CParamManager>.Instance.m_PlayerParam.GetPlayerParam().max_friend.ToString() + "人";

                    // プレイヤーID
                    m_PlayerID.text = CMonoSingleton<CParamManager>.Instance.m_LoginParam.GetPlayerIDToCommaConv();
                    // Only this step returns true; every earlier step falls through to return
                    // false.
                    return true;
                }
        }

        return false;
    }

    // アイコンロード
    private bool LoadIcon()
    {
        CResourceManager l_ResMng = CMonoSingleton<CResourceManager>.Instance;
        int l_iLoadID = 0;

        bool l_bSame = true;

        switch (m_iLoadProgress)
        {
            case 0:
                {
                    // Earlier handles are unloaded before the lists are cleared.
                    ReleaseIcon();
                    m_iThumLoadOffset = 0;
                    m_iThumLoadID.Clear();
                    m_ThumAtlas.Clear();
                    m_ThumAtlasNum.Clear();

                    // 送られてきたidに対応したアイドルサムネイル一覧を取得
                    for (int i = 0; i < CMonoSingleton<CParamManager>.Instance.m_FriendParam.GetMyFriendMax(); i++)
                    {
                        l_bSame = true;
                        // Skips ids already collected, so each bundle is loaded once however many
                        // friends share it.
                        for (int j = 0; j < m_ThumAtlasNum.Count; j++)
                        {
                            if (CMonoSingleton<CParamManager>.Instance.m_FriendParam.GetMyFriendData(i).mst_2d_assetbundle_id == m_ThumAtlasNum[j])
                            {
                                l_bSame = false;
                                break;
                            }
                        }

                        //  同じフレンドがいない時	かつ 所持しているアイドルなら
                        if (l_bSame && CMonoSingleton<CParamManager>.Instance.m_FriendParam.GetMyFriendData(i).mst_2d_assetbundle_id != 0)
                        {
                            m_ThumAtlasNum.Add(CMonoSingleton<CParamManager>.Instance.m_FriendParam.GetMyFriendData(i).mst_2d_assetbundle_id);
                        }
                    }

                    // No bundles to load: returns true straight away with m_iLoadProgress still 0,
                    // ready for the next call.
                    if (m_ThumAtlasNum.Count == 0)
                        return true;

                    m_iLoadProgress++;
                }
                break;
            case 1:
                {
                    // アイドルサムネ
                    l_iLoadID = l_ResMng.Load((int)CDefine.FILE_CATEGORY.k2D, m_ThumAtlasNum[m_iThumLoadOffset]);
                    m_iThumLoadID.Add(l_iLoadID);
                    m_iLoadProgress++;
                }
                break;
            case 2:
                {
                    if (l_ResMng.IsLoadEnd(m_iThumLoadID[m_iThumLoadOffset]))
                    {
                        GameObject l_LoadObj = CMonoSingleton<CResourceManager>.Instance.GetData(m_iThumLoadID[m_iThumLoadOffset]) as GameObject;
                        // Atlases are appended in load order, which matches m_ThumAtlasNum order
                        // because loads run one at a time.
                        m_ThumAtlas.Add(l_LoadObj.GetComponent<UIAtlas>());
                        m_iThumLoadOffset++;

                        // Goes back to step 1 for the next id until all of them are loaded.
                        if (m_iThumLoadOffset < m_ThumAtlasNum.Count)
                        {
                            m_iLoadProgress = 1;
                        }
                        else
                        {
                            m_iLoadProgress++;
                        }
                    }
                }
                break;
            case 3:
                {
                    m_iLoadProgress = 0;
                    return true;
                }
        }

        return false;
    }

    // アイコンロード 追加
    private bool LoadIconAdd(CAsGetMyFriend a_Param)
    {

        CResourceManager l_ResMng = CMonoSingleton<CResourceManager>.Instance;
        int l_iLoadID = 0;

        bool l_bSame = true;

        switch (m_iLoadProgress)
        {
            case 0:
                {
                    for (int i = 0; i < m_ThumAtlasNum.Count; i++)
                    {
                        if (a_Param.mst_2d_assetbundle_id == m_ThumAtlasNum[i])
                        {
                            l_bSame = false;
                            break;
                        }
                    }

                    if (l_bSame)
                    {
                        m_ThumAtlasNum.Add(a_Param.mst_2d_assetbundle_id);
                    }
                    else
                    {
                        return true;
                    }

                    m_iLoadProgress++;
                }
                break;
            case 1:
                {
                    // アイドルサムネ
                    l_iLoadID = l_ResMng.Load((int)CDefine.FILE_CATEGORY.k2D, m_ThumAtlasNum[m_ThumAtlasNum.Count - 1]);
                    m_iThumLoadID.Add(l_iLoadID);
                    m_iLoadProgress++;
                }
                break;
            case 2:
                {
                    if (l_ResMng.IsLoadEnd(m_iThumLoadID[m_ThumAtlasNum.Count - 1]))
                    {
                        GameObject l_LoadObj = CMonoSingleton<CResourceManager>.Instance.GetData(m_iThumLoadID[m_ThumAtlasNum.Count - 1]) as GameObject;
                        m_ThumAtlas.Add(l_LoadObj.GetComponent<UIAtlas>());
                        m_iLoadProgress++;
                    }
                }
                break;
            case 3:
                {
                    m_iLoadProgress = 0;
                    return true;
                }
        }

        return false;
    }

    /// <summary>
    /// Unloads every stored handle but leaves the three lists unchanged. LoadIcon clears them right
    /// after calling this.
    /// </summary>
    private void ReleaseIcon()
    {
        CResourceManager l_ResMng = CMonoSingleton<CResourceManager>.Instance;
        for (int i = 0; i < m_iThumLoadID.Count; i++)
        {
            l_ResMng.Unload(m_iThumLoadID[i]);
        }
    }

    // 検索
    private bool FuncSearch()
    {
        // Closes the search dialog, waits for its animation, sends the search request, then shows
        // either the hit or the not-found panel of m_DialogResult. A hit first loads the friend's
        // thumbnail through LoadIconAdd.
        switch (m_iSubProgress)
        {
            case 0:
                {
                    m_DialogSearch.PlayAnimation(false);
                    m_iSubProgress++;
                }
                break;
            case 1:
                {
                    if (IsPlaySceneAnim() == false)
                    {
                        break;
                    }

                    m_iSubProgress++;
                }
                break;
            case 2:
                {
                    // Sends the text as typed. An empty input is sent as an empty ID.
                    GetComponent<CFriendNetwork>().SetFriendID(m_SearchText);
                    GetComponent<CFriendNetwork>().Request(2);
                    m_iSubProgress++;
                }
                break;
            case 3:
                {
                    // Runs after the search request has completed, because Update holds off until
                    // then.
                    m_SelectFriend = CMonoSingleton<CParamManager>.Instance.m_FriendParam.GetSearchFriendData();

                    if (m_SelectFriend != null)
                    {
                        GameObjectExtensions.FindDeep(m_DialogResult.gameObject, "HitRoot").SetActive(true);
                        GameObjectExtensions.FindDeep(m_DialogResult.gameObject, "NotHitRoot").SetActive(false);
                        m_iSubProgress++;
                    }
                    else
                    {
                        GameObjectExtensions.FindDeep(m_DialogResult.gameObject, "HitRoot").SetActive(false);
                        GameObjectExtensions.FindDeep(m_DialogResult.gameObject, "NotHitRoot").SetActive(true);
                        SetCtrlStop(false);
                        m_DialogResult.PlayAnimation(true);
                        // A miss ends the flow here; no thumbnail is loaded.
                        return true;
                    }
                }
                break;
            case 4:
                {
                    if (LoadIconAdd(m_SelectFriend))
                    {
                        UILabel l_LocalLabel;
                        UISprite l_LocalSprite;
                        UIButton l_LocalButton;

                        GameObject l_TopObj = GameObjectExtensions.FindDeep(m_DialogResult.gameObject, "HitRoot");
                        CAsGetMyFriend l_SearchParam = m_SelectFriend;
                        l_LocalLabel = GameObjectExtensions.FindDeep(l_TopObj, "UserName").GetComponent<UILabel>();
                        l_LocalLabel.text = l_SearchParam.name;
                        l_LocalLabel = GameObjectExtensions.FindDeep(l_TopObj, "StreetName").GetComponent<UILabel>();
                        l_LocalLabel.text = GetNickName(l_SearchParam.nickname_id_first) + GetNickName(l_SearchParam.nickname_id_last);


                        l_LocalLabel = GameObjectExtensions.FindDeep(l_TopObj, "LastLogin").GetComponent<UILabel>();
                        l_LocalLabel.text = "最終ログイン：" + GetLastLoginText(l_SearchParam.last_login);

                        l_LocalSprite = GameObjectExtensions.FindDeep(l_TopObj, "Thumbnail").GetComponent<UISprite>();
                        l_LocalButton = GameObjectExtensions.FindDeep(l_TopObj, "Thumbnail").GetComponent<UIButton>();


                        for (int j = 0; j < m_ThumAtlasNum.Count; j++)
                        {
                            if (m_ThumAtlasNum[j] == l_SearchParam.mst_2d_assetbundle_id)
                            {
                                l_LocalSprite.atlas = m_ThumAtlas[j];
                                // Sprite index is 6 + (class id - 1); for example, class 1 uses
                                // spriteList[6] and class 3 uses spriteList[8]. The button's
                                // normalSprite is set too, so the button shows the same image when
                                // it returns to its normal state.
                                l_LocalSprite.spriteName = m_ThumAtlas[j].spriteList[6 + (l_SearchParam.mst_class_id - 1)].name;
                                l_LocalButton.normalSprite = m_ThumAtlas[j].spriteList[6 + (l_SearchParam.mst_class_id - 1)].name;
                                break;
                            }
                        }

                        SetCtrlStop(false);
                        m_DialogResult.PlayAnimation(true);
                        return true;
                    }
                }
                break;
        }

        return false;
    }

    private bool FuncSearchInput()
    {
        switch (m_iSubProgress)
        {
            case 0:
                {
                    // Opens the device keyboard with a numeric pad, prefilled with the current
                    // search text. Step 1 polls it every frame.
                    GetComponent<CMobileKeyboard>().Create(
                        9,
                        m_SearchText,
                        false,
                        TouchScreenKeyboardType.NumberPad);
                    m_iSubProgress++;
                }
                break;
            case 1:
                {
                    if (GetComponent<CMobileKeyboard>().isEnd())
                    {
                        string l_InputStr = GetComponent<CMobileKeyboard>().m_InputStr;
                        Debug.Log("Input:" + l_InputStr);

                        m_SearchText = l_InputStr;
                        m_SearchID.text = l_InputStr;
                        // An empty input shows the default text, while m_SearchText itself stays
                        // empty.
                        if(l_InputStr == string.Empty)
                        {
                            m_SearchID.text = m_SearchDefault;
                        }
                        m_iSubProgress++;
                    }
                }
                break;
            case 2:
                {
                    SetCtrlStop(false);
                    return true;
                }
        }

        return false;
    }

    // フレンド再取得
    private bool FuncListReload()
    {
        // Shared by accept, reject, cancel, cut and add-friend. It closes the dialogs, sends the
        // request for the current m_Progress, then refetches the same data as start-up and
        // rebuilds the list. It needs m_SelectFriend to be set before it runs.
        switch (m_iSubProgress)
        {
            case 0:
                {
                    m_DialogResult.PlayAnimation(false);
                    m_DialogButton.PlayAnimation(false);
                    m_iSubProgress++;
                }
                break;
            case 1:
                {
                    if (IsPlaySceneAnim() == false)
                    {
                        break;
                    }

                    m_iSubProgress++;
                }
                break;
            case 2:
                {
                    // The request ID for each action is chosen below from m_Progress: accept 5,
                    // reject 6, cancel 4, cut 7, add-friend 3.
                    GetComponent<CFriendNetwork>().SetFriendID(m_SelectFriend.id);

                    switch (m_Progress)
                    {
                        case ePROG.eACCEPT:
                            {
                                // The error flag is only cleared for accept, the one state whose
                                // result Update checks.
                                m_bButtonError = false;
                                GetComponent<CFriendNetwork>().Request(5);
                            }
                            break;
                        case ePROG.eREJECT:
                            {
                                GetComponent<CFriendNetwork>().Request(6);
                            }
                            break;
                        case ePROG.eCANCEL:
                            {
                                GetComponent<CFriendNetwork>().Request(4);
                            }
                            break;
                        case ePROG.eCUT:
                            {
                                GetComponent<CFriendNetwork>().Request(7);
                            }
                            break;
                        case ePROG.eSEARCH_DECIDE:
                            {
                                GetComponent<CFriendNetwork>().Request(3);
                            }
                            break;
                    }

                    m_iSubProgress++;
                }
                break;
            case 3:
                {
                    // Read after the action request has completed. Any status code marks it as
                    // failed, which suppresses the accept confirmation.
                    if (GetComponent<CFriendNetwork>().GetStatusCodes().Count > 0)
                    {
                        m_bButtonError = true;
                    }

                    // Sends the same two refresh requests as FuncStartNetwork steps 0 and 1, one
                    // per step.
                    GetComponent<CFriendNetwork>().Request(0);
                    m_iSubProgress++;
                }
                break;
            case 4:
                {
                    GetComponent<CFriendNetwork>().Request(1);
                    m_iSubProgress++;
                }
                break;
            case 5:
                {
                    // Thumbnails are reloaded only when friends remain. The list is rebuilt either
                    // way, so an emptied list shows NoList.
                    if (CMonoSingleton<CParamManager>.Instance.m_FriendParam.GetMyFriendMax() > 0)
                    {
                        // アイコンのロード開始
                        if (LoadIcon() == false)
                        {
                            break;
                        }
                    }

                    // リスト生成
                    CreateList();
                    // フレンド数
                    UILabel l_FreindNum = GameObjectExtensions.FindDeep(m_Main.gameObject, "Num").GetComponent<UILabel>();
                    l_FreindNum.text = CMonoSingleton<CParamManager>.Instance.m_FriendParam.GetMyFriendMax().ToString() + "人";
                    l_FreindNum = GameObjectExtensions.FindDeep(m_Main.gameObject, "Max").GetComponent<UILabel>();
                    l_FreindNum.text = CMonoSingleton<CParamManager>.Instance.m_PlayerParam.GetPlayerParam().max_friend.ToString() + "人";

                    // Re-enables the back button that DialogStart or SearchButtonClickProc
                    // disabled.
                    CMonoSingleton<CParamManager>.Instance.m_LocalParam.BackButtonStop = false;
                    SetCtrlStop(false);
                    return true;
                }
        }

        return false;
    }

    // アニメーション終了確認用
    private void PlaySceneAnim(bool a_bIn)
    {
        // The shared header views are animated only on entry, while the back button view plays
        // both in and out.
        if (a_bIn == true)
        {
            CMonoSingleton<CCommonMenu>.Instance.PlayAnimation(a_bIn);
            CMonoSingleton<CGenki>.Instance.PlayAnimation(a_bIn);
            CMonoSingleton<CIdoleStatus>.Instance.PlayAnimation(a_bIn);
            CMonoSingleton<CPlayerStatus>.Instance.PlayAnimation(a_bIn);
        }
        CMonoSingleton<CBackButtonView>.Instance.PlayViewAnimation(a_bIn);
    }

    /// <summary>
    /// Returns true only if all nine views, shared and local, report IsEndAnimation true. A
    /// single false keeps the caller waiting.
    /// </summary>
    private bool IsPlaySceneAnim()
    {
        if (CMonoSingleton<CCommonMenu>.Instance.IsEndAnimation() == false)
        {
            return false;
        }
        if (CMonoSingleton<CGenki>.Instance.IsEndAnimation() == false)
        {
            return false;
        }
        if (CMonoSingleton<CIdoleStatus>.Instance.IsEndAnimation() == false)
        {
            return false;
        }
        if (CMonoSingleton<CPlayerStatus>.Instance.IsEndAnimation() == false)
        {
            return false;
        }
        if (CMonoSingleton<CBackButtonView>.Instance.IsEndAnimation() == false)
        {
            return false;
        }
        if (m_Main.IsEndAnimation() == false)
        {
            return false;
        }
        if (m_DialogSearch.IsEndAnimation() == false)
        {
            return false;
        }
        if (m_DialogResult.IsEndAnimation() == false)
        {
            return false;
        }
        if (m_DialogButton.IsEndAnimation() == false)
        {
            return false;
        }

        return true;
    }

    // リスト作成
    private void CreateList()
    {
        // リストのクリア
        m_FriendList.Clear();

        // リサイズ
        for (int i = 0; i < CMonoSingleton<CParamManager>.Instance.m_FriendParam.GetMyFriendMax(); i++)
        {
            m_FriendList.Add(CMonoSingleton<CParamManager>.Instance.m_FriendParam.GetMyFriendData(i));
        }

        ListSort();

        // クリア
        if (m_ListObj.Count > 0)
        {
            for (int i = 0; i < m_ListObj.Count; i++)
            {
                // Rows are detached and deactivated before being destroyed, so the grid holds only
                // the new rows when Reposition runs.
                m_ListObj[i].transform.parent = null;
                m_ListObj[i].SetActive(false);
                DestroyImmediate(m_ListObj[i]);
            }
            m_ListObj.Clear();
        }

        // リストの作成
        for (int i = 0; i < CMonoSingleton<CParamManager>.Instance.m_FriendParam.GetMyFriendMax(); i++)
        {
            // m_FriendList was just filled with exactly GetMyFriendMax items, so this index stays
            // in range.
            CAsGetMyFriend l_Param = m_FriendList[i];
            CAsGetFriendStatus l_FriendStatus = GetFriendStatus(l_Param.id);

            GameObject obj = Instantiate(m_ListBase);
            obj.SetActive(true);
            obj.transform.parent = m_ListGrid.gameObject.transform;
            obj.transform.localScale = new Vector3(1f, 1f, 1f);
            // The row name is the friend's ID; FriendListClick matches on it.
            obj.name = l_Param.id.ToString();

            UILabel l_LocalLabel;
            UISprite l_LocalSprite;

            l_LocalLabel = GameObjectExtensions.FindDeep(obj, "UserName").GetComponent<UILabel>();
            l_LocalLabel.text = l_Param.name;
            l_LocalLabel = GameObjectExtensions.FindDeep(obj, "StreetName").GetComponent<UILabel>();
            l_LocalLabel.text = GetNickName(l_Param.nickname_id_first) + GetNickName(l_Param.nickname_id_last);


            l_LocalLabel = GameObjectExtensions.FindDeep(obj, "LastLogin").GetComponent<UILabel>();
            l_LocalLabel.text = "最終ログイン：" + GetLastLoginText(l_Param.last_login);

            // これ処理が重たいです
            l_LocalSprite = GameObjectExtensions.FindDeep(obj, "Thumbnail").GetComponent<UISprite>();
            // Ids in m_ThumAtlasNum are distinct, so at most one entry matches. A friend with no
            // match keeps the template sprite.
            for (int j = 0; j < m_ThumAtlasNum.Count; j++)
            {
                if (m_ThumAtlasNum[j] == l_Param.mst_2d_assetbundle_id)
                {
                    l_LocalSprite.atlas = m_ThumAtlas[j];
                    l_LocalSprite.spriteName = m_ThumAtlas[j].spriteList[6 + (l_Param.mst_class_id - 1)].name;
                }
            }

            // 表示別調整
            GameObjectExtensions.FindDeep(obj, "New").SetActive(l_FriendStatus.status == (int)eFRIEND_STATUS.eREQUEST);
            GameObjectExtensions.FindDeep(obj, "Approval").SetActive(l_FriendStatus.status == (int)eFRIEND_STATUS.eRECEIVE);
            GameObjectExtensions.FindDeep(obj, "Denial").SetActive(l_FriendStatus.status == (int)eFRIEND_STATUS.eRECEIVE);
            GameObjectExtensions.FindDeep(obj, "Release").SetActive(l_FriendStatus.status == (int)eFRIEND_STATUS.eFRIEND);
            GameObjectExtensions.FindDeep(obj, "Cancel").SetActive(l_FriendStatus.status == (int)eFRIEND_STATUS.eREQUEST);

            m_ListObj.Add(obj);
        }

        // 何もないメッセージ
        GameObjectExtensions.FindDeep(m_Main.gameObject, "NoList").SetActive(m_ListObj.Count <= 0);

        m_ListGrid.Reposition();
    }

    // ソート
    private void ListSort()
    {
        // Sorts ascending, then reverses the whole list when the direction index is 1. The reverse
        // also flips the status grouping, putting friends before requests.
        m_FriendList.Sort(CompareFunc);

        int l_iSortUpDown = m_PopupSort.GetPopupSortListIndex(1);

        if (l_iSortUpDown == 1)
        {
            m_FriendList.Reverse();
        }
    }

    /// <summary>
    /// Compares by friend status first, then by the key chosen in popup entry 0, and finally by
    /// numeric ID. The key index is read again on every comparison.
    /// </summary>
    private int CompareFunc(CAsGetMyFriend a, CAsGetMyFriend b)
    {
        int l_iSortList = m_PopupSort.GetPopupSortListIndex(0);
        int l_iReturn = 0;

        // 最初にステータスチェック
        l_iReturn = GetFriendStatus(a.id).status - GetFriendStatus(b.id).status;

        // 並び替えチェック
        if (l_iReturn == 0)
        {
            switch (l_iSortList)
            {
                // 0=>名前順.
                case 0:
                    {
                        l_iReturn = string.Compare(a.name, b.name);
                    }
                    break;
                // 1=>担当アイドル
                case 1:
                    {
                        l_iReturn = a.mst_character_id - b.mst_character_id;
                    }
                    break;
                // 2=>最終ログイン
                case 2:
                    {
                        System.DateTime l_Now = CMonoSingleton<CAppSetting>.Instance.getCurrentDateTime();

                        // A larger span means an older login. Negating the comparison puts the
                        // older login first in ascending order: with A 3 days ago and B 1 hour
                        // ago, CompareTo gives 1, negated to -1, so A sorts first.
                        System.TimeSpan l_DaySpanA = l_Now - a.last_login;
                        System.TimeSpan l_DaySpanB = l_Now - b.last_login;

                        l_iReturn = l_DaySpanA.CompareTo(l_DaySpanB);
                        l_iReturn *= -1;
                    }
                    break;
            }
        }

        // 最後にIDソートしとく
        if (l_iReturn == 0)
        {
            // Final tie-break on the numeric ID. For example, IDs "120" and "45" give 75, so "45"
            // sorts first.
            l_iReturn = LocalIntParse(a.id) - LocalIntParse(b.id);
        }
        return l_iReturn;
    }

    // ステータス取得
    CAsGetFriendStatus GetFriendStatus(string a_PlayerID)
    {
        // Linear search of the status list by player ID.
        for (int i = 0; i < CMonoSingleton<CParamManager>.Instance.m_FriendParam.GetFriendStatusMax(); i++)
        {
            if (CMonoSingleton<CParamManager>.Instance.m_FriendParam.GetFriendStatusData(i).id == a_PlayerID)
            {
                return CMonoSingleton<CParamManager>.Instance.m_FriendParam.GetFriendStatusData(i);
            }
        }

        // When no entry matches, the first status entry is returned.
        return CMonoSingleton<CParamManager>.Instance.m_FriendParam.GetFriendStatusData(0);
    }

    // ニックネーム取得
    private string GetNickName(int a_nickname_id)
    {
        // Linear lookup in the nickname table. An unknown id gives an empty string, so the street
        // name shows only the part that was found.
        for (int i = 0; i < m_MstNickName.mst_nickname.Length; i++)
        {
            if (a_nickname_id == m_MstNickName.mst_nickname[i].id)
            {
                return m_MstNickName.mst_nickname[i].name;
            }
        }

        return string.Empty;
    }

    private int LocalIntParse(string a_Num)
    {
        int l_iNum = 0;

        // Null or empty gives 0. Any other string goes to int.Parse, which throws on non-numeric
        // text.
        if (string.IsNullOrEmpty(a_Num))
        {
            l_iNum = 0;
        }
        else
        {
            l_iNum = int.Parse(a_Num);
        }
        return l_iNum;
    }

    // 最終ログイン返還
    private string GetLastLoginText(System.DateTime a_time)
    {
        System.DateTime l_Now = CMonoSingleton<CAppSetting>.Instance.getCurrentDateTime();
        System.TimeSpan l_DaySpan = l_Now - a_time;

        string l_result = string.Empty;

        // Uses the largest whole unit. 1 day 5 hours gives "1日前", 3 h 20 min gives "3時間前", and 45
        // min gives "45分前". A login later than now has no positive days or hours and falls through
        // to minutes.
        if (l_DaySpan.Days > 0)
        {
            l_result = l_DaySpan.Days + "日前";
        }
        else if (l_DaySpan.Hours > 0)
        {
            l_result = l_DaySpan.Hours + "時間前";
        }
        else
        {
            l_result = l_DaySpan.Minutes + "分前";
        }

        return l_result;
    }

    // リストボタン
    public void FriendListClick(GameObject a_obj, GameObject a_button)
    {
        // a_obj is the row and a_button the pressed child. The row's name identifies the friend,
        // and the button's name picks the action.
        CMonoSingleton<CSoundManager>.Instance.Play(CSoundManager.eSoundType.eST_SE, 8);

        m_SelectFriend = null;

        for (int i = 0; i < m_FriendList.Count; i++)
        {
            // The loop has no break, so if several entries share an ID the last one wins.
            if (m_FriendList[i].id.ToString() == a_obj.name)
            {
                m_SelectFriend = m_FriendList[i];
            }
        }

        if (m_SelectFriend == null)
        {
            // A row with no matching friend is ignored.
            return;
        }

        switch (a_button.name)
        {
            case "Thumbnail":
                {
                    m_UserStatus.SetNow(m_SelectFriend);
                    m_UserStatus.PlayAnimation(true);
                }
                break;
            // Approval and Denial start their request at once. Release and Cancel first open a
            // confirmation dialog, and DialogDecide turns its answer into the matching progress.
            case "Approval":
                {
                    SetCtrlStop(true);
                    m_Progress = ePROG.eACCEPT;
                }
                break;
            case "Denial":
                {
                    SetCtrlStop(true);
                    m_Progress = ePROG.eREJECT;
                }
                break;
            case "Release":
                {
                    DialogStart(eDIALOG.eCUT);

                }
                break;
            case "Cancel":
                {
                    DialogStart(eDIALOG.eCANCEL);
                }
                break;
        }
    }

    // 決定ボタン
    public void FriendSearchClick()
    {
        CMonoSingleton<CSoundManager>.Instance.Play(CSoundManager.eSoundType.eST_SE, 8);
        // Shows the friend found by the last successful search.
        m_UserStatus.SetNow(m_SelectFriend);
        m_UserStatus.PlayAnimation(true);
    }

    // ダイアログ開始
    private void DialogStart(eDIALOG a_Type)
    {
        // Stored so DialogDecide can tell which dialog is being confirmed.
        m_iDialogType = (int)a_Type;

        switch (a_Type)
        {
            // Accept dialogs show a single decide button; cancel and cut show a selection pair.
            case eDIALOG.eACCEPT:
            case eDIALOG.eACCEPT_ERROR:
                {
                    GameObjectExtensions.FindDeep(m_DialogButton.gameObject, "ButtonSelect").SetActive(false);
                    GameObjectExtensions.FindDeep(m_DialogButton.gameObject, "ButtonDecide").SetActive(true);
                }
                break;
            case eDIALOG.eCANCEL:
            case eDIALOG.eCUT:
                {
                    GameObjectExtensions.FindDeep(m_DialogButton.gameObject, "ButtonSelect").SetActive(true);
                    GameObjectExtensions.FindDeep(m_DialogButton.gameObject, "ButtonDecide").SetActive(false);
                }
                break;
        }

        GameObjectExtensions.FindDeep(m_DialogButton.gameObject, "Text").GetComponent<UILabel>().text =
            string.Format(m_DialogText[m_iDialogType], m_SelectFriend.name);


        m_DialogButton.PlayAnimation(true);

        // Disables the back button while the dialog is open. DialogEnd or FuncListReload enables
        // it again.
        CMonoSingleton<CParamManager>.Instance.m_LocalParam.BackButtonStop = true;
    }

    // ソート方変更ボタン
    public void ChangeButtonClick()
    {
        StartCoroutine(ChangeButtonClickProc());
    }

    private IEnumerator ChangeButtonClickProc()
    {
        // Input is blocked until the sort popup has finished opening.
        SetCtrlStop(true);

        m_PopupSort.In(false);

        // フェード開始
        while (!m_PopupSort.IsEndAnimation())
        {
            yield return null;
        }

        SetCtrlStop(false);
    }

    public void CallPopupSortDone()
    {
        // Runs when a sort is chosen. It relabels the header, re-sorts by rebuilding the rows, and
        // closes the popup. The choice is only written to save data on scene change.
        m_LabelStatus.text = m_PopupSort.GetPopupSortListName(0);
        m_LabelSort.text = m_PopupSort.GetPopupSortListName(1);

        CreateList();

        m_PopupSort.Out();
    }

    // 検索
    public void SearchButtonClick()
    {
        StartCoroutine(SearchButtonClickProc());
    }

    private IEnumerator SearchButtonClickProc()
    {
        // Input is unblocked once the search dialog is open, but the back button stays disabled
        // until DialogEnd or a list reload.
        SetCtrlStop(true);

        m_DialogSearch.PlayAnimation(true);

        CMonoSingleton<CParamManager>.Instance.m_LocalParam.BackButtonStop = true;

        // フェード開始
        while (!m_DialogSearch.IsEndAnimation())
        {
            yield return null;
        }

        SetCtrlStop(false);
    }

    public void InputSearchID()
    {
        // Update runs FuncSearchInput from the next frame; input stays blocked until it finishes.
        SetCtrlStop(true);
        m_Progress = ePROG.eSEARCH_INPUT;
    }

    public void ClickCopyID()
    {
        if (m_ClipObject == null)
        {
            m_ClipObject = gameObject.AddComponent<ClipboardObject>();
        }

        // IDコピーして
        m_ClipObject.SetText(m_PlayerID.text);
    }

    public void SearchFriend()
    {
        SetCtrlStop(true);
        // FuncSearch uses the ID typed in earlier through InputSearchID.
        m_Progress = ePROG.eSEARCH;
    }

    public void ClickAddFriend()
    {
        SetCtrlStop(true);
        // Sends the add request for m_SelectFriend as set by the last search.
        m_Progress = ePROG.eSEARCH_DECIDE;
    }

    public void DialogDecide()
    {
        SetCtrlStop(true);

        // Only cancel and cut dialogs lead to a request here. Any other type only logs an error,
        // and m_Progress stays as it is.
        switch ((eDIALOG)m_iDialogType)
        {
            case eDIALOG.eCANCEL:
                {
                    m_Progress = ePROG.eCANCEL;
                }
                break;
            case eDIALOG.eCUT:
                {
                    m_Progress = ePROG.eCUT;
                }
                break;
            default:
                {
                    Debug.LogError("DailogType Error");
                }
                break;
        }
    }

    public void DialogEnd()
    {
        // Closes all three dialogs at once and re-enables the back button.
        m_DialogSearch.PlayAnimation(false);
        m_DialogResult.PlayAnimation(false);
        m_DialogButton.PlayAnimation(false);

        CMonoSingleton<CParamManager>.Instance.m_LocalParam.BackButtonStop = false;
    }

    private void SetCtrlStop(bool a_bStop)
    {
        m_CtrlStop.SetActive(a_bStop);
    }

    public void TouchBackButton(CBackButtonView a_Back)
    {
        SetCtrlStop(true);
        // Requests scene 1. Update starts the outro the next time it is in eUPDATE.
        m_iNextSceneID = 1;
    }

    public void ChangeScene(CCommonMenu a_menu)
    {
        SetCtrlStop(true);
        // Uses the menu's scene ID as it is. IDs other than 15 and 8 change scene with a null
        // parameter.
        m_iNextSceneID = a_menu.m_SceneID;

        Debug.Log("Change Scene:" + a_menu.m_SceneID);
    }

    public void ChangeProfileScene(CPlayerStatus a_status)
    {
        SetCtrlStop(true);
        // 15 is one of the two IDs for which eCHANGE_SCENE builds a create parameter, with back
        // scene 29.
        m_iNextSceneID = 15;   // プロフィールスケジュール

        Debug.Log("Change ProfileScene");
    }

    public void ChangeIdolSelectScene(CIdoleStatus a_status)
    {
        SetCtrlStop(true);
        // 8 is the other ID that gets a create parameter, with back scene 29.
        m_iNextSceneID = 8;

        Debug.Log("Change IdolSelectScene");
    }

}
