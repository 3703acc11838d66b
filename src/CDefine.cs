/**
 * @file    CDefine.cs
 * @brief   定数用
 */
using UnityEngine;

/// <summary>
/// クラス定義マップ
/// </summary>
static internal class CDefine {

    /// <summary>
    /// スタークリスタルの名前
    /// </summary>
    public static string kSTONE_NAME = "スタークリスタル";
	/// <summary>
	/// モアエナジーの名前
	/// </summary>
	public static string kSTAMINA_ITEM_NAME = "モアエナジー！";
	/// <summary>
	/// スキルを持たない場合のスキル名
	/// </summary>
	public static string kSKILL_NONE = "-";

    /// <summary>
    /// 衣装なしの名前
    /// </summary>
    public static string kCOSTUME_NONE = "なし";
    
	/// <summary>
	/// 時限制限解除のレベル設定
	/// </summary>
	public static int kMAX_LV_CALC_DEF = 2;

    #region TitleScene
	/// <summary>
	/// タイトル入力部分の表記
	/// </summary>
	public static string kTITLE_NICK_NAME = "スタドリ";
	#endregion

	/// <summary>
	/// モアエナジーの毎回回復名称
	/// </summary>
	public static string kSTAMINA_HEAL_SELECT = "はゲンキ！いっぱいです！";
	/// <summary>
	/// モアエナジーの一括回復名称
	/// </summary>
	public static string kSTAMINA_HEAL_ALL = "みんなゲンキ！いっぱいです！";

    #region クラス、アイドル関連
    /// <summary>
    /// アイドルクラス表記
    /// </summary>
    public enum eCLASS_DEF{
		eJS = 0,
		eJC,
		eJK,
		eMAX,
	}
	/// <summary>
	/// CParamManager でも同時に更新しないと行けない
	/// Skin95式、Costume14式、Skill31式
	/// </summary>
	public enum FILE_CATEGORY {
		kSCRIPT,		//!< スクリプトファイル
		kCHARA,			//!< キャラクター関連
		k2D,			//!< 2Dファイル
		kSOUND,			//!< サウンドファイル
		kEFFECT,		//!< エフェクトファイル
		kBG,			//!<背景ファイル
		kMOTION,		//!< モーションファイル
		kNOTE,			//!< リズムファイル
		kMORPH,			//!< モーフファイル
		kCOMMON,	    //!< 共通ファイル
		kITEM,	        //!< アイテムファイル
		kJSON,			//!< バトルJSON
		kTABLE,			//!< 各種テーブル
		kLIP,			//!< 口パク
		kFONT,			//!< フォント
		kFIXED,			//!< 固定ファイル
		kFIXEDSOUND,	//!< 音声ファイル（固定）
		kMAX,			//!< 最大値
	};
	/// <summary>
	/// デフォルトのアイドル立ち位置情報
	/// </summary>
	public static float[] DefaultCorePos = new float[3]{ 0.03364594f, 0.03655252f, 0.0404019f };

	/// <summary>
	/// 基本アイドルクラスの設定値
	/// </summary>
	public static string[] IdolClassPrefix = new string[] { "S", "C", "K" };

	/// <summary>
	/// BGM設定用 DBと同はずだけど下手に触れない
	/// </summary>
	public static int[] ClassBGMList = new int[]{ 2, 3, 4 };
	
	/// <summary>
	/// デフォルトアイドル倍率
	/// </summary>
	public static float[ , ] IdolDefScale = new float[ , ] {
		{ 1.00f, 1.00f, 1.00f }, { 1.04f, 1.03f, 1.06f }, { 1.04f, 1.03f, 1.06f }, { 1.04f, 1.03f, 1.06f }, { 1.16f, 1.06f, 1.08f },
		{ 1.04f, 1.03f, 1.06f }, { 1.12f, 1.02f, 1.05f }, { 1.02f, 0.95f, 0.94f }, { 1.05f, 1.02f, 1.00f }, { 1.04f, 1.03f, 1.06f },
		{ 1.04f, 1.03f, 1.06f }, { 1.04f, 1.03f, 1.06f }, { 1.04f, 1.04f, 1.04f }
	};
	#endregion
    

    #region NotificationItem
	/// <summary>
	/// キャラクタのItem表記
	/// </summary>
	public enum eITEM_ICON_TYPE{
		eCOSTUME_STRENGTH	= 1,
		eCOSTUME,
		eCOIN,
		eCOMMON_SHELF,
		eIDOL_SHELF,
		eFRIEND,
		eCLASS,
		eSTORY,
		eITEM,
		eTARGET,
		eSONG,
		eNICKNAME_FIRST,
		eNICKNAME_LAST,
		eIDOL_SKIN
	};
    #endregion

    #region ItemIcon
    /// <summary>
    /// アイテムリストIDと同様の値
    /// </summary>
    public enum eITEM_LIST_ID
    {
        eSTONE = 1, //!< アイテムリスト[1]スタークリスタル
        eFREE_STONE,//!< アイテムリスト[2]所持スタークリスタル
        eSTONE_PIECE,//!< アイテムリスト[3]
        eWEAR_TICKET,
        eWEAR_TICKET_GOLD,
        eACCE_TICKET,
        eGENKI_ITEM,
        eIDOL_TICKET,
    };
    #endregion
    
    /// <summary>
    /// アイテムイベントのタイプ値
    /// </summary>
	public enum eITEM_TYPE
	{
		eCOSTUME = 1,
		eACCESSORY,
		eCOIN,
		eCOMMON_SHELF,
		eIDOL_SHELF,
		eFRIEND,

		eCLASS,
		eSTORY,
		eITEM,
		eTARGET,
		eSONG,
		eNICKNAME_FIRST,
		eNICKNAME_LAST,
		eIDOL_SKIN,
		eMAX,
	};

	public static T Random<T>(params T[] values)
	{
		// The integer Range excludes the maximum, so any element may be picked; an empty array
		// throws.
		return values [UnityEngine.Random.Range (0, values.Length)];
	}

    /// <summary>
    /// はい・いいえの選択（保存データの初回フラグ、キャラクター所持フラグ）
    /// </summary>
    public enum CHOICE_TYPE
    {
        eDef_Choice_No  = 0,
        eDef_Choice_Yes = 1,
    }

    /// <summary>
    /// キーボードで入力出来る文字数の上限
    /// </summary>
    public enum eKEYBOARD_LIMIT_LENGTH
    {
        kCOSTUME_NAME    = 18,                 //!< 衣装名
        kUSER_NAME          = 18,                   //!< ユーザネーム
        kPROFILE_COMMENT    = 60,             //!< プロフィールコメント
        kUSER_ID            = 9,                     //!< ユーザＩＤ
        kTAKE_OVER_PASS     = 10,
    }

	// フレームを秒に変換
	public static float ChangeSecond( float a_frame ) {
		// When targetFrameRate is -1, the default, the result is a negative number of seconds, for
		// example 30 frames gives -30.
		return a_frame / (float)Application.targetFrameRate;
	}

	// 秒をフレームに変換
	public static int ChangeFrame( float a_second ) {
		// With a 60 fps target, 0.5 s gives 30 frames, rounded to even on ties.
		return (int)System.Math.Round(a_second * (float)Application.targetFrameRate);
	}
}
