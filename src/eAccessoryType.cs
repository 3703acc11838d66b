//----------------------------------------------
//	eAccessoryType.cs
//      アクセサリの種類(付ける部位)
//----------------------------------------------

/// <summary>
/// Accessory kinds by wear part id (CEquipData.eEQUIP_ATTACH_TYPE): Head replaces the head part,
/// the others hang from a bone of the body (see CCharacter.GetAccAttachNodeName).
/// </summary>
public enum eAccessoryType
{
	Head = 5,		// 全面(頭ごと差し替え)
	Headdress,		// 頭
	Necklace,		// 目鼻口
	Earring,		// 耳
	BothGlove,		// 手
	FloatingEye,	// 背中
	Wing,			// 尻尾
};
