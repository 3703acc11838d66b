/*
 * Dialog whose cancel button plays its own close animation.
 */
using UnityEngine;

public class CLiveSpotDialog : CWindowBase
{
    public void OnCancelClick()
    {
        PlayAnimation( false );
    }
}
