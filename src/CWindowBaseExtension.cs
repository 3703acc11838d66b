/*
 * Window that ignores a PlayAnimation call asking for the state already shown, except on the first
 * call. Before any play, it reports the animation as ended.
 */
using UnityEngine;


/// <summary>
/// ウィンドウ拡張
/// 
/// 要約：
/// プラットフォーム上、Start()関数が呼び出されたタイミングで
/// CWindowのAnimatorが無効になる。
/// 
/// その抜け道として初回呼び出しを行う際は
/// 表示フラグが同じ場合でも呼び出しを行えるように機能拡張する
/// 
/// </summary>
public class CWindowBaseExtension : CWindowBase
{
    private bool m_bInit = false;       // 初回呼び出しチェック
    private bool m_bDisp = false;       // 表示フラグ

    public override void PlayAnimation(bool a_bIn)
    {
        // For example, after In, another In returns here, while Out still plays.
        if (m_bInit && m_bDisp == a_bIn)
        {
            return;
        }

        base.PlayAnimation(a_bIn);
        m_bDisp = a_bIn;
        m_bInit = true;
    }

    public override bool IsEndAnimation()
    {
        if (!m_bInit)
        {
            return true;
        }

        return base.IsEndAnimation();
    }

    public bool IsDisp()
    {
        return m_bDisp;
    }

}
