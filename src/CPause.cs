/*
 * Drives the in-game pause. When m_bUseOK allows it, OnClick disables the tap collider, pauses
 * CMusicMain and opens a yes/no popup, and Update then polls that popup every frame. OK starts a
 * fade and sets the end flag once. NO hides the popup and plays the countdown, and when the
 * countdown has played past its end the music, the tap collider and any CSSNoteAnim notes resume.
 * IsEnd and IsCountDown expose these two states.
 */
using UnityEngine;

//-----------------------------------------------------------------------------
/// @brief ポーズ画面制御
/// @note
///   判定中の中断もあるが、キーシステムのゲームシーン主であると考える
///   CMusicMainからUpdateで制御していた物をOnClickに移行したので若干分かりにくいかも
//-----------------------------------------------------------------------------
public class CPause : MonoBehaviour
{
    //!< 処理制御のため
    [SerializeField]
    private CMusicMain m_MusicMain;

    //!< 確認ポップアップ
    [SerializeField]
    private CPopup m_Popup;

    //!< カウントダウンオブジェクト
    [SerializeField]
    private GameObject m_CountDown;

    /// <summary>
    /// Update polls layer 0 of this animator, and SetCuntDownAnim restarts or freezes it.
    /// </summary>
    [SerializeField]
    private Animator m_CountDownAnim;

    //!< コライダー
    [SerializeField]
    private BoxCollider2D m_BoxCollider;


    //!< ボタンが押されたか判定フラグ
    private bool m_bPopupCheck;

    //!< カウントダウン中かのフラグ
    private bool m_bCountDown;
    
    //!< ゲーム終了のフラグ
    private bool m_bIsEnd;

    public CSSNoteAnim m_SSNoteAnim;

    //!< クリックを受け付けるか
    public bool m_bUseOK;


    //!< 更新
    private void Update()
    {
        // m_bPopupCheck stays true after OK, so the m_bIsEnd check below keeps the fade from
        // starting again while the popup still reports OK.
        if (m_bPopupCheck)
        {

            CPopup.ePOPUP_BUTTON_RET ret = m_Popup.GetPushButton();
            if (ret == CPopup.ePOPUP_BUTTON_RET.BUTTON_RET_OK)
            {
                if (!m_bIsEnd)
                {
                    m_bIsEnd = true;
                    CMonoSingleton<CFadeManager>.Instance.FadeIn(1.0f, 0);

                    m_Popup.PlayViewAnimation(false);
			
    		    // バックボタンを押させないために
                    ButtonActive(false);
                }
            }
            else
            {
                if (ret == CPopup.ePOPUP_BUTTON_RET.BUTTON_RET_NO)
                {
                    m_Popup.PlayViewAnimation(false);
                    m_CountDown.SetActive(true);

                    // The countdown flag is set at the same moment as the popup flag is cleared,
                    // so popup polling stops and countdown polling begins on the next frame.
                    m_CountDownAnim.Play( "CountDown");
                    m_bPopupCheck = false;
                    m_bCountDown = true;

    		    // バックボタンを押させないために
                    ButtonActive(false);
                }
            }
        }

        if (m_bCountDown)
        {
            // The test is strictly greater than 1, so play resumes on the first frame after the
            // countdown state has run once in full.
            if (m_CountDownAnim.GetCurrentAnimatorStateInfo(0).normalizedTime > 1.0f)
            {
                // 処理再開
                m_MusicMain.Pause( false ); 
                m_CountDown.SetActive( false );
                m_bCountDown = false;
                
		ButtonActive(true);

	        // m_SSNoteAnim is optional; when it is null only the music and the button resume.
	        if( m_SSNoteAnim != null ) 
	        {
            	        m_SSNoteAnim.PauseNoteAnim( false );
	        }
    	    }
        }

    }

    //!< 取得
    public bool IsEnd()
    {
        return m_bIsEnd;
    }

    //!< 取得
    public bool IsCountDown()
    {
        return m_bCountDown;
    }

    //--------------------------------------------------------------------

    // (カウントダウン)
    public void SetCuntDownAnim( bool a_IsAnim )
    {
        if (a_IsAnim)
        {
            // カウントダウンアニメ再生
            m_CountDownAnim.Play( "CountDown" ,0, 0.0f );
            m_CountDownAnim.speed = 1.0f;
        }
        else
        {
            // カウントダウンアニメ停止
            m_CountDownAnim.speed = 0.0f;
        }
    }


    //!< タップを制御 遷移の時に外から呼ぶため
    public void ButtonActive(bool a_bActive)
    {
        m_BoxCollider.enabled = a_bActive;
    }

    //!< クリックされたら
    public void OnClick()
    {

        // When clicks are not accepted, the collider and the music state are left as they are.
        if( !m_bUseOK ) 
        {
            return;
        }

        ButtonActive(false);


        // 処理停止
        m_MusicMain.Pause(true);
        m_Popup.Create("ライブを中断しますか？\n※消費したゲンキ！は回復しません。", CPopup.ePOPUP_TYPE.ePOPUP_TYPE_YESNO);
        m_Popup.PlayViewAnimation(true);
        m_bPopupCheck = true;
    }


}
