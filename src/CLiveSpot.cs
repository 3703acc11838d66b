/*
 * Live spot panel; its start button opens the CLiveSpotDialog.
 */
using UnityEngine;

public class CLiveSpot : CWindowBase
{
    [SerializeField]
    private CLiveSpotDialog m_SpotDialog;


    // ライブスポットの開始ボタン
    public void OnOverWriteClick()
    {
        m_SpotDialog.PlayAnimation( true );
    }
}
