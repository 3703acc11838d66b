/*
 * Builds and animates the color swatch list for one wear item. Create rebuilds one swatch per
 * color found in the wear's first resource entry. PlayAnimation and IsEndAnimation slide the
 * window in and out and track whether it is visible.
 */
using System.Collections.Generic;
using UnityEngine;

public class CCosCatalogColorList : MonoBehaviour
{
    public Animator m_Anim;
    public UIGrid m_ColorGrid;
    public GameObject m_ColorBase;

    /// <summary>
    /// Swatches made by the last Create call, destroyed and cleared at the start of the next one.
    /// </summary>
    private List<GameObject> m_ColorObj = new List<GameObject>();
    private CAsMstWear m_MstWear;

    private bool m_bPlayInit;
    private bool m_bVisible;

    void Start()
    {
        
    }

    void Update()
    {
        
    }

    public void Create(CAsMstWear a_mst_wear)
    {
        m_MstWear = a_mst_wear;

        // 色リスト生成済みだったら一旦削除
        if ( m_ColorObj.Count > 0 )
        {
            // Old swatches are destroyed at once rather than at frame end, so the grid holds only
            // the new ones when Reposition runs.
            for ( int iTex = 0; iTex < m_ColorObj.Count; iTex++ )
            {
                m_ColorObj[iTex].transform.parent = null;
                m_ColorObj[iTex].SetActive( false );
                DestroyImmediate(m_ColorObj[iTex]);
            }
            m_ColorObj.Clear();
        }


        CCostumeParam.stMstWearResource result = CMonoSingleton<CParamManager>.Instance.m_CostumeParam.GetMstWearResource(m_MstWear.mst_wear_id);

        // When no resource exists for the wear ID no swatches are made, and the grid is still
        // repositioned empty.
        if (result != null)
        {
            // カラーリソース取得
            int iColorNum = result.wear_resource_list[0].wear_color_resource.Length;
            for (int i = 0; i < iColorNum; ++i)
            {
                GameObject colorItem = GameObject.Instantiate(m_ColorBase) as GameObject;
                colorItem.SetActive(true);
                colorItem.transform.parent = m_ColorGrid.gameObject.transform;
                colorItem.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                // The name carries the color ID that CCosCatalog.ColorIconClick parses.
                colorItem.name = result.wear_resource_list[0].wear_color_resource[i].mst_wear_color_id.ToString();

                Color color = CMonoSingleton<CTableManager>.Instance.m_MstColor.GetColor(result.wear_resource_list[0].wear_color_resource[i].mst_wear_color_id);
                // A fully transparent table color shows the NoColor marker and hides Have; any
                // other color tints the sprite.
                if (color.a == 0)
                {
                    GameObjectExtensions.FindDeep(colorItem, "Color").SetActive(false);
                    GameObjectExtensions.FindDeep(colorItem, "NoColor").SetActive(true);
                    GameObjectExtensions.FindDeep(colorItem, "Have").SetActive(false);
                }
                else
                {
                    GameObjectExtensions.FindDeep(colorItem, "Color").SetActive(true);
                    GameObjectExtensions.FindDeep(colorItem, "Color").GetComponent<UISprite>().color = color;
                    GameObjectExtensions.FindDeep(colorItem, "NoColor").SetActive(false);
                    GameObjectExtensions.FindDeep(colorItem, "Have").SetActive(true);
                }
                m_ColorObj.Add(colorItem);
            }
        }
        m_ColorGrid.Reposition();
    }

    public void PlayAnimation(bool a_bIn)
    {
        // Does nothing when already in the requested state or when no Animator is set; m_bVisible
        // starts false, so an early call with false plays nothing.
        if (m_bVisible == a_bIn) return;

        if (m_Anim == null)
        {
            return;
        }

        if (a_bIn)
        {
            m_Anim.Play("ColorWindowIn");
        }
        else
        {
            m_Anim.Play("ColorWindowOut");
        }

        m_bVisible = a_bIn;
        m_bPlayInit = true;
    }

    //! アニメーションの再生終了を返す
    public bool IsEndAnimation()
    {
        // Reports ended before any animation has played; after that it checks whether layer 0's
        // normalized time has reached 1.
        if (!m_bPlayInit)
        {
            return true;
        }

        bool bIsEnd = false;
        if (m_Anim.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f)
        {
            bIsEnd = true;
        }

        return bIsEnd;
    }

    public bool IsVisible()
    {
        return m_bVisible;
    }
}
