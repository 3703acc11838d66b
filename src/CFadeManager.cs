/*
 * Screen-fade singleton that covers or uncovers the screen with m_Object, either by an alpha tween
 * or by sliding it horizontally, and manages a loading icon in m_2DObject. FadeIn and FadeOut
 * choose the tween from eTYPE, route its completion to onFinishTweenAlpha, and then arm or disarm
 * the icon check through Set2DObjectDraw. Update runs every frame: while SetReadIconDraw allows
 * the icon, the check is armed and the network manager's m_NetworkCheck is false, it adds up time
 * and shows the icon after 3 seconds; in every other case it hides the icon.
 */
using UnityEngine;

public class CFadeManager : CFadeBase<CFadeManager>
{
    /// <summary>
    /// Values match the int a_Type passed to FadeIn and FadeOut; an int with no case starts no
    /// tween but still sets m_bFade and the icon state.
    /// </summary>
    public enum eTYPE
    {
        eNORMAL = 0,
        eSRIDE
    }

    /// <summary>
    /// Loading icon that Update shows or hides every frame.
    /// </summary>
    [SerializeField]
    private GameObject m_2DObject = null;
    //=====================================================================================
    // Name : Constructor
    // When : 2013-09-21
    // Desc : The instance was recorded.
	//=====================================================================================
    public CFadeManager()
    {
        Debug.Log("Create CFadeManager Instance.");
    }
	//=====================================================================================
    // Name : OnInitialze()
    // When : 2013-09-23
    // Desc : Initialize Fade Manager.
	//=====================================================================================
    public override void OnInitialize()
    {
        // Repeats the base setup instead of calling base.OnInitialize.
        if (m_Object == null)
        {
            Debug.LogError("Not Set Fade Object! obj:" + gameObject.name);
        }

        if (m_TwAlpha == null)
        {
            m_TwAlpha = m_Object.GetComponent<TweenAlpha>();
        }

        if (m_TwPos == null)
        {
            m_TwPos = m_Object.GetComponent<TweenPosition>();
        }

        m_InitTexture = m_Object.mainTexture;
    }
	//=====================================================================================
    // Name : FadeIn(float a_time, int a_Type )
    // When : 2013-09-21
    // Desc : Change to From black.
    // input : Time / Type Call setting
	//=====================================================================================
    public override void FadeIn(float a_time, int a_Type)
    {
        m_bFade = true;
        switch (a_Type)
        {
            case (int)eTYPE.eNORMAL:
                {
                    // Tweens the alpha from 0 to 1 over a_time seconds.
                    NormalFade(0.0f, 1.0f, 0.0f, a_time);
                    break;
                }
            case (int)eTYPE.eSRIDE:
                {
                    // Slides m_Object from x = -1024 to 0 over a_time seconds.
                    m_TwPos.from.Set(-1024.0f, 0.0f, 0.0f);
                    m_TwPos.to.Set(0.0f, 0.0f, 0.0f);
                    m_TwPos.duration = a_time;
                    m_TwPos.ResetToBeginning();

                    // The slide reuses onFinishTweenAlpha so IsFade clears for both fade types.
                    EventDelegate.Set(m_TwPos.onFinished, onFinishTweenAlpha);
                    m_TwPos.Play(true);

                    break;
                }
        }

        // Arms the icon timer without resetting it; m_Time is reset only when
        // Set2DObjectDraw(false) runs.
        Set2DObjectDraw(true);
        Debug.Log("Fade In");
    }
	//=====================================================================================
    // Name : FadeOut(float a_time, int a_Type )
    // When : 2013-09-21
    // Desc : Change to From Black.
    // input : Time / Type Call setting    
	//=====================================================================================
    public override void FadeOut(float a_time, int a_Type)
    {
        m_bFade = true;

        switch (a_Type)
        {
            case (int)eTYPE.eNORMAL:
                {
					// Tweens the alpha from 1 to 0 over a_time seconds.
					NormalFade(1.0f, 0.0f, 255.0f, a_time);
                    break;
                }
            case (int)eTYPE.eSRIDE:
                {
                    // Reverse of the fade-in slide: from x = 0 out to -1024.
                    m_TwPos.from.Set(0.0f, 0.0f, 0.0f);
                    m_TwPos.to.Set(-1024.0f, 0.0f, 0.0f);
                    m_TwPos.duration = a_time;
                    m_TwPos.ResetToBeginning();

                    EventDelegate.Set(m_TwPos.onFinished, onFinishTweenAlpha);
                    m_TwPos.Play(true);

                    break;
                }
        }

        // Disarms the check at the start of the fade-out, so the icon is hidden and its timer
        // reset at once.
        Set2DObjectDraw(false);


		Debug.Log("Fade Out");
    }
	//=====================================================================================
    // Name : FadeIn(float a_time, int a_Type, bool a_bIconDraw)
    // Desc : a_bIconDraw が false ならこのフェード中はロードアイコンのタイマーを動かさない
	//=====================================================================================
    public void FadeIn(float a_time, int a_Type, bool a_bIconDraw)
    {
        // The two-argument FadeIn arms the check first, so passing false here disarms it again.
        // For example, FadeIn(0.5f, 0, false) starts the alpha fade and then hides the icon and
        // resets m_Time.
        FadeIn(a_time, a_Type);
        Set2DObjectDraw(a_bIconDraw);
    }

    //=====================================================================================
    // Name : void SetReadIconDraw(bool a_bUse)
    // When : 2013-10-07
    // Desc : 로딩 아이콘을 그리냐 마느냐
    //=====================================================================================
    private bool m_bIconDraw = true;
    /// <summary>
    /// Master switch read by Update; while false the icon is hidden every frame, whatever the load
    /// check says.
    /// </summary>
    public void SetReadIconDraw(bool a_bUse)
    {
        m_bIconDraw = a_bUse;
    }
    //=====================================================================================
    // Name : void Set2DObjectDraw(bool a_bDraw)
    // When : 2013-10-07
    // Desc : Icon Draw
	//=====================================================================================
    private bool m_bLoadCheck = false;
    private float m_Time = 0;

    private void Set2DObjectDraw(bool a_bDraw)
    {
        // True only arms the timer; false also hides the icon and clears the timer when an icon is
        // assigned.
        m_bLoadCheck = a_bDraw;

        if (m_bLoadCheck == false)
        {
            if (m_2DObject != null)
            {
                m_2DObject.SetActive(false);
                m_Time = 0;
            }
        }
    }
    //=====================================================================================
    // Name : void Update()
    // When : 2013-10-07
	//=====================================================================================
    private void Update()
    {
        if (m_bIconDraw == true)
        {
            // Time builds up only while m_NetworkCheck is false. When it turns true the icon is
            // hidden but m_Time keeps its value: with 2 s already counted, the icon shows 1 s
            // after the flag turns false again.
            if (m_bLoadCheck == true && (CMonoSingleton<CNetworkManager>.Instance.m_NetworkCheck == false))
            {
                m_Time += Time.deltaTime;

                // The icon stays hidden for the first 3 seconds of a check.
                if (m_Time >= 3.0f)
                {
                    m_2DObject.SetActive(true);
                }
                else
                {
                    m_2DObject.SetActive(false);
                }
            }
            else
            {
                m_2DObject.SetActive(false);
            }
        }
        else
        {
            m_2DObject.SetActive(false);
        }
    }
}
