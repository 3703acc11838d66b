/**
 * @file    CResourcePathManager.cs
 * @brief   リソースのファイルリスト内のID
 */

/// <summary>
/// IDs of entries in the resource file lists (the category itself is CDefine.FILE_CATEGORY).
/// </summary>
public static class CResourcePathManager
{
	/// <summary>
	/// JSONのファイルリスト (CDefine.FILE_CATEGORY.kJSON) のデータID。
	/// 中身は暗号化した JSON (CResourceManager.GetTableData で読む)。
	/// </summary>
	public enum FILE_APACK_JSON
	{
		sys_voice					= 1,	// キャラクターリソース CCharaResource[] (システムボイス等)
		home_action_list			= 4,	// ホームのアクション CHomeActionList
		gacha_production			= 5,	// ガチャ演出 CGachaProductionResource
		year_check					= 6,	// 年齢確認 (ショップ)
		result_resource				= 8,	// リザルト CResultResource
		effect_amount				= 9,	// エフェクト量設定
		judge_se					= 10,	// 判定SE設定
		music_select_event			= 13,	// 楽曲選択のイベント CMusicSelectEventResource
		setting_voice_sample		= 48,	// 設定のボイスサンプル
		stamina_heal_voice			= 49,	// スタミナ回復ボイス
		music_wait_list				= 50,	// 楽曲待機 CMusicWaitList
		voice_resource				= 51,	// ボイスキュー CVoiceResource[]
		gacha_wait_msg				= 52,	// ガチャ待機メッセージ CGachaWaitMsgResource[]
		gacha_wait_resource			= 53,	// ガチャ待機リソース CGachaWaitResource[]
		add_idol_setting_list		= 54,	// アイドル追加の設定 CAddIdolSelectSettingList
		add_idol_sample_voice_list	= 55,	// アイドル追加のサンプルボイス CSampleVoiceList
		tutorial					= 56,	// チュートリアル CTutorialResource
		preview_action_list			= 57,	// プレビューのアクション CPreviewActionList
	}
}
