/*
 * Builds the option lists for a four-category sort popup over the costume catalog: idol, costume
 * part, sort key and direction. SetUpSort refreshes the lists through SetNow and pairs each one
 * with its category title in a popup init parameter that has default index 0. SearchIndex maps an
 * option string back to its position. The m_CategoryList entries, the titles and eSORT_CATEGORY
 * share one order, so index i in each refers to the same category.
 */
using System.Collections.Generic;

/// <summary>
/// ソートクラス
/// </summary>
public class CCosCatalogSort
{
    /// <summary>
    /// ソートカテゴリ
    /// </summary>
    public enum eSORT_CATEGORY
    {
        eIDOL = 0,      // ソートしたアイドル
        eCOSTYPE,       // 衣装種類
        eSTATUS,        // ソートステータス
        eSORT,          // ソート方法
        eMAX,
    }

    /// <summary>
    /// ソート衣装種類
    /// </summary>
    public enum eSORT_COS_TYPE
    {
        /// <summary>
        /// The values match the positions in m_CosTypeList, so a popup index can be cast straight
        /// to this enum.
        /// </summary>
        eALL = 0,                   // すべて
        eFULLBODY,                  // セット
        eTOPS,                      // トップス
        eBOTTOMS,                   // ボトムス
        eACC_HEAD_FULL,             // アクセ(頭全体)
        eACC_HEAD,                  // アクセ(頭)
        eACC_FACE,                  // アクセ(顔)
        eACC_EAR,                   // アクセ(耳)
        eACC_ARM,                   // アクセ(腕)
        eACC_BACK,                  // アクセ(胸・背)
        eACC_HIP,                   // アクセ(腰)
        eMAX,
    }

    /// <summary>
    /// ソートステータス
    /// </summary>
    public enum eSORT_STATUS
    {
        /// <summary>
        /// The values match the positions in m_StatusList, and the popup index for the status
        /// category is cast to this enum.
        /// </summary>
        eCATALOG_NO = 0,                // カタログ番号
        eCOS_NAME,                      // 衣装名
        eRARE,                          // レアリティ
        eGENRE,                         // ジャンル
        eMAX,
    }

    /// <summary>
    /// ソート上下
    /// </summary>
    public enum eSORT_UP_DOWN
    {
        eUP,                            // 昇順
        eDOWN,                          // 降順
        eMAX,
    }

    /// <summary>
    /// ソートカテゴリ名
    /// </summary>
    private string[] m_SortCategoryName = new string[]
    {
        "アイドル名",
        "部位",
        "ステータス",
        "並び順"
    };

    /// <summary>
    /// ソートカテゴリリスト
    /// </summary>
    private List<string[]> m_CategoryList = new List<string[]>();

    /// <summary>
    /// アイドル名リスト
    /// </summary>
    private static List<string> m_IdolList = new List<string>();

    /// <summary>
    /// アイドルソート種類テーブル
    /// </summary>
    private static string[] m_CosTypeList =
    {
        "すべて",
        "セット",
        "トップス",
        "ボトムス",
        "アクセ：頭全体",
        "アクセ：頭",
        "アクセ：顔",
        "アクセ：耳",
        "アクセ：腕",
        "アクセ：胸・背",
        "アクセ：腰"
    };
    /// <summary>
    /// ステータスリスト
    /// </summary>
    private static string[] m_StatusList =
    {
        "カタログNo",
        "衣装名",
        "レアリティ",
        "ジャンル",
    };
    /// <summary>
    /// アップダウンリスト
    /// </summary>
    private static string[] m_UpDownList =
    {
        "昇順",
        "降順",
    };

    public CCosCatalogSort()
    {
    }

    /// <summary>
    /// 現在の値取得
    /// </summary>
    public void SetNow()
    {
        // The list is static, so every instance shares it and each SetNow rebuilds it from
        // scratch. A fixed first entry stands for no idol filter, and idol i of the parameter list
        // lands at index i + 1, which is why the thumbnail filter subtracts one.
        m_IdolList.Clear();
        m_IdolList.Add("ソートなし");

        for (int i = 0; i < CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetIdolMax(); ++i)
        {
            CAsGetMyCharacter param = CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetIdolParam(i);
            string SetName = param.last_name + param.first_name;
            m_IdolList.Add(SetName);
        }

        m_CategoryList.Clear();
        // ToArray takes a copy, so later rebuilds of the static idol list do not change this
        // entry.
        m_CategoryList.Add(m_IdolList.ToArray());
        m_CategoryList.Add(m_CosTypeList);
        m_CategoryList.Add(m_StatusList);
        m_CategoryList.Add(m_UpDownList);
    }

    /// <summary>
    /// ソート準備
    /// </summary>
    public CPopupSort.PopupInitParam[] SetUpSort()
    {
        CPopupSort.PopupInitParam[] sortParam = new CPopupSort.PopupInitParam[(int)eSORT_CATEGORY.eMAX];
        SetNow();

        for (int i = 0; i < (int)eSORT_CATEGORY.eMAX; ++i)
        {
            sortParam[i] = new CPopupSort.PopupInitParam(
                m_SortCategoryName[i],
                m_CategoryList[i],
                0, true
                );
        }

        return sortParam;
    }

    /// <summary>
    /// インデックスサーチ
    /// </summary>
    public int SearchIndex(eSORT_CATEGORY a_category, string a_str)
    {
        // Returns 0 both when a_str matches the first option and when it matches none. SetNow must
        // have filled m_CategoryList first, or the index lookup fails.
        int index = 0;

        for (int i = 0; i < m_CategoryList[(int)a_category].Length; ++i)
        {
            if (a_str == m_CategoryList[(int)a_category][i])
            {
                index = i;
                break;
            }
        }
        return index;
    }
}
