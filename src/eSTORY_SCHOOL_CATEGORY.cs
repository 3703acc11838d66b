/// <summary>
/// 学園ストーリーのクラス (mst_class_id と同じ値)。CDefine.IdolClassPrefix の順。
/// SCHOOL_CATEGORY_NUM はクラスの数。
/// </summary>
public enum eSTORY_SCHOOL_CATEGORY
{
	SCHOOL_CATEGORY_NONE = 0,	// 未選択
	SCHOOL_CATEGORY_1,			// クラス S
	SCHOOL_CATEGORY_2,			// クラス C
	SCHOOL_CATEGORY_3,			// クラス K

	SCHOOL_CATEGORY_NUM = SCHOOL_CATEGORY_3,	// クラス数
}
