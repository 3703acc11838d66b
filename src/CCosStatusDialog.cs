/*
 * Fills a costume status dialog from a costume icon's wear record: name, description, rarity,
 * level, stats, genre, skill and part label, then a grid of color swatches and a grid of character
 * heads. The head sprites come from one atlas per owned idol. LoadIcon loads them one at a time
 * across repeated calls, and ReleaseIconData unloads them. LoadIcon must have reached its last
 * step before Create, or the character grid is skipped with an error. Each Create destroys the
 * swatches and heads built by the previous call before making new ones.
 */
using UnityEngine;
using System.Collections.Generic;

public class CCosStatusDialog : CWindowBaseExtension
{
    /// <summary>
    /// Grid that lays out the character heads; m_ListBase is the template cloned once per listed
    /// character.
    /// </summary>
    public UIGrid m_ListGrid;
    public GameObject m_ListBase;

    /// <summary>
    /// Grid and template for the color swatches, one clone per color of the wear.
    /// </summary>
    public UIGrid m_ColorGrid;
    public GameObject m_ColorBase;

    /// <summary>
    /// Clones made by the last Create, kept so the next Create can destroy them before building
    /// again.
    /// </summary>
    private List<GameObject> m_ListObj = new List<GameObject>();
    private List<GameObject> m_ColorObj = new List<GameObject>();

    //perfect時の星
    private string m_RareTexNameBase = "tex_03mana_raretex_0";

    //---------------------------------
    //Iconヘッドデータのクラス。
    //---------------------------------
    private class CIconData
    {
        public string m_CharacterID;
        public int m_iLoadID;
        public UIAtlas m_Atlas;
    }
    /// <summary>
    /// One entry per owned idol, filled in the same order as GetIdolParam; null until LoadIcon step
    /// 0 and again after ReleaseIconData.
    /// </summary>
    private CIconData[] m_IconData;
    /// <summary>
    /// Index of the idol whose atlas LoadIcon is requesting or waiting on; it counts up to the idol
    /// count.
    /// </summary>
    private int m_iLoadOffset = 0;
    /// <summary>
    /// Set at the start of Create; every list builder and GetColorPossession read it, so they only
    /// work after Create has stored it.
    /// </summary>
    private CAsMstWear m_MstWear;

    // Use this for initialization
    void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

    /// <summary>
    /// Step of the LoadIcon state machine, from 0 to 3; ReleaseIconData puts it back to 0.
    /// </summary>
    private int m_iLoadProgress = 0;
    /// <summary>
    /// Set true only when LoadIcon reaches step 3. CreateCharaList refuses to run while it is
    /// false.
    /// </summary>
    private bool m_bLoadIcon = false;
    /// <summary>
    /// Part label texts indexed by mst_wear_part_id; index 0 is an empty entry, so ids 1 to 11 have
    /// a label.
    /// </summary>
    private string[] m_PartNameList = new string[]
    {
        "",
        "★　素材　★",
        "★ セット ★",
        "★トップス★",
        "★ボトムス★",
        "★ 頭全体 ★",
        "★　 頭 　★",
        "★　 顔　 ★",
        "★　 耳　 ★",
        "★　 腕　 ★",
        "★ 胸・背 ★",
        "★　 腰　 ★",
    };
    //--------------
    //リソースをロードして、クラスのメンバに格納する。
    //--------------
    public bool LoadIcon()
    {
        
        // With no idols, LoadIcon reports done at once but never sets m_bLoadIcon, so a later
        // Create logs an error and builds no character grid.
        if (CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetIdolMax() == 0)
        {
            return true;
        }

        // Does one step per call and returns false until step 3, so it is polled until true. With
        // 2 idols the steps run 0, 1, 2 (repeated until loaded), 1, 2, 3, which is at least six
        // calls.
        switch (m_iLoadProgress)
        {
            case 0:
            {
                // Sized to the idol count read now; the later steps compare the offset against
                // that count again.
                m_IconData = new CIconData[CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetIdolMax()];

                for (int i = 0; i < CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetIdolMax(); i++)
                {
                    m_IconData[i] = new CIconData();
                }

                m_iLoadOffset = 0;

                ++m_iLoadProgress;
            }
            break;
            case 1:
            {
                // Requests the 2D asset bundle for the idol at the current offset and keeps the
                // load id for polling and later unloading.
                CAsGetMyCharacter refParam = CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetIdolParam(m_iLoadOffset);
                m_IconData[m_iLoadOffset].m_CharacterID = refParam.usr_character_id;
                m_IconData[m_iLoadOffset].m_iLoadID = CMonoSingleton<CResourceManager>.Instance.
                    Load((int)CDefine.FILE_CATEGORY.k2D, refParam.mst_2d_assetbundle_id);

                ++m_iLoadProgress;
            }
            break;
            case 2:
            {
                // Stays in step 2, returning false, until the resource manager reports this load
                // finished.
                if (CMonoSingleton<CResourceManager>.Instance.IsLoadEnd(m_IconData[m_iLoadOffset].m_iLoadID))
                {
                    GameObject refObj = CMonoSingleton<CResourceManager>.Instance.GetData(m_IconData[m_iLoadOffset].m_iLoadID) as GameObject;
                    // The loaded object must carry a UIAtlas, and that atlas supplies the head
                    // sprites for this character id.
                    m_IconData[m_iLoadOffset].m_Atlas = refObj.GetComponent<UIAtlas>();
                    ++m_iLoadOffset;

                    // After the last idol, move to step 3. Otherwise go back to step 1 to request
                    // the next idol.
                    if (m_iLoadOffset == CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetIdolMax())
                    {
                        ++m_iLoadProgress;
                    }
                    else
                    {
                        m_iLoadProgress = 1;
                    }
                }
            }
            break;
            case 3:
            {
                m_bLoadIcon = true;
                return true;
            }
        }
        return false;
    }

    public void Create(CCostumeIcon a_Icon)
    {
        // A null icon only logs an error; the dialog keeps whatever it showed before.
        if (a_Icon == null)
        {
            Debug.LogError("a_Icon is null.");
            return;
        }
        // Stored first because the label code below and both list builders read the wear through
        // this field.
        m_MstWear = a_Icon.m_MstWear;

        //名前
        GameObjectExtensions.FindDeep(gameObject, "CosName").GetComponent<UILabel>().text = m_MstWear.name;
        //説明
        GameObjectExtensions.FindDeep(gameObject, "CosExp").GetComponent<UILabel>().text = m_MstWear.description.Replace("\\n", "\n");
        //レア度
        GameObjectExtensions.FindDeep(gameObject, "CosRare").GetComponent<UISprite>().spriteName =
            m_RareTexNameBase + m_MstWear.mst_wear_rarity_id;
        // The sprite name is the base plus the rarity id, so rarity 3 gives tex_03mana_raretex_03.
        // The widget is then sized to that sprite's pixel size.
        GameObjectExtensions.FindDeep(gameObject, "CosRare").GetComponent<UISprite>().MakePixelPerfect();
        //MaxLv
        int maxLv = CMonoSingleton<CTableManager>.Instance.m_MstWear.GetMaxLvInitValue(m_MstWear.mst_wear_id);
        // The max level comes from the wear table by wear id, not from the icon.
        GameObjectExtensions.FindDeep(gameObject, "CosMaxLv").GetComponent<UILabel>().text = "Max Lv " + maxLv;
        //レア度画像
        GameObjectExtensions.FindDeep(gameObject, "Thumb_back").GetComponent<UISprite>().atlas =
            a_Icon.GetRareAtlas();
        // Background and thumbnail use the icon's own atlas and sprite names, so the dialog shows
        // the same pictures as the icon.
        GameObjectExtensions.FindDeep(gameObject, "Thumb_back").GetComponent<UISprite>().spriteName =
            a_Icon.GetRareSpriteName();
        //画像
        GameObjectExtensions.FindDeep(gameObject, "Thumb").GetComponent<UISprite>().atlas = a_Icon.GetAtlas();
        GameObjectExtensions.FindDeep(gameObject, "Thumb").GetComponent<UISprite>().spriteName = a_Icon.GetSpriteName();
        //ダンス、歌
        GameObjectExtensions.FindDeep(gameObject, "Value_Dance").GetComponent<UILabel>().text = m_MstWear.dance_notes_adjust.ToString();
        // Stat labels show the raw adjust values as integers turned to text. The genre sprite is
        // named by suffixing the genre id, so genre 2 gives tex_03mana_attS02.
        GameObjectExtensions.FindDeep(gameObject, "Value_Song").GetComponent<UILabel>().text = m_MstWear.vocal_notes_adjust.ToString();
        GameObjectExtensions.FindDeep(gameObject, "Value_Rhythm").GetComponent<UILabel>().text = m_MstWear.rhythm_notes_adjust.ToString();
        GameObjectExtensions.FindDeep(gameObject, "Value_Impact").GetComponent<UILabel>().text = m_MstWear.influence_notes_adjust.ToString();
        //属性画像
        GameObjectExtensions.FindDeep(gameObject, "CosStatus_Genre").GetComponent<UISprite>().spriteName = "tex_03mana_attS0" + m_MstWear.mst_genre_id;
        //スキル
        if (m_MstWear.skill_name == null)
        {
            // A wear with no skill name shows the "no skill" constant and clears the detail text.
            GameObjectExtensions.FindDeep(gameObject, "CosStatus_Skill").GetComponent<UILabel>().text = "スキル：" +  CDefine.kSKILL_NONE;
            GameObjectExtensions.FindDeep(gameObject, "CosStatus_SkillInfo").GetComponent<UILabel>().text = string.Empty;
        }
        else
        {
            // With a skill name, the label is the name followed by Lv and the level, for example
            // name X at level 2 ends in XLv2. The detail text is looked up by skill id and level,
            // and escaped \n sequences become real line breaks.
            GameObjectExtensions.FindDeep(gameObject, "CosStatus_Skill").GetComponent<UILabel>().text = "スキル：" + m_MstWear.skill_name + "Lv" + m_MstWear.skill_level;
            GameObjectExtensions.FindDeep(gameObject, "CosStatus_SkillInfo").GetComponent<UILabel>().text =
                CMonoSingleton<CTableManager>.Instance.m_MstSkillDetail.GetMstSkillDetail(
                m_MstWear.mst_skill_id, m_MstWear.skill_level).detail.Replace("\\n", "\n");
        }

        //部位名
        UILabel refUILabel = GameObjectExtensions.FindDeep(gameObject, "CosPartsName").GetComponent<UILabel>();
        // An empty label shows for part id 0; an id past the last entry throws
        // IndexOutOfRangeException.
        refUILabel.text = m_PartNameList[m_MstWear.mst_wear_part_id];
        //マスターの配色が間違えてると思われるので、判定してやる
        if (m_MstWear.mst_wear_part_id == 1)
        {
            // Part 1 gets one outline color.
            refUILabel.effectColor = new Color(0.23529412f, 0.66666670f, 0.3137255f);
        }
        else if (m_MstWear.mst_wear_part_id == 2 ||
            m_MstWear.mst_wear_part_id == 3 ||
            m_MstWear.mst_wear_part_id == 4)
        {
            // Parts 2, 3 and 4 share a second outline color.
            refUILabel.effectColor = new Color(1f, 0.45490196f, 0.7137255f);
        }
        else
        {
            // Every other part id gets a third outline color.
            refUILabel.effectColor = new Color(1f, 0.54901963f, 0f);
        }

        //リストを作成
        CreateColorList();
        // The color list is built first, so it still appears when CreateCharaList returns early
        // for a missing load, part 1 or no characters.
        CreateCharaList();
    }

    /// <summary>
    /// Builds one swatch per color of the wear, shows whether the player owns that color, and lays
    /// out the grid.
    /// </summary>
    private void CreateColorList()
    {
        //既に生成されたのがある場合は破棄。
        if (m_ColorObj.Count > 0)
        {
            for (int i = 0; i < m_ColorObj.Count; ++i)
            {
                // Each old swatch is detached from the grid, hidden and destroyed at once, so the
                // Reposition below counts only the new swatches.
                m_ColorObj[i].transform.parent = null;
                m_ColorObj[i].SetActive(false);
                GameObject.DestroyImmediate(m_ColorObj[i]);
            }
            m_ColorObj.Clear();
        }

        CCostumeParam.stMstWearResource refParam = CMonoSingleton<CParamManager>.Instance.m_CostumeParam.
            GetMstWearResource(m_MstWear.mst_wear_id);

        // When the wear has no resource record, no swatches are made, but the grid is still
        // repositioned so the old layout is cleared.
        if (refParam != null)
        {
            // Only the first resource entry's color list is shown.
            int iColorMax = refParam.wear_resource_list[0].wear_color_resource.Length;
            for (int i = 0; i < iColorMax; ++i)
            {
                GameObject obj = (GameObject)GameObject.Instantiate(m_ColorBase);
                obj.SetActive(true);
                obj.transform.parent = m_ColorGrid.gameObject.transform;
                obj.transform.localScale = new Vector3(1f, 1f, 1f);

                int iColorID = refParam.wear_resource_list[0].wear_color_resource[i].mst_wear_color_id;

                Color refColor = CMonoSingleton<CTableManager>.Instance.m_MstColor.GetColor(iColorID);
                // A color with alpha 0 counts as "no color": the NoColor mark shows and Have is
                // always hidden, while NoHave shows only when the color is not owned.
                if (refColor.a == 0f)
                {
                    GameObjectExtensions.FindDeep(obj, "Color").SetActive(false);
                    GameObjectExtensions.FindDeep(obj, "NoColor").SetActive(true);
                    GameObjectExtensions.FindDeep(obj, "Have").SetActive(false);
                    
                    if (GetColorPossession(iColorID))
                    {
                        GameObjectExtensions.FindDeep(obj, "NoHave").SetActive(false);
                    }
                    else
                    {
                        GameObjectExtensions.FindDeep(obj, "NoHave").SetActive(true);
                    }
                }
                else
                {
                    GameObjectExtensions.FindDeep(obj, "Color").SetActive(true);
                    // A real color tints the Color sprite. Exactly one of Have and NoHave is
                    // shown, depending on ownership.
                    GameObjectExtensions.FindDeep(obj, "Color").GetComponent<UISprite>().color = refColor;
                    GameObjectExtensions.FindDeep(obj, "NoColor").SetActive(false);
                    if (GetColorPossession(iColorID))
                    {
                        GameObjectExtensions.FindDeep(obj, "Have").SetActive(true);
                        GameObjectExtensions.FindDeep(obj, "NoHave").SetActive(false);
                    }
                    else
                    {
                        GameObjectExtensions.FindDeep(obj, "Have").SetActive(false);
                        GameObjectExtensions.FindDeep(obj, "NoHave").SetActive(true);
                    }
                }

                m_ColorObj.Add(obj);
            }
        }
        

        m_ColorGrid.Reposition();
    }

    private void CreateCharaList()
    {
        // LoadIcon must have completed, because the head atlases come from m_IconData.
        if (m_bLoadIcon == false)
        {
            Debug.LogError("Icon is not loaded.");
            return;
        }

        //既に生成されたのがある場合は破棄。
        if (m_ListObj.Count > 0)
        {
            for (int i = 0; i < m_ListObj.Count; ++i)
            {
                m_ListObj[i].transform.parent = null;
                m_ListObj[i].SetActive(false);
                GameObject.DestroyImmediate(m_ListObj[i]);
            }
            m_ListObj.Clear();
        }

        // Part 1 wears list no characters, but the old heads have already been removed above.
        if (m_MstWear.mst_wear_part_id == 1)
        {
            return;
        }

        //装備可能キャラ一覧を見せなければならない。
        if (m_MstWear.usr_character_id == null)
        {
            return;
        }

        //クラスIDを取得している。
        int iClassMax = CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetSelectIdolParam().mst_class_id;

        // Makes one head per character id listed on the wear.
        int iCharaMax = m_MstWear.usr_character_id.Length;
        for (int i = 0; i < iCharaMax; ++i)
        {
            GameObject obj = (GameObject)GameObject.Instantiate(m_ListBase);
            obj.SetActive(true);
            obj.transform.parent = m_ListGrid.gameObject.transform;
            obj.transform.localScale = new Vector3(1f, 1f, 1f);
            // Each head object is named after its character id.
            obj.name = m_MstWear.usr_character_id[i];
            // The sprite is picked by its position in the atlas: 6 + class id − 1, so class 1
            // gives index 6 and class 3 gives index 8. The class comes from the selected idol, not
            // from each listed character.
            obj.GetComponent<UISprite>().atlas = GetIconData(m_MstWear.usr_character_id[i]).m_Atlas;
            obj.GetComponent<UISprite>().spriteName =
                GetIconData(m_MstWear.usr_character_id[i]).m_Atlas.spriteList[6 + (iClassMax - 1)].name;

            m_ListObj.Add(obj);
        }

        m_ListGrid.Reposition();
    }

    /// <summary>
    /// Linear search by character id. When no entry matches, it logs an error and falls back to the
    /// first idol's entry.
    /// </summary>
    private CIconData GetIconData(string a_usr_character_id)
    {
        for (int i = 0; i < m_IconData.Length; ++i)
        {
            if (m_IconData[i].m_CharacterID == a_usr_character_id)
            {
                return m_IconData[i];
            }
        }
        Debug.LogError("usr_character_id error.");
        return m_IconData[0];
    }

    /// <summary>
    /// True when the wear's owned-color list contains this color id. A null list means none are
    /// owned.
    /// </summary>
    private bool GetColorPossession(int a_iColor)
    {
        if (m_MstWear.wear_color_list == null)
        {
            return false;
        }
        for (int i = 0; i < m_MstWear.wear_color_list.Length; ++i)
        {
            if (m_MstWear.wear_color_list[i] == a_iColor)
            {
                return true;
            }
        }
        return false;
    }

    public void CrossButtonClick()
    {
        PlayAnimation(false);
    }

    /// <summary>
    /// Unloads every atlas requested by LoadIcon and resets its state, so the next LoadIcon starts
    /// again at step 0. Until it finishes, CreateCharaList refuses to build. A second call does
    /// nothing, because m_IconData is already null.
    /// </summary>
    public void ReleaseIconData()
    {
        if (m_IconData == null)
        {
            return;
        }

        for (int i = 0; i < m_IconData.Length; ++i)
        {
            CMonoSingleton<CResourceManager>.Instance.Unload(m_IconData[i].m_iLoadID);
        }

        m_IconData = null;
        m_iLoadProgress = 0;
        m_bLoadIcon = false;
    }
}
