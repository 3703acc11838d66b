/*
 * Loads master tables asynchronously through CResourceManager and turns each table's JSON into a
 * typed master object. An eTABLE_TYPE value is the index into m_iTableID for the resource table
 * ID, into m_iLoadIdx for the resource handle, and into m_bLoad for the pending flag. LoadRequest
 * asks the resource manager for a table and marks it pending. Update polls the pending tables each
 * frame, and when one finishes it passes the text to the setup delegate that Start registered for
 * that type. ReleaseTable drops the object and unloads the handle, while resident tables stay
 * loaded unless the release is forced.
 */
using UnityEngine;
using System.Collections.Generic;
using JsonFx.Json;

/// <summary>
/// マスタ管理クラス.
/// </summary>
public class CTableManager : CMonoSingleton<CTableManager>
{
    /// <summary>
    /// マスタ種別.
    /// </summary>
    public enum eTABLE_TYPE
    {
        /// <summary>
        /// The values are used as array indexes, so their order must match the entries of
        /// m_iTableID. Adding a type means inserting it before eMAX, putting its table ID at the
        /// same position in m_iTableID, and registering a setup delegate in Start.
        /// </summary>
        eMST_WEAR_COLOR = 0,    // 色
        eMST_GENRE,             // ジャンル
        eMST_CONFIG,            // コンフィグ情報
        eMST_MUSIC,             // 楽曲情報
        eMST_PLAY_RANK,         // 楽曲プレイランクボーナス
        eMST_STYLE,             // 楽曲難易度
        eMST_MUSIC_STAMINA,     // 楽曲スタミナ
        eMST_SKILL,             // スキルマスタ
        eMST_SKILL_CONDITION,   // スキルコンディションマスタ
        eMST_SKILL_DETAIL,      // スキルディティールマスタ
        eMST_SKILL_EFFECT,      // スキル効果量マスタ
        eMST_MUSIC_NOTE,        // 楽曲ノーツ情報
        eMST_INPUT_KIND,        // 入力種別情報
        eMST_RHYTHM_MARKER_TYPE,// リズム線種別情報
        eMST_JUDGE,             // 判定情報
        eMST_CHARACTER,    // キャラクター情報
        eMST_GENRE_CONFLICT,//ジャンル相性
        eMST_CHARACTER_EXPERIENCE,  // Character Experience table
        eMST_STORY,         // ストーリーマスタ
        eMST_CONSTELLATION, // 星座マスタ
        eMST_MUSIC_SCORE_LEVEL,    // 楽曲スコアレベル

        eMST_WEAR,               // 着用
        eMST_EVENT_REWARD,       // event report master

        // 追加分↓↓
        eMST_WEAR_RESOURCE,
        eMST_WEAR_EXPERIENCE,
        eMST_WEAR_REACTION,
        eMST_WEAR_THUMBNAIL,

        /// <summary>
        /// Sizes m_iLoadIdx and m_bLoad and bounds the loops in Update and ReleaseAll. With the
        /// types above, it equals 27.
        /// </summary>
        eMAX,     // 種別数
    }

    /// <summary>
    /// 色マスタ.
    /// </summary>
    [HideInInspector]
    public CMstWearColor    m_MstColor;

    /// <summary>
    /// ジャンルマスタ.
    /// </summary>
    [HideInInspector]
    public CMstGenre        m_MstGenre;

    /// <summary>
    /// コンフィグ情報マスタ.
    /// </summary>
    [HideInInspector]
    public CMstConfig       m_MstConfig;

    /// <summary>
    /// 音楽マスタ.
    /// </summary>
    [HideInInspector]
    public CMstMusic        m_MstMusic;
    /// <summary>
    /// 楽曲プレイランキングボーナスマスタ.
    /// </summary>
    [HideInInspector]
    public CMstPlayRank     m_MstPlayRank;
    /// <summary>
    /// 楽曲難易度マスタ.
    /// </summary>
    [HideInInspector]
    public CMstStyle        m_MstStyle;
    /// <summary>
    /// 楽曲スタミナマスタ.
    /// </summary>
    [HideInInspector]
    public CMstMusicStamina m_MstMusicStamina;
    /// <summary>
    /// スキルマスタ
    /// </summary>
    [HideInInspector]
    public CMstSkill m_MstSkill;
    /// <summary>
    /// スキルコンディションマスタ
    /// </summary>
    [HideInInspector]
    public CMstSkillCondition m_MstSkillCondition;
    /// <summary>
    /// スキルディティールマスタ
    /// </summary>
    [HideInInspector]
    public CMstSkillDetail m_MstSkillDetail;
    /// <summary>
    /// スキル効果量マスタ
    /// </summary>
    [HideInInspector]
    public CMstSkillEffect m_MstSkillEffect;
    /// <summary>
    /// 楽曲ノーツ情報マスタ
    /// </summary>
    [HideInInspector]
    public CMstMusicNote m_MstMusicNote;
    /// <summary>
    /// 入力種別情報マスタ
    /// </summary>
    [HideInInspector]
    public CMstInputKind m_MstInputKind;
    /// <summary>
    /// リズム線種別情報マスタ
    /// </summary>
    [HideInInspector]
    public CMstRhythmMarkerType m_MstRhythmMarkerType;
    /// <summary>
    /// 判定情報マスタ
    /// </summary>
    [HideInInspector]
    public CMstJudge m_MstJudge;
    /// <summary>
    /// アイドルマスタ
    /// </summary>
    [HideInInspector]
    public CMstCharacter      m_MstCharacter;
    /// <summary>
    /// マスタジャンル相性.
    /// </summary>
    [HideInInspector]
    public CMstGenreConflict      m_MstGenreConflict;

    /// <summary>
    /// マスタキャラクター経験値.
    /// </summary>
    [HideInInspector]
    public CMstCharacterExperience  m_MstCharacterExperience;
    /// <summary>
    /// マスタストーリー
    /// </summary>
    [HideInInspector]
    public CMstStory       m_MstStory;
    /// <summary>
    /// 星座マスタ
    /// </summary>
    [HideInInspector]
    public CMstConstellation m_MstConstellation;
    /// <summary>
    /// 楽曲スコアレベルマスタ
    /// </summary>
    [HideInInspector]
    public CMstMusicScoreLevel m_MstMusicScoreLevel;

    /// <summary>
    /// 着用マスタ.
    /// </summary>
    [HideInInspector]
    public CMstWear         m_MstWear;

    /// <summary>
    /// event report master.
    /// </summary>
    [HideInInspector]
    public CMstEventReward   m_MstEventReward;

    /// <summary>
    /// wear resource master.
    /// </summary>
    [HideInInspector]
    public CMstWearResource   m_MstWearResource;

    /// <summary>
    /// wear experience master.
    /// </summary>
    [HideInInspector]
    public CMstWearExperience   m_MstWearExperience;

    /// <summary>
    /// wear reaction master.
    /// </summary>
    [HideInInspector]
    public CMstWearReaction   m_MstWearReaction;
    /// <summary>
    /// wear thumbnail master.
    /// </summary>
    [HideInInspector]
    public CMstWearThumbnail   m_MstWearThumbnail;

    #region Resident Definition
    // 常駐マスター
    private eTABLE_TYPE[]   m_eResidentID = new eTABLE_TYPE[]{
        eTABLE_TYPE.eMST_CONFIG,                // コンフィグ情報マスタ : 2
        eTABLE_TYPE.eMST_GENRE,             // ジャンルマスタ : 1
        eTABLE_TYPE.eMST_SKILL,             // スキルマスタ
        eTABLE_TYPE.eMST_SKILL_DETAIL,      // スキルディティールマスタ
        eTABLE_TYPE.eMST_WEAR,              //  強さ計算のため
        eTABLE_TYPE.eMST_WEAR_COLOR,             // 色マスタ:0
        eTABLE_TYPE.eMST_WEAR_RESOURCE,
        eTABLE_TYPE.eMST_WEAR_EXPERIENCE,
        eTABLE_TYPE.eMST_WEAR_REACTION,
        eTABLE_TYPE.eMST_WEAR_THUMBNAIL

    };
    #endregion    // Resident Definition

    /// <summary>
    /// jsonからマスタをセットアップするdelegate
    /// </summary>
    private delegate void JsonSetup(string a_Json);
    /// <summary>
    /// Maps each type to the method that deserializes its JSON into the matching field. Update
    /// indexes it directly, so a type without an entry would throw KeyNotFoundException when its
    /// load finishes.
    /// </summary>
    private Dictionary<eTABLE_TYPE,JsonSetup> m_JsonSetupTable = new Dictionary<eTABLE_TYPE, JsonSetup>();

    /// <summary>
    /// ロードインデックス
    /// </summary>
    private int[] m_iLoadIdx = new int[(int)CTableManager.eTABLE_TYPE.eMAX];
    /// <summary>
    /// ロード中？
    /// </summary>
    private bool[] m_bLoad = new bool[(int)CTableManager.eTABLE_TYPE.eMAX];

    /// <summary>
    /// テーブルデータ.
    /// </summary>
    static private int[]    m_iTableID = new int[]
    {
        37, // eMST_WEAR_COLOR 
        6, // eMST_GENRE
        4, // eMST_CONFIG,     
        9, // eMST_MUSIC, 
        12,  //eMST_PLAY_RANK,
        21,  //eMST_STYLE,
        28, //eMST_MUSIC_STAMINA
        17, //eMST_SKILL
        39, //eMST_SKILL_CONDITION
        18, //eMST_SKILL_DETAIL
        40, //eMST_SKILL_EFFECT
        43, //eMST_MUSIC_NOTE
        42, //eMST_INPUT_KIND
        41, //eMST_RHYTHM_MARKER_TYPE
        44, //eMST_JUDGE
        25, //eMST_CHARACTER
        45, //eMST_GENRE_CONFLICT
        29, //eMST_CHARACTER_EXPERIENCE
        19, //eMST_STORY
        46, //eMST_CONSTELLATION
        47, //eMST_MUSIC_SCORE_LEVEL
        22, //eMST_WEAR,          
        48, //eMST_EVENT_REWARD,    

        // 追加分↓↓
        49,                 //eMST_WEAR_RESOURCE,
        30,           //eMST_WEAR_EXPERIENCE,
        50, //eMST_WEAR_REACTION,
        51,//  eMST_WEAR_THUMBNAIL,
    };

    /// <summary>
    /// Start this instance.
    /// </summary>
    void Start()
    {
        // Start must run before any load request can work. Until this loop sets -1, every handle
        // holds the default 0, which LoadRequest reads as already requested and so ignores.
        int     i;

        // ロードインデックスをリセットしておく
        for( i = 0 ; i < m_iLoadIdx.Length ; i++ ){
            // -1 means not requested; any value of 0 or more is a resource handle.
            m_iLoadIdx[i] = -1;
        }

        // Setup delegate table
        m_JsonSetupTable[eTABLE_TYPE.eMST_WEAR_COLOR] = MstWearColorSetup;
        // The registrations from the colour entry through the thumbnail entry cover each of the 27
        // types, so Update's lookup always finds a delegate.
        m_JsonSetupTable[eTABLE_TYPE.eMST_GENRE] = MstGenreSetup;
        m_JsonSetupTable[eTABLE_TYPE.eMST_CONFIG] = MstConfigSetup;
        m_JsonSetupTable[eTABLE_TYPE.eMST_MUSIC] = MstMusicSetup;
        m_JsonSetupTable[eTABLE_TYPE.eMST_PLAY_RANK] = MstPlayRankSetup;
        m_JsonSetupTable[eTABLE_TYPE.eMST_STYLE] = MstStyleSetup;
        m_JsonSetupTable[eTABLE_TYPE.eMST_MUSIC_STAMINA] = MstMusicStaminaSetup;
        m_JsonSetupTable[eTABLE_TYPE.eMST_SKILL] = MstSkillSetup;
        m_JsonSetupTable[eTABLE_TYPE.eMST_SKILL_CONDITION] = MstSkillConditionSetup;
        m_JsonSetupTable[eTABLE_TYPE.eMST_SKILL_DETAIL] = MstSkillDetailSetup;
        m_JsonSetupTable[eTABLE_TYPE.eMST_SKILL_EFFECT] = MstSkillEffectSetup;
        m_JsonSetupTable[eTABLE_TYPE.eMST_MUSIC_NOTE] = MstMusicNoteSetup;
        m_JsonSetupTable[eTABLE_TYPE.eMST_INPUT_KIND] = MstInputKindSetup;
        m_JsonSetupTable[eTABLE_TYPE.eMST_RHYTHM_MARKER_TYPE] = MstRhythmMarkerTypeSetup;
        m_JsonSetupTable[eTABLE_TYPE.eMST_JUDGE] = MstJudgeSetup;
        m_JsonSetupTable[eTABLE_TYPE.eMST_CHARACTER] = MstCharacterSetup;
        m_JsonSetupTable[eTABLE_TYPE.eMST_GENRE_CONFLICT] = MstGenreConflictSetup;
        m_JsonSetupTable[eTABLE_TYPE.eMST_CHARACTER_EXPERIENCE] = MstCharacterExperienceSetup;
        m_JsonSetupTable[eTABLE_TYPE.eMST_STORY] = MstStorySetup;
        m_JsonSetupTable[eTABLE_TYPE.eMST_CONSTELLATION] = MstConstellationSetup;
        m_JsonSetupTable[eTABLE_TYPE.eMST_MUSIC_SCORE_LEVEL] = MstMusicScoreLevelSetup;
        m_JsonSetupTable[eTABLE_TYPE.eMST_WEAR] = MstWearSetup;
        m_JsonSetupTable[eTABLE_TYPE.eMST_EVENT_REWARD] = MstEventRewardSetup;

        m_JsonSetupTable[eTABLE_TYPE.eMST_WEAR_RESOURCE] = MstWearResourceSetup;
        m_JsonSetupTable[eTABLE_TYPE.eMST_WEAR_EXPERIENCE] = MstWearExperienceSetup;
        m_JsonSetupTable[eTABLE_TYPE.eMST_WEAR_REACTION] = MstWearReactionSetup;
        m_JsonSetupTable[eTABLE_TYPE.eMST_WEAR_THUMBNAIL] = MstWearThumbnailSetup;
    }

    /// <summary>
    /// 常駐テーブルのロードを開始する
    /// </summary>
    public void LoadRequestResident()
    {
        int     i;

        // Requests each type in m_eResidentID. LoadRequest skips a type that is already requested
        // or loaded, so calling this again issues no duplicate loads.
        for( i = 0 ; i < m_eResidentID.Length ; i++ ){
            LoadRequest( m_eResidentID[i] );
        }
    }

    /// <summary>
    /// Update this instance.
    /// </summary>
    void Update()
    {
        // isLoad scans m_bLoad, so a frame with no pending table returns before it polls the
        // resource manager.
        if( isLoad() == false ){
            return;
        }

        // Walks every type by index and casts the index back to eTABLE_TYPE for the delegate
        // lookup. This relies on the enum values running from 0 to eMAX - 1 with no gaps.
        for( int iLoadIdx = 0; iLoadIdx < (int)CTableManager.eTABLE_TYPE.eMAX; iLoadIdx++ ){
            if( m_bLoad[iLoadIdx] == false ){
                continue;
            }

            // A table that is still loading stays pending and is checked again next frame. Several
            // tables can finish in the same frame, and this pass sets them all up.
            if( CResourceManager.Instance.IsLoadEnd(m_iLoadIdx[iLoadIdx]) == false ){
                continue;
            }

            // The text is read through the same handle that Load returned in LoadRequest.
            string  json        = CResourceManager.Instance.GetTableData( m_iLoadIdx[iLoadIdx] );

            // Json形式でデータを取り出して
            // jsonに対応するデータをセットアップ
            m_JsonSetupTable[(eTABLE_TYPE)iLoadIdx ]( json );

            // Clearing the flag stops the setup from running again. m_iLoadIdx still keeps the
            // handle, and that handle is what marks the table as loaded for LoadRequest and
            // ReleaseTable.
            m_bLoad[iLoadIdx] = false;
        }
    }

    /// <summary>
    /// テーブルデータのロード要求を行う.
    /// </summary>
    /// <param name="a_Type">テーブル種別.</param>
    public void LoadRequest(CTableManager.eTABLE_TYPE a_Type)
    {
        // ロード済みの場合は処理終了
        if( m_iLoadIdx[(int)a_Type] >= 0 ){
            // Returns here while the table is pending or already loaded, so a duplicate request
            // does nothing.
            return;
        }

        // The table ID comes from m_iTableID at the enum's position. For example, eMST_GENRE is 1,
        // so entry 1, table ID 6, is requested in the kTABLE category. The returned handle is kept
        // for polling and for unloading.
        m_iLoadIdx[(int)a_Type] = CResourceManager.Instance.Load( // リソースマネージャーへcsvデータのロード要求を投げる
            (int)CDefine.FILE_CATEGORY.kTABLE,
            m_iTableID[((int)a_Type)] );

        // Update picks up the table only once this flag is set.
        m_bLoad[(int)a_Type] = true;
    }

    /// <summary>
    /// ロード中かどうかを取得.
    /// </summary>
    /// <returns>ロード中かどうか.</returns>
    public bool isLoad()
    {
        int     i;

        // データの有無を調べる
        for( i = 0 ; i < m_bLoad.Length ; i++ ){
            // Returns true as soon as any type is pending. Only setup completion in Update or a
            // release clears the flags.
            if( m_bLoad[i] == true ){
                return( true );
            }
        }

        return( false );
    }

    /// <summary>
    /// ロード中かどうかを取得.
    /// </summary>
    /// <returns>ロード中かどうか.</returns>
    public bool isLoad(CTableManager.eTABLE_TYPE a_Type)
    {
        // Reports only the pending state. It is false both before a request and after the table
        // has been set up, so it cannot tell those two apart.
        return( m_bLoad[(int)a_Type] );
    }

    #region マスタセットアップ関数
    /// <summary>
    ///     色マスタ
    /// </summary>
    private void MstWearColorSetup(string a_Json)
    {
        // Each master field stays null until its table has been requested and Update has run its
        // setup. Waiting until isLoad for that type turns false after the request is the sign that
        // the field is filled. Each setup replaces the field with a new object.
        m_MstColor = JsonReader.Deserialize<CMstWearColor>(a_Json);
    }
    /// <summary>
    ///     ジャンルマスタ
    /// </summary>
    private void MstGenreSetup(string a_Json)
    {
        m_MstGenre = JsonReader.Deserialize<CMstGenre>(a_Json);
    }
    /// <summary>
    ///     コンフィグ情報マスタ
    /// </summary>
    private void MstConfigSetup(string a_Json)
    {
        m_MstConfig = JsonReader.Deserialize<CMstConfig>(a_Json);
        // Setup runs on the new object only after its fields are filled from the JSON. The wear
        // resource master follows the same order.
        m_MstConfig.Setup();
    }
    /// <summary>
    ///     楽曲情報マスタ
    /// </summary>
    private void MstMusicSetup(string a_Json)
    {
        m_MstMusic = JsonReader.Deserialize<CMstMusic>(a_Json);
    }
    /// <summary>
    ///     楽曲プレイランクボーナスマスタ
    /// </summary>
    private void MstPlayRankSetup(string a_Json)
    {
        m_MstPlayRank = JsonReader.Deserialize<CMstPlayRank>(a_Json);
    }
    /// <summary>
    ///     楽曲難易度マスタ
    /// </summary>
    private void MstStyleSetup(string a_Json)
    {
        m_MstStyle = JsonReader.Deserialize<CMstStyle>(a_Json);
    }
    /// <summary>
    /// 楽曲スタミナマスタ
    /// </summary>
    /// <param name="a_Json"></param>
    private void MstMusicStaminaSetup(string a_Json)
    {
        m_MstMusicStamina = JsonReader.Deserialize<CMstMusicStamina>(a_Json);
    }
    /// <summary>
    /// スキルマスタ
    /// </summary>
    /// <param name="a_Json"></param>
    private void MstSkillSetup(string a_Json)
    {
        m_MstSkill = JsonReader.Deserialize<CMstSkill>(a_Json);
    }
    /// <summary>
    /// スキルコンディションマスタ
    /// </summary>
    /// <param name="a_Json"></param>
    private void MstSkillConditionSetup(string a_Json)
    {
        m_MstSkillCondition = JsonReader.Deserialize<CMstSkillCondition>(a_Json);
    }
    /// <summary>
    /// スキルディティールマスタ
    /// </summary>
    /// <param name="a_Json"></param>
    private void MstSkillDetailSetup(string a_Json)
    {
        m_MstSkillDetail = JsonReader.Deserialize<CMstSkillDetail>(a_Json);
    }
    /// <summary>
    /// スキル効果量マスタ
    /// </summary>
    /// <param name="a_Json"></param>
    private void MstSkillEffectSetup(string a_Json)
    {
        m_MstSkillEffect = JsonReader.Deserialize<CMstSkillEffect>(a_Json);
    }

    /// <summary>
    /// 楽曲ノーツ情報マスタ
    /// </summary>
    /// <param name="a_Json">Json.</param>
    private void MstMusicNoteSetup(string a_Json)
    {
        m_MstMusicNote = JsonReader.Deserialize<CMstMusicNote>(a_Json);
    }
    /// <summary>
    /// 入力種別情報マスタ
    /// </summary>
    /// <param name="a_Json">Json.</param>
    private void MstInputKindSetup(string a_Json)
    {
        m_MstInputKind = JsonReader.Deserialize<CMstInputKind>(a_Json);
    }
    /// <summary>
    /// リズム線種別情報マスタ
    /// </summary>
    /// <param name="a_Json">Json.</param>
    private void MstRhythmMarkerTypeSetup(string a_Json)
    {
        m_MstRhythmMarkerType = JsonReader.Deserialize<CMstRhythmMarkerType>(a_Json);
    }
    /// <summary>
    /// 判定情報マスタ
    /// </summary>
    /// <param name="a_Json">Json.</param>
    private void MstJudgeSetup(string a_Json)
    {
        m_MstJudge = JsonReader.Deserialize<CMstJudge>(a_Json);
    }
    /// <summary>
    /// キャラクター情報マスタ
    /// </summary>
    private void MstCharacterSetup(string a_Json)
    {
        m_MstCharacter = JsonReader.Deserialize<CMstCharacter>(a_Json);
    }

    /// <summary>
    /// マスタジャンル相性.
    /// </summary>
    /// <param name="a_Json"></param>
    private void MstGenreConflictSetup(string a_Json)
    {
        m_MstGenreConflict = JsonReader.Deserialize<CMstGenreConflict>(a_Json);
    }

    /// <summary>
    /// Character experience.
    /// </summary>
    /// <param name="a_Json">Json string.</param>
    private void MstCharacterExperienceSetup(string a_Json)
    {
        m_MstCharacterExperience = JsonReader.Deserialize<CMstCharacterExperience>(a_Json);
    }

    /// <summary>
    /// Mst情報の設定.
    /// </summary>
    /// <param name="a_Json">ストーリーマスタJSON.</param>
    private void MstStorySetup(string a_Json)
    {
        m_MstStory = JsonReader.Deserialize<CMstStory>(a_Json);
    }
    /// <summary>
    /// 星座マスタ
    /// </summary>
    /// <param name="a_Json"></param>
    private void MstConstellationSetup(string a_Json)
    {
        m_MstConstellation = JsonReader.Deserialize<CMstConstellation>(a_Json);
    }
    /// <summary>
    /// 楽曲スコアレベルマスタ
    /// </summary>
    /// <param name="a_Json">Json.</param>
    private void MstMusicScoreLevelSetup(string a_Json)
    {
        m_MstMusicScoreLevel = JsonReader.Deserialize<CMstMusicScoreLevel>(a_Json);
    }


    /// <summary>
    ///     着用マスタ
    /// </summary>
    private void MstWearSetup(string a_Json)
    {
        m_MstWear = JsonReader.Deserialize<CMstWear>(a_Json);
    }

    /// <summary>
    ///     event master
    /// </summary>
    private void MstEventRewardSetup(string a_Json)
    {
        m_MstEventReward = JsonReader.Deserialize<CMstEventReward>(a_Json);
    }

    /// <summary>
    ///     wear resource
    /// </summary>
    private void MstWearResourceSetup(string a_Json)
    {
        m_MstWearResource = JsonReader.Deserialize<CMstWearResource>(a_Json);
        m_MstWearResource.Setup();
    }

    /// <summary>
    ///     wear experience
    /// </summary>
    private void MstWearExperienceSetup(string a_Json)
    {
        m_MstWearExperience = JsonReader.Deserialize<CMstWearExperience>(a_Json);
    }

    /// <summary>
    ///     wear reaction
    /// </summary>
    private void MstWearReactionSetup(string a_Json)
    {
        m_MstWearReaction = JsonReader.Deserialize<CMstWearReaction>(a_Json);
    }
    /// <summary>
    ///     wear thumbnail
    /// </summary>
    private void MstWearThumbnailSetup(string a_Json)
    {
        m_MstWearThumbnail = JsonReader.Deserialize<CMstWearThumbnail>(a_Json);
    }
    #endregion


        #region マスタ解除関数
        /// <summary>
        /// マスタデータを解除.
        /// </summary>
        /// <param name="a_Type">テーブル種別.</param>
        private void ReleaseMstData( CTableManager.eTABLE_TYPE a_Type )
    {
        // Only drops the reference to the master object. ReleaseTable, the only caller here,
        // unloads the resource handle separately.
        switch(a_Type) {
        case CTableManager.eTABLE_TYPE.eMST_WEAR_COLOR:
            m_MstColor = null;
            break;
        case CTableManager.eTABLE_TYPE.eMST_GENRE:
            m_MstGenre = null;
            break;
        case CTableManager.eTABLE_TYPE.eMST_CONFIG:
            m_MstConfig = null;
            break;
        case CTableManager.eTABLE_TYPE.eMST_MUSIC:
            m_MstMusic = null;
            break;
        case CTableManager.eTABLE_TYPE.eMST_PLAY_RANK:
            m_MstPlayRank = null;
            break;
        case CTableManager.eTABLE_TYPE.eMST_STYLE:
            m_MstStyle = null;
            break;
        case CTableManager.eTABLE_TYPE.eMST_MUSIC_STAMINA:
            m_MstMusicStamina = null;
            break;
        case CTableManager.eTABLE_TYPE.eMST_SKILL:
            m_MstSkill = null;
            break;
        case CTableManager.eTABLE_TYPE.eMST_SKILL_CONDITION:
            m_MstSkillCondition = null;
            break;
        case CTableManager.eTABLE_TYPE.eMST_SKILL_DETAIL:
            m_MstSkillDetail = null;
            break;
        case CTableManager.eTABLE_TYPE.eMST_SKILL_EFFECT:
            m_MstSkillEffect = null;
            break;
        case CTableManager.eTABLE_TYPE.eMST_MUSIC_NOTE:
            m_MstMusicNote = null;
            break;
        case CTableManager.eTABLE_TYPE.eMST_INPUT_KIND:
            m_MstInputKind = null;
            break;
        case CTableManager.eTABLE_TYPE.eMST_RHYTHM_MARKER_TYPE:
            m_MstRhythmMarkerType = null;
            break;
        case CTableManager.eTABLE_TYPE.eMST_JUDGE:
            m_MstJudge = null;
            break;
        case CTableManager.eTABLE_TYPE.eMST_CHARACTER:
            m_MstCharacter = null;
            break;
        case CTableManager.eTABLE_TYPE.eMST_GENRE_CONFLICT:
            m_MstGenreConflict = null;
            break;
        case CTableManager.eTABLE_TYPE.eMST_CHARACTER_EXPERIENCE:
            m_MstCharacterExperience = null;
            break;
        case CTableManager.eTABLE_TYPE.eMST_STORY:
            m_MstStory = null;
            break;
        case CTableManager.eTABLE_TYPE.eMST_CONSTELLATION:
            m_MstConstellation = null;
            break;
        case CTableManager.eTABLE_TYPE.eMST_MUSIC_SCORE_LEVEL:
            m_MstMusicScoreLevel = null;
            break;
        case CTableManager.eTABLE_TYPE.eMST_WEAR:
            m_MstWear = null;
            break;
        case CTableManager.eTABLE_TYPE.eMST_EVENT_REWARD:
            m_MstEventReward = null;
            break;
        }
    }

    /// <summary>
    /// テーブルを解除.
    /// </summary>
    /// <param name="a_Type">テーブル種別.</param>
    /// <param name="a_bForce">常駐のデータも強制的に解除.</param>
    public void ReleaseTable( CTableManager.eTABLE_TYPE a_Type, bool a_bForce = false )
    {
        int     i;

        // ロード済みでない
        if( m_iLoadIdx[(int)a_Type] < 0 ){
            // A type that was never requested, or was already released, has handle -1 and returns
            // without touching the resource manager.
            return;
        }

        // Check if this is a resident definition id
        if( !a_bForce ){
            // Without force, any type listed in m_eResidentID stays loaded and the call returns
            // with nothing changed. For example, ReleaseTable(eMST_CONFIG) keeps the config master
            // and its handle.
            for( i = 0 ; i < m_eResidentID.Length ; i++ ){
                if( a_Type == m_eResidentID[i] ){
                    return;
                }
            }
        }

        // CResourceManagerに対して対象のCSVハンドルの解放要求
        ReleaseMstData(a_Type);
        // The handle is unloaded even if the table is still pending; the pending flag is cleared
        // with it.
        CResourceManager.Instance.Unload( m_iLoadIdx[(int)a_Type] );
        // Once the flag is cleared, Update never calls GetTableData for a handle that has just
        // been unloaded.
        m_bLoad[(int)a_Type] = false;
        // Resetting the handle to -1 lets a later LoadRequest load the table again.
        m_iLoadIdx[(int)a_Type] = -1;
    }

    /// <summary>
    /// 全テーブルを解除.
    /// </summary>
    public void ReleaseAll()
    {
        int     i;

        // 全テーブルを強制解除
        for( i = 0 ; i < (int)CTableManager.eTABLE_TYPE.eMAX ; i++ ){
            // A forced release includes the resident tables. Types that were never requested
            // return at the handle check, so a second call changes nothing.
            ReleaseTable( (CTableManager.eTABLE_TYPE)i, true );
        }
    }
    #endregion
}
