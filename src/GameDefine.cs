/**
 * @file    GameDefine.cs
 * @brief   ゲーム共通の定義
 */

/// <summary>
/// Shared IDs of the game's data.
/// </summary>
public static class GameDefine
{
	/// <summary>
	/// クライアントテーブルID。テーブルのファイルリスト (CDefine.FILE_CATEGORY.kTABLE) のデータID。
	/// CTableManager の m_iTableID と同じ値。
	/// </summary>
	public enum CLIENT_TABLE_ID
	{
		MST_CONFIG						= 4,	// コンフィグ情報
		MST_GENRE						= 6,	// ジャンル
		MST_MUSIC						= 9,	// 楽曲情報
		MST_NICKNAME					= 11,	// 通り名
		MST_PLAY_RANK					= 12,	// 楽曲プレイランクボーナス
		MST_SKILL						= 17,	// スキル
		MST_SKILL_DETAIL				= 18,	// スキルディティール
		MST_STORY						= 19,	// ストーリー
		MST_STYLE						= 21,	// 楽曲難易度
		MST_WEAR						= 22,	// 着用
		MST_CHARACTER					= 25,	// キャラクター情報
		MST_MUSIC_STAMINA				= 28,	// 楽曲スタミナ
		MST_CHARACTER_EXPERIENCE		= 29,	// キャラクター経験値
		MST_WEAR_EXPERIENCE				= 30,	// 衣装経験値
		MST_ITEM_STORE					= 31,	// アイテムストア
		MST_STONE_STORE					= 32,	// スタークリスタルストア
		MST_MUSIC_CHARACTER_RESOURCE	= 35,	// 楽曲キャラクターリソース
		MST_WEAR_COLOR					= 37,	// 色
		MST_ITEM_BUY					= 38,	// アイテム購入
		MST_SKILL_CONDITION				= 39,	// スキルコンディション
		MST_SKILL_EFFECT				= 40,	// スキル効果量
		MST_RHYTHM_MARKER_TYPE			= 41,	// リズム線種別情報
		MST_INPUT_KIND					= 42,	// 入力種別情報
		MST_MUSIC_NOTE					= 43,	// 楽曲ノーツ情報
		MST_JUDGE						= 44,	// 判定情報
		MST_GENRE_CONFLICT				= 45,	// ジャンル相性
		MST_CONSTELLATION				= 46,	// 星座
		MST_MUSIC_SCORE_LEVEL			= 47,	// 楽曲スコアレベル
		MST_EVENT_REWARD				= 48,	// イベント報酬
		MST_WEAR_RESOURCE				= 49,	// 衣装リソース
		MST_WEAR_REACTION				= 50,	// 衣装リアクション
		MST_WEAR_THUMBNAIL				= 51,	// 衣装サムネイル
		MST_RHYTHM_DIFFICULTY			= 52,	// リズム難易度
	}
}
