//----------------------------------------------
//	CEquipData.cs
//      装備データ定義
//----------------------------------------------

/// <summary>
/// Equipment definitions. eEQUIP_ATTACH_TYPE follows the wear part ids of the accessories
/// (CCostumeParam.eCOSTUME_PARTS_ID from eACCESSORY_FULLFACE on): a helm covers the whole head and
/// takes the head part's place.
/// </summary>
public class CEquipData
{
	public enum eEQUIP_ATTACH_TYPE
	{
		eHELM = 5,	// 全面(頭ごと差し替え)
		eHEAD,		// 頭
		eFACE,		// 目鼻口
		eEAR,		// 耳
		eARM,		// 手
		eBACK,		// 背中
		eHIP,		// 尻尾

		eMAX,
	};
}
