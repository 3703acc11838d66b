/*
 * Shows a reward popup. ItemSet builds icon data from a live reward, activates one of four icon
 * components for known production types and creates it, then sets the label from the event reward
 * table for the selected event. PlayAnimation drives the animator's IN flag, and isEnd reports
 * whether the popup has been told to close.
 */
using UnityEngine;

public class CRewordPopup : MonoBehaviour {
    [SerializeField]
    private Animator m_Animator;
    [SerializeField]
    private UILabel m_ItemName;
    [SerializeField]
    private CIconItem m_IconItem;
    [SerializeField]
    private CIconCoin m_IconCoin;
    [SerializeField]
    private CIconCostume m_IconCostume;
    [SerializeField]
    private CIconCostumeExpItem m_IconCosExpItem;

    /// <summary>
    /// Set when the close animation starts, not when it finishes, so isEnd becomes true in the same
    /// call as OnOKClick.
    /// </summary>
    private bool m_bEnd;
    
    public void PlayAnimation(bool a_bIn)
    {
        if( a_bIn )
        {
            // 表示アニメ
            m_Animator.SetBool("IN", true);
            m_bEnd = false;
        }
        else
        {
            // 非表示アニメ
            m_Animator.SetBool("IN", false);
            m_bEnd = true;
        }
    }

    public bool isEnd()
    {
        return m_bEnd;
    }

    public void OnOKClick()
    {
        // アニメーション終了
        PlayAnimation( false );
    }

    public void ItemSet( CAsLiveGetItem a_Item, int a_mst_event_reward_id )
    {
        CIconBase.stCreateIconData icon_data = new CIconBase.stCreateIconData();

        // アイコンの作成
        icon_data.mst_reward_type_id = a_Item.mst_reward_type_id;
        icon_data.mst_wear_color_id = a_Item.mst_wear_color_id;
        // Wear data is looked up from obj_id for every reward type, not only for costumes.
        icon_data.mst_wear_data = CMonoSingleton < CTableManager >.Instance.m_MstWear.GetMstWearData( a_Item.obj_id );
        icon_data.obj_id = a_Item.obj_id;
        icon_data.num = a_Item.num;
        icon_data.resource_id = a_Item.resource_id;
        icon_data.sprite_name = a_Item.sprite_name;

        // Type 3 shows the coin icon, 8 and 9 the item icon, 2 the costume icon and 1 the costume
        // exp item icon; any other value leaves all four icons as they were and creates none.
        switch( a_Item.mst_reward_production_type_id )
        {
            case 3: // Coin
            {
                // アイコンのアクティブ設定
                m_IconCoin.gameObject.SetActive( true );
                m_IconItem.gameObject.SetActive( false );
                m_IconCostume.gameObject.SetActive( false );
                m_IconCosExpItem.gameObject.SetActive( false );

                // 作成
                m_IconCoin.Create( icon_data );
            }
            break;

            case 8: // アイテム
            case 9:
            {
                // アイコンのアクティブ設定
                m_IconCoin.gameObject.SetActive( false );
                m_IconItem.gameObject.SetActive( true );
                m_IconCostume.gameObject.SetActive( false );
                m_IconCosExpItem.gameObject.SetActive( false );

                // 作成
                m_IconItem.Create( icon_data );
            }
            break;

            case 2: // 衣装
            {
                // アイコンのアクティブ設定
                m_IconCoin.gameObject.SetActive( false );
                m_IconItem.gameObject.SetActive( false );
                m_IconCostume.gameObject.SetActive( true );
                m_IconCosExpItem.gameObject.SetActive( false );

                // 作成
                m_IconCostume.Create( icon_data );

            }
            break;

            case 1:
            {
                // アイコンのアクティブ設定
                m_IconCoin.gameObject.SetActive( false );
                m_IconItem.gameObject.SetActive( false );
                m_IconCostume.gameObject.SetActive( false );
                m_IconCosExpItem.gameObject.SetActive( true );

                m_IconCosExpItem.Create( icon_data );
            }
            break;
        }

        // テーブルの取得
        CMstEventReward mst_event_reward_table = CMonoSingleton < CTableManager >.Instance.m_MstEventReward;
        int mst_event_id = CMonoSingleton < CParamManager >.Instance.m_EventParam.m_SelectMstEventID;

        // The reward name comes from the table entry keyed by the currently selected event and the
        // given reward id, not from a_Item.
        CMstEventReward.CMstEventRewardData mst_event_reward_param = mst_event_reward_table.GetData( mst_event_id, a_mst_event_reward_id );

        // A fixed Japanese suffix is appended to the reward name.
        m_ItemName.text = mst_event_reward_param.name + "を取得しました。";
    }

	
}
