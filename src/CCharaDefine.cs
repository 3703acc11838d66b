//----------------------------------------------
//	CCharaDefine.cs
//      キャラクター定義
//----------------------------------------------

/// <summary>
/// Character definitions shared by the model viewer: the part slots of a character built from
/// separate head, hair (tops) and body (bottoms) models.
/// </summary>
public class CCharaDefine
{
	public enum ePARTS
	{
		EP_HEAD = 0,	// 頭
		EP_HAIR,		// 髪(体上)
		EP_CHARA,		// 本体(体下)

		EP_MAX,
	};
}
