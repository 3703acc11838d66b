//----------------------------------------------
//	eRHYTHM_EFFECT.cs
//      リズム(ノーツ)カテゴリのノーツプレハブID
//----------------------------------------------

/// <summary>
/// Data ids of the note prefabs in the rhythm category (CDefine.FILE_CATEGORY.kNOTE), as
/// CMusicMain loads them; the category's file list holds each at id - 1.
/// </summary>
public enum eRHYTHM_EFFECT
{
	eNOTE_TAP = 1,		// タップ
	eNOTE_FLICK,		// フリック
	eNOTE_HOLD,			// ホールド
	eNOTE_SLIDE,		// スライド
	eNOTE_SLIDEMIDDLE,	// スライドの中継点

	eMAX,
}
