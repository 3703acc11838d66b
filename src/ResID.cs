//----------------------------------------------
//	ResID.cs
//      キャラクターのリソース枠
//----------------------------------------------

/// <summary>
/// Load slots of a character's parts, in CCharacterBase.CSetupParameter.eResourceType order.
/// </summary>
public enum ResID
{
	Head = 0,		// 頭
	Body,			// 胴体
	Hip,			// 腰
	Accessory1,		// アクセサリ１
	Accessory2,		// アクセサリ２
	CloudShadow,	// 雲影
};
