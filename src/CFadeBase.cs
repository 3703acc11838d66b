/*
 * Shared base for singleton fade controllers that drive an NGUI UITexture (m_Object) through its
 * TweenAlpha and TweenPosition components. OnInitialize fills in any tween the inspector left
 * empty from m_Object and saves the object's starting texture, so InitTexture can undo SetTexture.
 * FadeIn and FadeOut raise m_Bfade, and onFinishTweenAlpha, hooked to tween completion, lowers it,
 * so IsFade reports whether a fade is still running. Subclasses override FadeIn and FadeOut and
 * call NormalFade to set up and start the alpha tween.
 */
using UnityEngine;

public class CFadeBase<T> : CMonoSingleton<T> where T : CFadeBase< T >        
{   
    /// <summary>
    /// Set true when a fade starts and false in onFinishTweenAlpha; IsFade returns it as is.
    /// </summary>
    protected bool          m_bFade             = false;                // Check

    /// <summary>
    /// Captured in OnInitialize so InitTexture can put back the texture that SetTexture replaced.
    /// </summary>
    protected Texture       m_InitTexture       = null;                 // 초기화 텍스쳐

    public UITexture        m_Object            = null;                 // 변경 오브젝트
	public TweenAlpha       m_TwAlpha           = null;                 // 알파 제어
    public TweenPosition    m_TwPos             = null;                 // 위치 제어

    /// <summary>
    /// Scratch color reused by SetColor; its alpha is overwritten from m_Object on each call.
    /// </summary>
    protected Color         m_Color             = new Color(0.0f,0.0f,0.0f,0.0f);
    //=====================================================================================
    // Name : OnInitialze()
    // When : 2013-09-23
	//=====================================================================================
    public override void OnInitialize()
	{
        if (m_Object == null)
        {
            Debug.LogError("Not Set Fade Object! obj:" + gameObject.name);
        }

        // Components are searched on m_Object, not on this object, and only when the field was
        // left empty, so a tween assigned in the inspector is kept.
        if (m_TwAlpha == null )
        {
			m_TwAlpha = m_Object.GetComponent<TweenAlpha>();
        }

        if (m_TwPos == null)
        {
            m_TwPos = m_Object.GetComponent<TweenPosition>();
        }

        // Needs to run before any SetTexture, or the saved texture would be the replacement
        // instead of the starting one.
        m_InitTexture = m_Object.mainTexture;
    }
    //=====================================================================================
    // Name : virtual FadeIn(float a_time, int a_Type)
    // When : 2013-09-23
	//=====================================================================================
    public virtual void FadeIn(float a_time, int a_Type)
    {
        // The base version starts no tween, so m_bFade stays true until something calls
        // onFinishTweenAlpha.
        m_bFade = true;
        Debug.Log("Fade In");
    }
    //=====================================================================================
    // Name : virtual FadeOut(float a_time, int a_Type)
    // When : 2013-09-23
	//===================================================================================== 
    public virtual void FadeOut(float a_time, int a_Type)
    {
        m_bFade = true;
        Debug.Log("Fade Out");
    }
    //=====================================================================================
    // Name : FadeIn(float a_time) / FadeOut(float a_time)
    // Desc : 種類を省略したら通常のフェード(0)、時間を省略したら 0.2 秒
	//=====================================================================================
    public void FadeIn(float a_time)
    {
        // Type 0 selects the normal alpha fade in subclasses.
        FadeIn(a_time, 0);
    }

    /// <summary>
    /// FadeOut() with no argument fades over 0.2 seconds with type 0.
    /// </summary>
    public void FadeOut(float a_time = 0.2f)
    {
        FadeOut(a_time, 0);
    }
    //=====================================================================================
    // Name : bool IsFade() 
    // When : 2013-09-23
	//===================================================================================== 
    public bool IsFade()
    {
        return m_bFade;
    }
    //=====================================================================================
    // Name : void onFinishTweenAlpha()
    // When : 2013-09-23
	//=====================================================================================    
    public void onFinishTweenAlpha()
    {
        // Registered as the onFinished handler by NormalFade and by the position slides in
        // CFadeManager, so either kind of fade clears the flag.
        m_bFade = false;
    }
    //=====================================================================================
    // Name : void SetColor(int a_iR, int a_iG, int a_iB)
    // When : 2013-09-23
    // Desc : render color setting.
	//=====================================================================================    
    public void SetColor(int a_iR, int a_iG, int a_iB)
    {
        // Converts a 0–255 channel to Unity's 0–1 range, e.g. 128 gives about 0.502; values are
        // not clamped here.
        m_Color.r = a_iR / 255.0f;
        m_Color.g = a_iG / 255.0f;
        m_Color.b = a_iB / 255.0f;

        // Keeps the current opacity so a color change during a fade does not disturb the alpha
        // tween.
        m_Color.a = m_Object.color.a;

        m_Object.color = m_Color;
    }
    //=====================================================================================
    // Name : void SetTexture(Texture a_obj)
    // When : 2013-10-07
    // Desc : 외부 텍스쳐를 적용키 위함.
	//=====================================================================================    
    public void SetTexture(Texture texture)
    {
        m_Object.mainTexture = texture;
    }
    //=====================================================================================
    // Name : void InitTexture()
    // When : 2013-10-07
    // Desc : 초기화 함
	//=====================================================================================     
    public void InitTexture()
    {
        m_Object.mainTexture = m_InitTexture;
    }
    //=====================================================================================
    // Name : void NormalFade(float a_fFrom, float a_fTo, float a_fValue, float a_fTime)
    // When : 2013-10-09
    // Desc : 정상적인 알파페이드
	//=====================================================================================  
    protected void NormalFade(float a_fFrom, float a_fTo, float a_fValue, float a_fTime)
    {
        m_TwAlpha.from = a_fFrom;
        m_TwAlpha.to = a_fTo;
        m_TwAlpha.value = a_fValue;
        m_TwAlpha.duration = a_fTime;
        // Rewinds to the start so a tween that already finished, or is midway, replays from
        // a_fFrom.
        m_TwAlpha.ResetToBeginning();

        // EventDelegate.Set replaces the handler list instead of appending, so repeated fades do
        // not stack callbacks.
        EventDelegate.Set(m_TwAlpha.onFinished, onFinishTweenAlpha);
        m_TwAlpha.Play(true);
    }
}
