/*
 * Shows three notification toggles (all, genki and event) as paired ON/OFF buttons and keeps them
 * in step with three bool fields. Clicks arrive through OnButtonClick or OffButtonClick with the
 * clicked object, whose name picks the field to set. SetNow then redraws all pairs. When the all
 * toggle is off, the other two pairs are greyed out and disabled, but their stored values are
 * kept.
 */
using UnityEngine;

public class CNotice : MonoBehaviour 
{
	    // 画像名定数
    private const string kSPRITE_ON_ENABLE  = "tex_06menu_setbtn_ON_01";
    private const string kSPRITE_ON_DISABLE = "tex_06menu_setbtn_ON_02";
    private const string kSPRITE_OFF_ENABLE = "tex_06menu_setbtn_OFF_01";
    private const string kSPRITE_OFF_DISABLE= "tex_06menu_setbtn_OFF_02";

    public bool m_bAllNotice    = true;
    public bool m_bGenkiNotice  = true;
    public bool m_bEventNotice  = true;

    public UIButton m_AllOnButton;
    public UIButton m_AllOffButton;
    public UIButton m_GenkiOnButton;
    public UIButton m_GenkiOffButton;
    public UIButton m_EventOnButton;
    public UIButton m_EventOffButton;

	// Use this for initialization
	void Start () 
    {
        SetNow();
	}

    /// \brief 現在の状態表示
    public void SetNow()
    {
        // 全て通知
        SetButtonEnable(m_bAllNotice, m_AllOnButton, m_AllOffButton);

        // 元気通知
        SetButtonEnable(m_bGenkiNotice, m_GenkiOnButton, m_GenkiOffButton, !m_bAllNotice);

        // イベント通知
        SetButtonEnable(m_bEventNotice, m_EventOnButton, m_EventOffButton, !m_bAllNotice);
    }

    /// \brief ボタンの状態を決める
    /// \param[in]	a_bState	            true。ON状態
    /// \param[in]  a_On                    ONボタン
    /// \param[in]  a_Off                   OFFボタン
    /// \param[in]  a_bNone                 true。無効
    private void SetButtonEnable(bool a_bState, UIButton a_On, UIButton a_Off, bool a_bNone = false)
    {
        // 無効状態
        if (a_bNone)
        {
            a_On.normalSprite = kSPRITE_ON_DISABLE;
            a_Off.normalSprite = kSPRITE_OFF_DISABLE;
            a_On.isEnabled = false;
            a_Off.isEnabled = false;
        }    
        else
        {
            // In the normal state the selected side gets its ENABLE sprite and the other side its
            // DISABLE sprite, and both stay clickable. When a_bNone is true, it overrides
            // a_bState.
            if (a_bState)
            {
                a_On.normalSprite = kSPRITE_ON_ENABLE;
                a_Off.normalSprite = kSPRITE_OFF_DISABLE;
            }
            else
            {
                a_On.normalSprite = kSPRITE_ON_DISABLE;
                a_Off.normalSprite = kSPRITE_OFF_ENABLE;
            }
            a_On.isEnabled = true;
            a_Off.isEnabled = true;
        }
    }

    public void OnButtonClick(GameObject a_Obj)
    {
        SetButtonClick(true, a_Obj);
    }

    public void OffButtonClick(GameObject a_Obj)
    {
        SetButtonClick(false, a_Obj);
    }

    private void SetButtonClick(bool a_bState, GameObject a_Obj)
    {
        // Names other than All, Genki and Event change nothing but still trigger a redraw. Turning
        // All back on re-enables the other pairs with their earlier values.
        switch (a_Obj.name)
        {
            case "All":
                m_bAllNotice = a_bState;
                break;
            
            case "Genki":
                m_bGenkiNotice = a_bState;
                break;
            
            case "Event":
                m_bEventNotice = a_bState;
                break;
        }
        SetNow();
    }
}
