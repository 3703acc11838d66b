/*
 * Shows one costume set as an icon. ChangeIcon tints the colour sprite, if one is assigned, from
 * the wear's colour id. It then starts a coroutine that finds the thumbnail for the wear and the
 * selected idol's class and waits for its atlas to load. After that it sets the icon sprite, the
 * rarity base sprite and the favourite mark.
 */
using UnityEngine;
using System.Collections;

public class CCostumeSetIcon : MonoBehaviour {
    
    public int m_CostumeIndex;
    int m_ResourceHandle;
    [SerializeField]
    private UISprite m_BaseUI;
    [SerializeField]
    private UISprite m_IconUI;
    [SerializeField]
    private GameObject m_Favorite;
    [SerializeField]
    private UISprite m_Color;

    /// <summary>
    /// The wear's rarity id is appended to this prefix, so rarity 3 gives a name ending in "_03".
    /// </summary>
    private string m_IconTexBaseName = "tex_03mana_01cosbtnrare_0";
    
    public void ChangeIcon( CAsWear a_Wear, int a_Favorite)
    {
        CMstWear.CMstWearData wear = CMonoSingleton < CParamManager >.Instance.m_CostumeParam.GetMstWear( a_Wear.mst_wear_id );

        if( m_Color != null )
        {
            m_Color.color = CMonoSingleton < CTableManager >.Instance.m_MstColor.GetColor( a_Wear.mst_wear_color_id );
        }

        StartCoroutine( CostumeIconSetup( wear, a_Favorite ) );
    }


    IEnumerator CostumeIconSetup( CMstWear.CMstWearData wear, int a_Favorite )
    {
        CAsGetMyCharacter SelectIdolParam = CMonoSingleton < CParamManager >.Instance.m_IdolParam.GetSelectIdolParam();
        CMstWearThumbnail.CMstWearThumbnailData MstWearThumb = CMonoSingleton < CTableManager >.Instance.m_MstWearThumbnail.GetMstWearThumbnailData( wear.id, SelectIdolParam.mst_class_id );
        m_ResourceHandle = CMonoSingleton < CResourceManager >.Instance.Load( (int)CDefine.FILE_CATEGORY.k2D, MstWearThumb.resource_id );
        // The coroutine yields at least one frame, then polls every frame until the resource
        // manager reports the handle loaded; the atlas and sprite names are set only after that.
        yield return 0;
        while( !CMonoSingleton < CResourceManager >.Instance.IsLoadEnd( m_ResourceHandle ) )
        {
            yield return 0;
        }
        GameObject atlas = CMonoSingleton < CResourceManager >.Instance.GetData( m_ResourceHandle ) as GameObject;
        m_IconUI.atlas = atlas.GetComponent<UIAtlas>();
        m_IconUI.spriteName = MstWearThumb.sprite_name;
        m_BaseUI.spriteName = m_IconTexBaseName + wear.mst_wear_rarity_id.ToString();

        // The favourite mark is switched on or off here, so a reused icon does not keep a
        // previous favourite mark.
        if(a_Favorite != 0)
        {
            m_Favorite.SetActive(true);
        }
        else
        {
            m_Favorite.SetActive(false);
        }
    }
}
