/*
 * Base window that plays an Animator state named In or Out from its start on layer 0. When given a
 * callback, it calls that callback once after the animation ends. PlayAnimation clears
 * m_bUpdateTrigger, and Update sets it at the end of each frame. So the end check never runs in
 * the same frame as the play call; it starts from the next Update.
 */
using UnityEngine;

/// <summary>
/// ウィンドウ(OVER UI)の基底クラス.
/// </summary>
public class CWindowBase : MonoBehaviour
{
    //------------------------------------------------------------
    // デリゲート宣言

    /// <summary>
    /// アニメーション終了時関数.
    /// </summary>
    public delegate void PlayEndFunc();


    //------------------------------------------------------------
    // 変数宣言


    /// <summary>
    /// アニメーション終了時関数.
    /// </summary>
    private PlayEndFunc  m_func;

    /// <summary>
    /// 更新飛ばし.
    /// </summary>
    private bool m_bUpdateTrigger = false;


    //------------------------------------------------------------
    // メソッド


    /// <summary>
    /// アニメーションの再生ステートを変更.
    /// </summary>
    /// <param name="a_bIn">表示かどうか.</param>
    virtual public void PlayAnimation( bool a_bIn)
    {
        if( m_Animator == null ){
            return;
        }

        if( a_bIn == true ){
            m_Animator.Play( "In", 0,0f );
        }else{
            m_Animator.Play( "Out",0, 0f );
        }

        m_bUpdateTrigger = false;
    }

    /// <summary>
    /// アニメーションの再生ステートを変更.
    /// </summary>
    /// <param name="a_bIn">表示かどうか.</param>
    /// <param name="a_func">終了時に呼び出される関数</param>
    public void PlayAnimation( bool a_bIn, PlayEndFunc a_func)
    {
        PlayAnimation( a_bIn );
        // The callback is stored after the play call, so it replaces any callback still waiting
        // from an earlier play.
        m_func = a_func;
    }

    /// <summary>
    /// Update
    /// 
    /// アニメーションの再生終了通知
    /// </summary>
    void Update()
    {
        if( m_func != null ){
            // 一度呼び出したら終了
            if( m_bUpdateTrigger == true ){
                if( IsEndAnimation() == true ){
                    // 再生終了通知の呼び出し
                    m_func();
                    m_func = null;
                }
            }
        }
        m_bUpdateTrigger = true;
    }

    virtual public bool IsEndAnimation()
    {
        bool bFinish = false;

        // normalizedTime reaches 1.0 at the end of the first run of the current layer-0 state.
        if( m_Animator.GetCurrentAnimatorStateInfo( 0 ).normalizedTime >= 1.0f ){
            bFinish = true;
        }

        return bFinish;
    }

    //------------------------------------------------------------
    // 変数メンバ

    /// <summary>
    /// アニメーター.
    /// </summary>
    [SerializeField]
    private Animator    m_Animator = null;

}
