/*
 * Builds a character from separately loaded model resources: head, body, hip, two accessories and
 * a shadow. It also drives the face each frame: face and hand morphs, automatic and manual
 * blinking, lip sync and the voice that goes with it. Create starts EnumLoad, which issues every
 * load, waits for them and passes the IDs to the virtual SetUpObject. PartLoad later swaps one
 * slot by destroying the built object, reloading that resource and rebuilding, while keeping
 * transform and morph state. The load handles in m_iLoadIndex and the IDs in the setup parameter's
 * m_iModelIDList share eResourceType indexes and must stay in step.
 */
using UnityEngine;
using System.Collections;
//----------------------------------------------
//	CCharacterBase.cs
//      キャラ制御ベース
//----------------------------------------------

public class CCharacterBase : CActorBase
{
	/// <summary>
	/// Indexes into m_iAccPartsID; eMAX (2) is both the array length and the number of entries
	/// SetAccPartsID copies.
	/// </summary>
	public enum eACCESSORY_DATA
	{
		eDATA_1 = 0,
		eDATA_2,

		eMAX,
	};
		
	public enum eATTACH_NODE_TYPE
	{
		eHEAD = 0,	// 頭
		eBACK,		// 背中
		eHIP,		// 腰
		eHAND,		// 手

		eMAX,
	};

    /// <summary>
    /// Character setup data, which adds morph, lip and voice IDs to the base parameters. All three
    /// start invalid, so voice playback stays off until SetVoiceID gives a real ID.
    /// </summary>
    public class CSetupParameter : CActorBase.CSetupParameter
    {
        public const int kINVALID_MORPHID = -1;
        public const int kINVALID_LIPID = -1;
        public const int kINVALID_VOICEID = -1;

        /// <summary>
        /// Slot order of the model ID list and the load-index list; Create and PartLoad pass
        /// entries 0 to 5 positionally as head, body, hip, accessory 1, accessory 2 and shadow.
        /// </summary>
        public enum eResourceType
        {
            eRT_HEAD, // 頭
            eRT_BODY, // 胴体
            eRT_HIP,  // 腰
            eRT_ACC_1, // アクセサリ１
            eRT_ACC_2, // アクセサリ２
            eRT_PARTS_MAX,

            /// <summary>
            /// The shadow shares the value of eRT_PARTS_MAX (5), so the first five slots are model
            /// parts and eRT_MAX gives six slots in all.
            /// </summary>
            eRT_SHADOW = eRT_PARTS_MAX,
            eRT_MAX,
        };

        public CSetupParameter()
            : base()
        {
            m_iMorphID = kINVALID_MORPHID;
            m_iLipID = kINVALID_LIPID;
            m_iVoiceID = kINVALID_VOICEID;
        }

        public int m_iMorphID
        {
            get;
            set;
        }
        public int m_iLipID
        {
            get;
            set;
        }
        public int m_iVoiceID
        {
            get;
            set;
        }
        /// <summary>
        /// Allocates one entry per slot, all six, and marks each as an invalid resource index so
        /// unset slots are recognizable.
        /// </summary>
        public override void Create()
        {
            m_iModelIDList = new int[(int)eResourceType.eRT_MAX];
            for (int i = 0; i < m_iModelIDList.Length; i++)
            {
                m_iModelIDList[i] = kINVALID_RESOURCE_INDEX;
            }
        }
    }

    /// <summary>
    /// Bounds in seconds for the random wait between automatic blinks.
    /// </summary>
    private const float kAutoBlinkIntervalMin = 4.0f;
    private const float kAutoBlinkIntervalMax = 6.0f;
    private float m_fAutoBlinkCounter = 0;

    /// <summary>
    /// Percent chance that an automatic blink is a double blink; compared against Random.Range(0,
    /// 100), so values 0 to 19 (20 of 100) pick the double.
    /// </summary>
    private const int kTwoBlinkChance = 20; /** もういっかいパーセンテージ (%) */

    private bool m_bBlinkPlay = false;
    private bool m_bBlinkTrigger = false;
    /// <summary>
    /// Duration of each half of the current blink (closing, then opening); the Play methods set it
    /// to half the requested total.
    /// </summary>
    private float m_fBlinkSpeed = 0.0f;
    private delegate void blinkEndDelegate();
    /// <summary>
    /// Called once when a blink finishes; PlayTwoBlink uses it to chain the second blink, and
    /// PlayOneBlink clears it.
    /// </summary>
    private blinkEndDelegate m_blinkEndDelegate = null;

    /// <summary>
    /// Accessory attach types; EnumLoad checks them for eHELM, so they must be set through
    /// SetAccPartsID before loading for that check to apply.
    /// </summary>
    protected int[] m_iAccPartsID = new int[(int)eACCESSORY_DATA.eMAX];

    public CMorphFace m_MorphFace = new CMorphFace();
    public CMorphHand m_MorphHand = new CMorphHand();

    protected CLip m_Lip = new CLip();
    private bool m_ActiveLip = true;
    /// <summary>
    /// Handle of the voice started by PlayLip; reset to invalid when StopVoice stops it.
    /// </summary>
    private int m_iVoiceHandle = CSoundManager.kINVALID_SOUND_HANDLE;

    /** 自動まばたきの瞬きにかかる時間 targetが閉じていく時間 */
    private float m_fAutoBlinkSpeed = 0.08f;
    private bool m_bActiveAutoBlink = true;

    /// <summary>
    /// Returns false without loading when the parameter is null, the category is invalid or there
    /// is no model list. Otherwise it resets every load index to invalid, starts the asynchronous
    /// load and returns true at once, before loading finishes.
    /// </summary>
    override public bool Create(CActorBase.CSetupParameter a_SetupParam)
    {
        bool bRet = false;

        if (a_SetupParam != null)
        {
            m_SetupParam = a_SetupParam as CSetupParameter;
            m_iLoadIndex = new int[m_SetupParam.m_iModelIDList.Length];
            for (int i = 0; i < m_iLoadIndex.Length; i++)
            {
                m_iLoadIndex[i] = kINVALID_RESOURCE_INDEX;
            }

            if (m_SetupParam.m_iCategory != kINVALID_RESOURCE_CATEGORY && m_SetupParam.m_iModelIDList != null)
            {
                m_bCreate = false;
                // Entries 0 to 5 follow eResourceType order, so index 5 is the shadow slot.
                StartCoroutine(EnumLoad(m_SetupParam.m_iModelIDList[0], m_SetupParam.m_iModelIDList[1], m_SetupParam.m_iModelIDList[2], m_SetupParam.m_iModelIDList[3], m_SetupParam.m_iModelIDList[4], m_SetupParam.m_iModelIDList[5]));
                // Each character starts with its own random delay of 4 to 6 seconds before its
                // first automatic blink.
                m_fAutoBlinkCounter = Random.Range(kAutoBlinkIntervalMin, kAutoBlinkIntervalMax);
                bRet = true;
            }
        }

        return bRet;
    }
    /// <summary>
    /// Loading counts as finished only when base resources, both face and hand morphs and the lip
    /// data are all done.
    /// </summary>
    override public bool IsLoadEnd()
    {
        return (
            base.IsLoadEnd() &&
            IsLoadMorphEnd() &&
            m_Lip.IsLoadEnd()
            );
    }
    /// <summary>
    /// パーツロード
    /// </summary>
    /// <param name="a_Type"></param>
    /// <param name="a_ID"></param>
    public void PartLoad(CSetupParameter.eResourceType a_Type, int a_ID, bool a_bIntegrated = false)
    {
        StartCoroutine(EnumPartLoad(a_Type, a_ID, a_bIntegrated));
    }

    /// <summary>
    /// Rebuilds the whole character object after replacing one resource slot. With a_bIntegrated,
    /// body and hip are treated as a single combined model, so the paired slot is unloaded and
    /// given the same ID.
    /// </summary>
    private IEnumerator EnumPartLoad(CSetupParameter.eResourceType a_Type, int a_ID, bool a_bIntegrated = false)
    {
        // An invalid ID changes nothing: the existing object stays, and the character is marked
        // created and finishes as if loaded.
        if (a_ID == kINVALID_RESOURCE_ID)
        {
            Debug.Log("CCharacterBase:PartLoad a_ID is Invalid ID");
            m_bCreate = true;
            LoadEndProc();
            yield break;
        }

        CResourceManager ResManage = CResourceManager.Instance;

        // Transform and name are saved here because the object is destroyed and a new one is built
        // by SetUpObject below.
        Vector3 BkPos = m_Object.transform.localPosition;
        Quaternion BkRot = m_Object.transform.localRotation;
        Vector3 BkScale = m_Object.transform.localScale;
        string bkName = m_Object.name;

        // Morph情報も再設定する必要がある
        int[] iFaceID = m_MorphFace.GetPackID();
        // Expression pack IDs are captured before destruction so the same face and hand
        // expressions can be reapplied to the new object.
        int[] iHandID = m_MorphHand.GetPackID();

        Object.Destroy(m_Object);
        m_Object = null;  // nullチェックで使われているため明示的にnull入れておく
        m_bCreate = false;
        ResManage.Unload(m_iLoadIndex[(int)a_Type]);
        if ( a_bIntegrated && a_Type == CSetupParameter.eResourceType.eRT_BODY )
        {
            ResManage.Unload(m_iLoadIndex[(int)CSetupParameter.eResourceType.eRT_HIP]);
        }
        if (a_bIntegrated && a_Type == CSetupParameter.eResourceType.eRT_HIP)
        {
            ResManage.Unload(m_iLoadIndex[(int)CSetupParameter.eResourceType.eRT_BODY]);
        }

        int iCategory = m_SetupParam.m_iCategory;
        // Accessories live in the item category rather than the character's own category, matching
        // EnumLoad.
        if( a_Type == CSetupParameter.eResourceType.eRT_ACC_1 || a_Type == CSetupParameter.eResourceType.eRT_ACC_2 )
        {
            iCategory = (int)CDefine.FILE_CATEGORY.kITEM;
        }

        m_iLoadIndex[(int)a_Type] = ResManage.Load(iCategory, a_ID);
        // Yields one frame at a time until the resource manager reports the new resource loaded.
        while (!ResManage.IsLoadEnd(m_iLoadIndex[(int)a_Type]))
        {
            yield return 0;
        }
        // The ID list is updated only after loading, so SetUpObject sees the new ID together with
        // every other current slot.
        m_SetupParam.m_iModelIDList[(int)a_Type] = a_ID;
        if (a_bIntegrated && a_Type == CSetupParameter.eResourceType.eRT_BODY)
        {
            m_SetupParam.m_iModelIDList[(int)CSetupParameter.eResourceType.eRT_HIP] = a_ID;
        }
        if (a_bIntegrated && a_Type == CSetupParameter.eResourceType.eRT_HIP)
        {
            m_SetupParam.m_iModelIDList[(int)CSetupParameter.eResourceType.eRT_BODY] = a_ID;
        }

        SetUpObject(m_SetupParam.m_iModelIDList[0], m_SetupParam.m_iModelIDList[1], m_SetupParam.m_iModelIDList[2], m_SetupParam.m_iModelIDList[3], m_SetupParam.m_iModelIDList[4], m_SetupParam.m_iModelIDList[5]);

        m_Object.transform.localPosition = BkPos;
        m_Object.transform.localRotation = BkRot;
        m_Object.transform.localScale = BkScale;
        m_Object.name = bkName;

        // The motion controller and both morph controllers still point at the destroyed object and
        // must be retargeted before use.
        m_Motion.SetTargetObj(m_Object);
        m_Motion.MotionControllerSetup();

        // 表情情報の再設定
        m_MorphFace.Setup();
        m_MorphHand.Setup();
        m_MorphFace.SetTargetObj(m_Object);
        m_MorphHand.SetTargetObj(m_Object);
        // A time of 0 reapplies the saved expressions immediately on the rebuilt object.
        m_MorphFace.Set(iFaceID, 0.0f);
        m_MorphHand.Set(iHandID, 0.0f);

        m_bCreate = true;

        LoadEndProc();
    }

    /// <summary>
    /// ロード
    /// </summary>
    /// <param name="a_HeadID"></param>
    /// <param name="a_BodyID"></param>
    /// <param name="a_HipID"></param>
    /// <param name="a_Acc1"></param>
    /// <param name="a_Acc2"></param>
    /// <returns></returns>
    private IEnumerator EnumLoad(int a_HeadID, int a_BodyID, int a_HipID, int a_Acc1, int a_Acc2, int a_ShadowID = kINVALID_RESOURCE_INDEX)
    {
        CResourceManager res = CResourceManager.Instance;

        m_bCreate = false;
        m_iLoadIndex[(int)CSetupParameter.eResourceType.eRT_HEAD] = res.Load(m_SetupParam.m_iCategory, a_HeadID);
        // If the body ID is invalid or equals the hip ID, the hip resource is a full-body model
        // and no separate body is loaded. For example, body 12 with hip 12 leaves the body slot at
        // kINVALID_RESOURCE_INDEX.
        if ( a_BodyID == kINVALID_RESOURCE_ID || a_BodyID == a_HipID )
        {
            // フルアーマー装備
            m_iLoadIndex[(int)CSetupParameter.eResourceType.eRT_BODY] = kINVALID_RESOURCE_INDEX;
            Debug.Log("CCharacterBase::EnumLoad FullBody Load !!");
        }
        else
        {
            m_iLoadIndex[(int)CSetupParameter.eResourceType.eRT_BODY] = res.Load(m_SetupParam.m_iCategory, a_BodyID);
        }
        m_iLoadIndex[(int)CSetupParameter.eResourceType.eRT_HIP ] = res.Load(m_SetupParam.m_iCategory, a_HipID );
        // Accessory IDs at or below the invalid ID are skipped and their slots keep the invalid
        // index.
        if (a_Acc1 > kINVALID_RESOURCE_ID)
        {
            m_iLoadIndex[(int)CSetupParameter.eResourceType.eRT_ACC_1] = res.Load((int)CDefine.FILE_CATEGORY.kITEM, a_Acc1);
        }
        if (a_Acc2 > kINVALID_RESOURCE_ID)
        {
            m_iLoadIndex[(int)CSetupParameter.eResourceType.eRT_ACC_2] = res.Load((int)CDefine.FILE_CATEGORY.kITEM, a_Acc2);
        }
        if (a_ShadowID != kINVALID_RESOURCE_INDEX)
        {
            m_iLoadIndex[(int)CSetupParameter.eResourceType.eRT_SHADOW] = res.Load((int)CDefine.FILE_CATEGORY.kCOMMON, a_ShadowID);
        }

        // ロード待ち
        if (m_iLoadIndex[(int)CSetupParameter.eResourceType.eRT_HIP] != kINVALID_RESOURCE_INDEX)
        {
            while (!res.IsLoadEnd(m_iLoadIndex[(int)CSetupParameter.eResourceType.eRT_HIP]))
            {
                yield return 0;
            }
        }
        if (a_Acc1 > kINVALID_RESOURCE_ID)
        {
            while (!res.IsLoadEnd(m_iLoadIndex[(int)CSetupParameter.eResourceType.eRT_ACC_1]))
            {
                yield return 0;
            }
        }
        if (a_Acc2 > kINVALID_RESOURCE_ID)
        {
            while (!res.IsLoadEnd(m_iLoadIndex[(int)CSetupParameter.eResourceType.eRT_ACC_2]))
            {
                yield return 0;
            }
        }
        if (m_iLoadIndex[(int)CSetupParameter.eResourceType.eRT_BODY] != kINVALID_RESOURCE_INDEX)
        {
            while (!res.IsLoadEnd(m_iLoadIndex[(int)CSetupParameter.eResourceType.eRT_BODY]))
            {
                yield return 0;
            }
        }
        // When either accessory attach type is eHELM, the head resource is still requested above
        // but is not waited for here.
        if (m_iAccPartsID[1] != (int)CEquipData.eEQUIP_ATTACH_TYPE.eHELM &&
            m_iAccPartsID[0] != (int)CEquipData.eEQUIP_ATTACH_TYPE.eHELM &&
            m_iLoadIndex[(int)CSetupParameter.eResourceType.eRT_HEAD] != kINVALID_RESOURCE_INDEX)
        {
            while (!res.IsLoadEnd(m_iLoadIndex[(int)CSetupParameter.eResourceType.eRT_HEAD]))
            {
                yield return 0;
            }
        }
        if (a_ShadowID != kINVALID_RESOURCE_INDEX && m_iLoadIndex[(int)CSetupParameter.eResourceType.eRT_SHADOW] != kINVALID_RESOURCE_INDEX)
        {
            while (!res.IsLoadEnd(m_iLoadIndex[(int)CSetupParameter.eResourceType.eRT_SHADOW]))
            {
                yield return 0;
            }
        }

        // The default SetUpObject does nothing; derived classes build the actual GameObject from
        // the loaded slots.
        SetUpObject(a_HeadID, a_BodyID, a_HipID, a_Acc1, a_Acc2, a_ShadowID);
    }
	/// <summary>
    /// ターゲットオブジェクトの生成
	/// </summary>
	virtual protected void SetUpObject( int a_HeadID, int a_BodyID, int a_HipID, int a_Acc1, int a_Acc2, int a_ShadowID = kINVALID_RESOURCE_INDEX )
    {
    }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="a_SetupParam"></param>
    public override void Setup(CActorBase.CSetupParameter a_SetupParam)
    {
        if (m_Object != null)
        {
            return;
        }

        m_Motion.Release();
        m_MorphFace.Release();
        m_MorphHand.Release();
        m_Lip.Release();

        m_SetupParam = a_SetupParam as CSetupParameter;
        SetUpObject( m_SetupParam.m_iModelIDList[0], m_SetupParam.m_iModelIDList[1], m_SetupParam.m_iModelIDList[2], m_SetupParam.m_iModelIDList[3], m_SetupParam.m_iModelIDList[4], m_SetupParam.m_iModelIDList[5]);
    }
    /// <summary>
    /// Hook called after PartLoad finishes, including the invalid-ID case; empty here.
    /// </summary>
    virtual protected void LoadEndProc()
    {
    }

    /// <summary>
    /// 解放
    /// </summary>
    /// <returns></returns>
    override public bool Release()
    {
        base.Release();

        m_MorphFace.Release();
        m_MorphHand.Release();
        m_Lip.Release();

        m_bCreate = false;
        return true;
    }

    /// <summary>
    /// 計算
    /// </summary>
    public void LateUpdate()
    { 
        m_MorphFace.Update();
        m_MorphHand.Update();

        UpdateAutoBlink();
        UpdateBlink();

        if (m_ActiveLip)
        {
            m_Lip.Update();
        }
    }

    #region Morph
    /// <summary>
    /// 表情も読み込む場合
    /// </summary>
    /// <param name="a_MorphID"></param>
    public void LoadMorph(int a_MorphID)
    {
        m_MorphFace.LoadMorph(m_Object, a_MorphID);
        m_MorphHand.LoadMorph(m_Object, a_MorphID);
    }
    public bool IsLoadMorphEnd()
    {
        return m_MorphFace.IsLoadEnd() && m_MorphHand.IsLoadEnd();
    }
    #endregion

    #region Lip
    /// <summary>
    /// 口パク情報の取得
    /// </summary>
    /// <returns></returns>
    public CLip GetLip()
    {
        return m_Lip;
    }

    /// <summary>
    /// 口パク情報を読む場合
    /// </summary>
    /// <param name="a_LipID"></param>
    public void LoadLip(int a_LipID)
    {
        m_Lip.LoadMorph(m_Object, a_LipID);
    }

    /// <summary>
    /// 口パク読み込み終了しているか
    /// </summary>
    /// <returns></returns>
    public bool IsLoadlipEnd()
    {
        return m_Lip.IsLoadEnd();
    }

    /// <summary>
    /// ボイスID設定(口パクと連動するはず)
    /// </summary>
    /// <param name="a_iVoiceID"></param>
    public void SetVoiceID(int a_iVoiceID)
    {
        var param = (m_SetupParam as CSetupParameter);
        if (m_iVoiceHandle != CSoundManager.kINVALID_SOUND_HANDLE && CSoundManager.Instance.IsPlaying(CSoundManager.eSoundType.eST_VOICE, m_iVoiceHandle))
        {
            StopVoice();
        }
        param.m_iVoiceID = a_iVoiceID;
    }

    /// <summary>
    /// ボイス停止
    /// </summary>
    /// <param name="a_fFadeTime"></param>
    private void StopVoice(float a_fFadeTime = 0.0f)
    {
        if (m_iVoiceHandle != CSoundManager.kINVALID_SOUND_HANDLE)
        {
            CSoundManager.Instance.VolumeFadeOut(CSoundManager.eSoundType.eST_VOICE, m_iVoiceHandle, a_fFadeTime * 30.0f, 0.0f, true);
            m_iVoiceHandle = CSoundManager.kINVALID_SOUND_HANDLE;
        }
    }

    /// <summary>
    /// ボイス再生中か
    /// </summary>
    /// <returns></returns>
    public bool IsPlayingVoice()
    {
        bool bPlaying = false;

        // Without a stored handle this reports false without asking the sound manager.
        if (m_iVoiceHandle != CSoundManager.kINVALID_SOUND_HANDLE)
        {
            bPlaying = CSoundManager.Instance.IsPlaying(CSoundManager.eSoundType.eST_VOICE, m_iVoiceHandle);
        }
        return bPlaying;
    }

    /// <summary>
    /// 口パクの切り替え
    /// </summary>
    /// <param name="a_iLipPackID"></param>
    public void ChangeLip(int a_iLipPackID)
    {
		StopLip();
		m_Lip.ChangeLip(a_iLipPackID);
    }
    /// <summary>
    /// Starts the lip clock. If a voice ID is set, it also starts the voice, using the current lip
    /// ID as its second key, and keeps the handle for stop and pause.
    /// </summary>
    public void PlayLip(float a_fStartTime = 0.0f)
    {
        m_Lip.PlayLip(a_fStartTime);

        var param = (m_SetupParam as CSetupParameter);
        var lipID = m_Lip.GetLipID();
        if (param.m_iVoiceID != CSetupParameter.kINVALID_VOICEID)
        {
            m_iVoiceHandle = CSoundManager.Instance.Play(CSoundManager.eSoundType.eST_VOICE, param.m_iVoiceID, lipID, false);
        }
    }
    /// <summary>
    /// Plays lip data copied from another character through CopyLip; no voice is started.
    /// </summary>
    public void PlayCopyLip(float a_fStartTime = 0.0f)
    {
        m_Lip.PlayCopyLip(a_fStartTime);
    }
    /// <summary>
    /// The voice is stopped only when a voice ID is configured, optionally fading over
    /// a_fVoiceFadeTime.
    /// </summary>
    public void StopLip(float a_fVoiceFadeTime = 0.0f)
    {
        m_Lip.StopLip();

        var param = (m_SetupParam as CSetupParameter);
        if (param.m_iVoiceID != CSetupParameter.kINVALID_VOICEID)
        {
            StopVoice(a_fVoiceFadeTime);
        }
    }
    public void PauseLip(bool a_bPause)
    {
        // Pausing the lip freezes its clock; the voice with the same handle is paused or resumed
        // to match.
        m_Lip.PauseLip(a_bPause);

        // 音声停止
        CSoundManager.Instance.Pause(CSoundManager.eSoundType.eST_VOICE, m_iVoiceHandle, a_bPause);
    }
    #endregion

    /// <summary>
    /// ボーン結合
    /// </summary>
    /// <param name="a_Body"></param>
    /// <param name="a_Head"></param>
    protected void AttachHip( GameObject a_Body, GameObject a_Head )
    {
        if (m_Object == null)
        {
            return;
        }

        // bodyは腰(core)にくっつける
        // headは首(neck)にくっつける
        int rJd = 0;
        string[] bones = { "core", "neck" };
        GameObject[] joints = new GameObject[] { a_Body, a_Head };
        // bones and joints are paired by position through rJd, so both arrays must keep the same
        // order.
        foreach (var bone in bones)
        {
            GameObject RootBoneNode = null;
            var RootBoneGo = m_Object.FindDeep(bone, true);
            if (RootBoneGo != null)
            {
                RootBoneNode = RootBoneGo.gameObject;
            }
            GameObject BoneParts = joints[rJd];
            if (RootBoneNode != null && BoneParts != null)
            {
                int iChilCount = BoneParts.transform.childCount;
                if (iChilCount > 0)
                {
                    // Children are first copied into an array because reparenting them while
                    // iterating the transform would change the child list being walked.
                    Transform[] ObjTrans = new Transform[iChilCount];
                    int ChilCount = 0;
                    foreach (Transform value in BoneParts.transform)
                    {
                        ObjTrans[ChilCount] = value;
                        ChilCount++;
                    }
                    foreach (Transform value in ObjTrans)
                    {
                        Vector3 pos = new Vector3();
                        Quaternion rot = new Quaternion();
                        pos = value.localPosition;
                        rot = value.localRotation;
                        // Assigning parent keeps the world pose, so the saved local position and
                        // rotation are restored afterward to keep the part's offset relative to
                        // its new bone.
                        value.parent = RootBoneNode.transform;    // 腰に紐付け
                        value.localPosition = pos;
                        value.localRotation = rot;
                    }
                }
                Object.Destroy(BoneParts.gameObject);
            }
            rJd++;
        }
    }

    /// <summary>
    /// Sets the root bone of every skinned mesh directly under "leg" to "root_l". Deeper
    /// descendants and children without a SkinnedMeshRenderer are not changed.
    /// </summary>
    protected void SetupHipBone()
    {
        if( m_Object == null )
        {
            return;
        }

        // スキンメッシュの修正
        GameObject RootBoneNode = null;
        var rootBoneObj = m_Object.FindDeep("root_l", true);
        if (rootBoneObj != null)
        {
            RootBoneNode = rootBoneObj.gameObject;
        }
        if (RootBoneNode != null)
        {
            GameObject leg = null;
            var legObj = m_Object.FindDeep("leg", true);
            if (legObj != null)
            {
                leg = legObj.gameObject;
            }
            if (leg != null)
            {
                foreach ( Transform Child in leg.transform )    // legの子
                {
                    SkinnedMeshRenderer CtrlMesh = Child.gameObject.GetComponent<SkinnedMeshRenderer>();
                    if (CtrlMesh != null)
                    {
                        CtrlMesh.rootBone = RootBoneNode.transform;    // legはrootにくっつける
                    }
                }
            }
        }
    }

    #region Blink
    /// <summary>
    /// 自動まばたき
    /// </summary>
    private void UpdateAutoBlink()
    {
        if (m_bActiveAutoBlink == false)
        {
            return;
        }

        if (m_fAutoBlinkCounter < 0.0f)
        {
            int r = Random.Range(0, 100);
            if (r < CCharacterBase.kTwoBlinkChance)
            {
                PlayTwoBlink(m_fAutoBlinkSpeed);
            }
            else
            {
                PlayOneBlink(m_fAutoBlinkSpeed);
            }

            m_fAutoBlinkCounter = Random.Range(kAutoBlinkIntervalMin, kAutoBlinkIntervalMax);
        }
        m_fAutoBlinkCounter -= Time.deltaTime;
    }
    /// <summary>
    /// Three-step blink driven by the face morph: close when open and not yet triggered; open once
    /// closing has finished; finish once opening has finished with the eye open. Finishing clears
    /// the flags before the end callback runs, so a chained blink can start.
    /// </summary>
    private void UpdateBlink()
    {
        if (m_bBlinkPlay == false)
        {
            return;
        }

        bool bOpenEye = m_MorphFace.IsOpenEye();
        bool bEnd = m_MorphFace.IsEndBlink();

        if (m_bBlinkTrigger == false && bOpenEye == true)
        {
            m_MorphFace.CloseEye(m_fBlinkSpeed);
            m_bBlinkTrigger = true;
        }
        else if (m_bBlinkTrigger == true && bEnd == true && bOpenEye == false)
        {
            m_MorphFace.OpenEye(m_fBlinkSpeed);
        }
        else if (m_bBlinkTrigger == true && bEnd == true && bOpenEye == true)
        {
            m_bBlinkPlay = false;
            m_bBlinkTrigger = false;
            if (m_blinkEndDelegate != null)
            {
                m_blinkEndDelegate();
            }
        }
    }

    /// <summary>
    /// まばたき再生
    /// </summary>
    /// <param name="a_fTime"></param>
    public void PlayOneBlink(float a_fTime)
    {
        if (m_bBlinkPlay)
        {
            return;
        }

        if (a_fTime < 0.0f)
        {
            a_fTime = m_fAutoBlinkSpeed;
        }
        m_fBlinkSpeed = a_fTime / 2.0f;
        m_bBlinkPlay = true;
        m_blinkEndDelegate = null;
    }

    /// <summary>
    /// まばたきダブルめ
    /// </summary>
    /// <param name="a_fTime"></param>
    public void PlayTwoBlink(float a_fTime)
    {
        if (m_bBlinkPlay)
        {
            return;
        }

        if (a_fTime < 0.0f)
        {
            a_fTime = m_fAutoBlinkSpeed;
        }
        m_fBlinkSpeed = a_fTime / 2.0f;
        m_bBlinkPlay = true;

        m_blinkEndDelegate = () =>
        {
            PlayOneBlink(a_fTime);
        };
    }

    public void SetActiveAutoBlink(bool a_bFlag) { m_bActiveAutoBlink = a_bFlag; }
    public bool IsBlink()
    {
        return m_bBlinkPlay;
    }
    #endregion

    /// <summary>
    /// 口パクがかかっているか、フラグの設定
    /// </summary>
    /// <param name="a_bActive"></param>
    public void SetLipActive(bool a_bActive)
    {
        m_ActiveLip = a_bActive;
    }
    public bool GetLipActive()
    {
        return m_ActiveLip;
    }

    /// <summary>
    /// アクセサリーパーツのIDを設定する
    /// </summary>
    /// <param name="a_iID"></param>
    public void SetAccPartsID(int[] a_iID)
    {
        for (int i = 0; i < (int)eACCESSORY_DATA.eMAX; i++)
        {
            m_iAccPartsID[i] = a_iID[i];
        }
    }

    /// <summary>
    /// リップコピー
    /// </summary>
    /// <param name="a_chara"></param>
    public void CopyLip(CCharacterBase a_chara)
    {
        if (a_chara != null)
        {
            m_Lip.CopyLip(m_Object, a_chara.m_Lip.GetData(), a_chara.m_Lip.GetLipID());
        }
    }
    public void ResetCopyLip()
    {
        m_Lip.ResetCopyLip();
    }
}
