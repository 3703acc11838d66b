/*
 * Holds the live-play settings for one settings page: a judge sound index, an effect amount index
 * and a cut-in on/off flag, and redraws three button groups from them. Button handlers choose
 * their action by the clicked object's name. The judge sound and effect indexes cycle through
 * counts supplied by m_Parent, which also supplies the sprite name for each index. Each handler
 * ends with SetNow, so the display matches the fields.
 */
using UnityEngine;

public class CLivePart : MonoBehaviour 
{
    public int m_JudgeSeType = 0;
    public int m_EffectType = 0;
    public bool m_CutinPlay = true;

    public UIButton m_JudgeSe;
    public UIButton m_CutinOn;
    public UIButton m_CutinOff;
    public UIButton m_Effect;

    public CSetting m_Parent;

    // Use this for initialization
	void Start () {
	
	}

    /// \brief 現在の状態表示
    public void SetNow()
    {
        // Sprite names come from m_Parent by index, so m_Parent must be set. OnButtonClick keeps
        // both indexes below the parent's maximums.
        m_JudgeSe.normalSprite = m_Parent.GetJudgeSeParam(m_JudgeSeType).SpriteName;
        m_Effect.normalSprite = m_Parent.GetEffectAmountParam(m_EffectType).SpriteName;

        // The cut-in pair shows the selected side with its _01 sprite and the other side with _02.
        if (m_CutinPlay == true)
        {
            m_CutinOn.normalSprite = "tex_06menu_setbtn_ON_01";
            m_CutinOff.normalSprite = "tex_06menu_setbtn_OFF_02";
        }
        else
        { 
            m_CutinOn.normalSprite = "tex_06menu_setbtn_ON_02";
            m_CutinOff.normalSprite = "tex_06menu_setbtn_OFF_01";
        }
    }

    /// \brief On押したぽよー
    /// \param[in]	a_Obj	対象オブジェクト
    public void OnButtonClick(GameObject a_Obj)
    {
        // JudgeSE and Effect step to the next index and wrap to 0 at the parent's maximum; with a
        // maximum of 3 the sequence is 0, 1, 2, 0. CutIn turns cut-ins on.
        switch (a_Obj.name)
        {
            case "JudgeSE":
                m_JudgeSeType++;
                if (m_JudgeSeType >= m_Parent.GetJudgeSeParamMax())
                {
                    m_JudgeSeType = 0;
                }
                break;

            case "CutIn":
                m_CutinPlay = true;
                break;

            case "Effect":
                m_EffectType++;
                if (m_EffectType >= m_Parent.GetEffectAmountParamMax())
                {
                    m_EffectType = 0;
                }
                break;
        }
        SetNow();
    }

    /// \brief Off押したぽよー
    /// \param[in]	a_Obj	対象オブジェクト
    public void OffButtonClick(GameObject a_Obj)
    {
        // Only CutIn changes state here; the other names just redraw.
        switch (a_Obj.name)
        {
            case "JudgeSe":
                break;

            case "CutIn":
                m_CutinPlay = false;
                break;

            case "Effect":
                break;
        }
        SetNow();
    }
}
