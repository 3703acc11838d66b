/// <summary>
/// ストーリーの大分類 (mst_story_category_id と同じ値)。NONE は未選択。
/// トップ画面の4つのパネルは 1 から順に並ぶ。
/// </summary>
public enum eSTORY_MAIN_CATEGORY
{
	NONE = 0,		// 未選択
	eSCHOOL,		// 学園ストーリー
	eIDOL,			// アイドルストーリー
	eEVENT,			// イベントストーリー
	eSPECIAL,		// スペシャル(プロローグなど)
	eMAX,
}
