/*
 * Runs a tap-timing calibration screen: a sound effect replays in cycles, the player taps once per
 * cycle inside a time window, and the average offset from a target time becomes an integer result
 * read through GetTapTiming. Update drives a state machine held in m_Progress, but does nothing
 * while the panel's open/close animation is still running. SetStartSetting prepares the panel and
 * may start a looping demo. OnStartClick fades the buttons and begins ten judged cycles,
 * OnTapClick records taps, and FuncSettingEnd closes the panel and waits for m_bEndFlag to be
 * cleared from outside before going idle. All timing compares the current sound handle's playback
 * time against the millisecond-scaled constants below.
 */
using UnityEngine;
using System.Collections.Generic;

public class CAutoTapTiming : MonoBehaviour
{
    public UILabel m_TextLabel;                 // 解説ラベル

    public GameObject m_ButtonAuto, m_ButtonManual;

    public UISprite m_TapIcon; 

    const float kFRAME_TIME = 1.0f / 30;
    const float kFADE_TIME = 0.10000001f;
    const int kJUDGE_COUNT = 10; // 判定回数
    
    const long kALL = 2666;                                // 音が鳴る周期
    const long kJUDGE = 2100;                              // 判定タイミング
    /// <summary>
    /// (5/30)*1000 = 166.67, which truncates to 166.
    /// </summary>
    const long kMARGIN = (long)((5.0f / 30) * 1000);       // 判定誤差フレーム
    const long kJUDGE_START = 1934;                        // 判定開始
    /// <summary>
    /// (68/30)*1000 = 2266.67 truncates to 2266, so the tap window opened at kJUDGE_START runs from
    /// 1934 to 2266, around kJUDGE at 2100.
    /// </summary>
    const long kJUDGE_END = (long)((68.0f / 30) * 1000);   // 判定終了


    public enum ePROG
    {
        eINIT,
        eDESCRIPTION,
        eSETTING_START,
        eSETTING,
        eSETTING_END,

        eMAX,
    };

    public enum eSTART_MODE
    { 
        eAUTO,
        eMANUAL,

        eMAX,
    }

    [SerializeField]
    private Animator m_Animator;
    [SerializeField]
    private Animator m_TapAnimator;

    /// <summary>
    /// -1 means no sound is playing. FuncDescription and FuncSetting use it to start their
    /// one-second wait, and the click handlers stop the sound only when it is not -1.
    /// </summary>
    private int m_iSeHandle = -1;

    /// <summary>
    /// Stays false until the first PlayAnimation call, so IsEndAnimation reports finished and
    /// Update runs before any panel animation has played.
    /// </summary>
    private bool m_bPlayInit;
    private bool m_bVisible;

    [HideInInspector]
    public bool m_bEndFlag { get; set; }
    private ePROG m_Progress;
    private int m_iSubProgress;
    private float m_fTimer;
    /// <summary>
    /// Counts seconds spent in eSETTING after the first sound starts, and caps the whole
    /// measurement at 29326 ms even if cycles stall.
    /// </summary>
    private float m_fTimerAll;

    /// <summary>
    /// Holds one entry per accepted tap: the playback time minus kJUDGE, so early taps are
    /// negative.
    /// </summary>
    private List<long> m_lTapTime = new List<long>();

    private long m_lTimerPlay = 0;
    private int m_iPlayCount = 0;

    /// <summary>
    /// These are per-cycle window flags. m_bTapStart marks that the window opened this cycle,
    /// m_bTap is true while a tap is accepted, and m_bTapEnd marks that the window closed, by
    /// timeout or by a tap. All three reset when the sound restarts.
    /// </summary>
    private bool m_bTap;
    private bool m_bTapStart;
    private bool m_bTapEnd;

    private int m_iTapResult;

    // Use this for initialization
    void Start()
    {
        m_bEndFlag = false;
    }

    // Update is called once per frame
    void Update()
    {
        //アニメ再生が終わるまで更新停止
        if (IsEndAnimation() == false)
        {
            return;
        }

        // eINIT is idle. Each other state runs one step per frame, and its handler moves
        // m_Progress on.
        switch(m_Progress)
        {
            case ePROG.eINIT:
                break;

            case ePROG.eDESCRIPTION: FuncDescription(); break;
            case ePROG.eSETTING_START: FuncSettingStart(); break;
            case ePROG.eSETTING: FuncSetting(); break;
            case ePROG.eSETTING_END: FuncSettingEnd(); break;
        }
    }

    void OnApplicationPause(bool focusStatus)
    {

    }

    /// <summary>
    /// Runs a demo loop before measuring. It waits one second, plays the sound, and restarts it
    /// each time playback reaches kALL or ends. Once per cycle, when playback passes kJUDGE_START,
    /// it starts the tap icon animation. It never leaves eDESCRIPTION itself; OnStartClick or
    /// OnCancelClick does that.
    /// </summary>
    private void FuncDescription()
    {
        if (m_iSeHandle == -1)
        {
            m_fTimer += Time.deltaTime;
            if (m_fTimer < 1.000f)
            {
                return;
            }
            m_fTimer = 0;

            m_iPlayCount = 0;
            m_iSeHandle = CMonoSingleton<CSoundManager>.Instance.Play(CSoundManager.eSoundType.eST_SE, 7, 60, false);
        }
        else 
        if (CMonoSingleton<CSoundManager>.Instance.GetTime(CSoundManager.eSoundType.eST_SE, m_iSeHandle) >= kALL ||
            CMonoSingleton<CSoundManager>.Instance.IsPlayEnd(CSoundManager.eSoundType.eST_SE, m_iSeHandle) == true)
        {
            m_bTapStart = false;

            CMonoSingleton<CSoundManager>.Instance.Stop(CSoundManager.eSoundType.eST_SE, m_iSeHandle);
            m_iSeHandle = CMonoSingleton<CSoundManager>.Instance.Play(CSoundManager.eSoundType.eST_SE, 7, 60, false);

            
        }

        // The time is read after any restart, so the check below uses the new handle's time.
        m_lTimerPlay = CMonoSingleton<CSoundManager>.Instance.GetTime(CSoundManager.eSoundType.eST_SE, m_iSeHandle);

        if (m_bTapStart == false)
        {
            if (m_lTimerPlay >= kJUDGE_START)
            {
                m_iPlayCount++;

                m_TapAnimator.Play("AutoTapIconLoop");
                m_bTapStart = true;
            }
        }
    }

    /// <summary>
    /// Fades both buttons' alpha from 1 to 0 over kFADE_TIME; for example, at 0.05 s the alpha is
    /// about 0.5. The final branch forces alpha to exactly 0, because rate can pass 1 on the last
    /// frame. It then enters eSETTING with m_fTimer reset for that state's one-second wait.
    /// </summary>
    private void FuncSettingStart()
    {
        m_fTimer += Time.deltaTime;
        float rate = m_fTimer / kFADE_TIME;

        m_ButtonAuto.GetComponent<UITexture>().color = new Color(1, 1, 1, 1.0f - rate);
        m_ButtonManual.GetComponent<UITexture>().color = new Color(1, 1, 1, 1.0f - rate);
        if (m_fTimer >= kFADE_TIME)
        {
            m_ButtonAuto.GetComponent<UITexture>().color = new Color(1, 1, 1, 0);
            m_ButtonManual.GetComponent<UITexture>().color = new Color(1, 1, 1, 0);
            m_fTimer = 0;

            m_Progress = ePROG.eSETTING;
        }
    }

    /// <summary>
    /// Runs the measurement loop. After a one-second wait it plays the sound up to kJUDGE_COUNT
    /// times and reopens the tap window each cycle. m_iPlayCount counts completed cycles: starting
    /// from 0 after Reset, the tenth completion makes it 10 and ends the run through CalcTapTiming.
    /// </summary>
    private void FuncSetting()
    {
        if (m_iSeHandle == -1)
        {
            m_fTimer += Time.deltaTime;
            if (m_fTimer < 1.000f)
            {
                return;
            }
            m_fTimer = 0;

            m_iSeHandle = CMonoSingleton<CSoundManager>.Instance.Play(CSoundManager.eSoundType.eST_SE, 7, 60, false);
        }
        else
        if ( CMonoSingleton<CSoundManager>.Instance.GetTime(CSoundManager.eSoundType.eST_SE, m_iSeHandle) >= kALL ||
             CMonoSingleton<CSoundManager>.Instance.IsPlayEnd(CSoundManager.eSoundType.eST_SE, m_iSeHandle) == true)
        {
            // A new cycle begins, so any window left open from the previous one is discarded.
            m_bTap = false;
            m_bTapStart = false;
            m_bTapEnd = false;

            m_iPlayCount++;

            if ( m_iPlayCount < kJUDGE_COUNT)
            {
                CMonoSingleton<CSoundManager>.Instance.Stop(CSoundManager.eSoundType.eST_SE, m_iSeHandle);
                m_iSeHandle = CMonoSingleton<CSoundManager>.Instance.Play(CSoundManager.eSoundType.eST_SE, 7, 60, false);
            }
            else
            {
                CalcTapTiming();

                CMonoSingleton<CSoundManager>.Instance.Stop(CSoundManager.eSoundType.eST_SE, m_iSeHandle);

                m_Progress = ePROG.eSETTING_END;
                return;
            }
        }


        m_lTimerPlay = CMonoSingleton<CSoundManager>.Instance.GetTime(CSoundManager.eSoundType.eST_SE, m_iSeHandle);

        // 接続とかで進むのを防ぐ為
        m_fTimerAll += Time.deltaTime;
        // Converts elapsed time to ms. Past 29326, the result is computed from whatever taps
        // exist, possibly none.
        if (m_fTimerAll * 1000 > 29326)
        {
            CalcTapTiming();

            CMonoSingleton<CSoundManager>.Instance.Stop(CSoundManager.eSoundType.eST_SE, m_iSeHandle);

            m_Progress = ePROG.eSETTING_END;
            return;
        }

        // The window opens once playback reaches 1934 and closes at 2266, unless OnTapClick closes
        // it first. In that case m_bTapEnd is already true, so the closing check is skipped.
        if(m_bTapStart == false)
        {
            if (m_lTimerPlay >= kJUDGE_START)
            {
                m_bTap = true;
                m_bTapStart = true;
            }
        }
        else if (m_bTapEnd == false)
        { 
            if (m_lTimerPlay >= kJUDGE_END)
            {
                m_bTap = false;
                m_bTapEnd = true;
            }
        }
    }

    /// <summary>
    /// Averages the recorded offsets with integer division, then divides by 33, truncating toward
    /// zero at both steps. For example, offsets 100, 80 and 90 sum to 270, average 90, and 90 / 33
    /// = 2. Offsets -40 and -30 average -35 and give -1. With no taps the result is 0.
    /// </summary>
    private void CalcTapTiming()
    {
        long lRes = 0;

        if (m_lTapTime.Count > 0)
        {
            for (int i = 0; i < m_lTapTime.Count; i++)
            {
                lRes += m_lTapTime[i];
            }

            lRes = lRes / (long)m_lTapTime.Count;
            lRes = lRes / 33;
        }

        m_iTapResult = (int)lRes;
    }

    public int GetTapTiming()
    {
        return m_iTapResult;
    }

    /// <summary>
    /// Closes the panel over several frames. Sub-step 0 starts the out animation, which also pauses
    /// Update until it finishes. Sub-step 1 waits for outside code to clear m_bEndFlag, and
    /// sub-step 2 returns to eINIT. Only Reset sets m_iSubProgress back to 0.
    /// </summary>
    private void FuncSettingEnd()
    {
        switch (m_iSubProgress)
        {
            case 0:
                PlayAnimation(false);
                m_bEndFlag = true;
                m_iSubProgress++;
                break;
            case 1:
                {
                    if (m_bEndFlag == false)
                    {
                        m_iSubProgress++;
                    }
                    break;
                }
            case 2:
                {
                    {
                        m_Progress = ePROG.eINIT;
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// Returns every measurement field to its start value, restores both buttons to full alpha and
    /// shows the intro text. Callers that may have a sound playing stop it first, as OnStartClick
    /// does.
    /// </summary>
    void Reset()
    {
        m_Progress = ePROG.eINIT;
        m_iSubProgress = 0;
        m_iSeHandle = -1;

        m_fTimer = 0;
        m_fTimerAll = 0;
        m_lTimerPlay = 0;
        m_iPlayCount = 0;
        m_bTap = false;
        m_bTapStart = false;
        m_bTapEnd = false;
        m_lTapTime.Clear();

        m_ButtonAuto.GetComponent<UITexture>().color = new Color(1, 1, 1, 1);
        m_ButtonManual.GetComponent<UITexture>().color = new Color(1, 1, 1, 1);

        m_TextLabel.text = "タップタイミングの自動調整を開始します。\n\n音に合わせてリズムマーカーをタップして下さい。";

        m_TapAnimator.Play("AutoTapIconLoopWait");
    }

    /// <summary>
    /// Does nothing while the buttons are fading, so the fade is not restarted partway. Otherwise
    /// it stops any sound, clears all state including earlier taps, and begins the fade that leads
    /// to eSETTING.
    /// </summary>
    public void OnStartClick()
    {
        if (m_Progress == ePROG.eSETTING_START)
        {
            return;
        }

        if (m_iSeHandle != -1)
        {
            CMonoSingleton<CSoundManager>.Instance.Stop(CSoundManager.eSoundType.eST_SE, m_iSeHandle);
            m_iSeHandle = -1;
        }

        Reset();

        m_TextLabel.text = "４拍目の高い音にあわせてマーカーを\n１０回タップしてください。";
        m_Progress = ePROG.eSETTING_START;
    }

    /// <summary>
    /// Stops the sound and goes idle without clearing taps or the result, then closes the panel, so
    /// GetTapTiming keeps returning the last value.
    /// </summary>
    public void OnCancelClick()
    {
        if (m_Progress == ePROG.eSETTING_START)
        {
            return;
        }

        if (m_iSeHandle != -1)
        {
            CMonoSingleton<CSoundManager>.Instance.Stop(CSoundManager.eSoundType.eST_SE, m_iSeHandle);
            m_iSeHandle = -1;
        }

        m_Progress = ePROG.eINIT;
        PlayAnimation(false);
    }

    /// <summary>
    /// Accepts at most one tap per cycle, and only while the window is open; the tap closes the
    /// window. For example, a tap when playback reads 2150 stores +50, and one at 2000 stores -100.
    /// </summary>
    public void OnTapClick()
    {
        if (m_Progress != ePROG.eSETTING)
            return;

        if (m_bTap == true)
        {
            m_bTap = false;
            m_bTapEnd = true;

            long time = CMonoSingleton<CSoundManager>.Instance.GetTime(CSoundManager.eSoundType.eST_SE, m_iSeHandle); 
            m_lTapTime.Add(time - kJUDGE);
            
            int num = m_lTapTime.Count - 1;
            Debug.Log("Num:" + num + " Time:" + m_lTapTime[num]);
        }
    }

    /// <summary>
    /// Shows only the button for the given mode and resets state. If a_bDescription is true it
    /// starts the demo loop; otherwise the component stays idle in eINIT until OnStartClick.
    /// </summary>
    public void SetStartSetting(eSTART_MODE a_eMode, bool a_bDescription = true)
    {
        //whichボタンを表示するか
        switch (a_eMode)
        {
            case eSTART_MODE.eAUTO:
                m_ButtonAuto.SetActive(true);
                m_ButtonManual.SetActive(false);
                break;
            case eSTART_MODE.eMANUAL:
                m_ButtonAuto.SetActive(false);
                m_ButtonManual.SetActive(true);
                break;
        }

        Reset();
        if (a_bDescription == true)
        {
            m_Progress = ePROG.eDESCRIPTION;
        }
    }

    //アニメ指定
    public void PlayAnimation(bool a_bIn)
    {
        // Repeated calls for the state already shown return here, so they don't restart the clip
        // or set BackButtonStop again.
        if (m_bVisible == a_bIn)
            return;

        if (m_Animator == null )
            return;

        if (a_bIn == true)
        {
            //オープン時に戻るボタン封殺
            CMonoSingleton<CParamManager>.Instance.m_LocalParam.BackButtonStop = true;

            m_Animator.Play("AutoTapTimingIn");
        }
        else
        {
            //クローズ時に戻るボタン解除
            CMonoSingleton<CParamManager>.Instance.m_LocalParam.BackButtonStop = false;

            m_Animator.Play("AutoTapTimingOut");
        }
        // Setting m_bPlayInit makes IsEndAnimation check the animator from now on.
        m_bVisible = a_bIn;
        m_bPlayInit = true;
    }

    //アニメ再生中か？
    public bool IsEndAnimation()
    {
        // Before any animation this reports true. After that it reports finished once layer 0's
        // current state reaches normalizedTime 1, meaning it has played through once.
        if (m_bPlayInit == false)
            return true;

        bool bEnd = false;

        if (m_Animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f)
        {
            bEnd = true;
        }

        return bEnd;
    }
}
