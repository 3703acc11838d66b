/*
 * Training panel; its cancel button plays its own close animation.
 */
using UnityEngine;

public class CTraining : CWindowBase
{
    public void OnCancelClick()
    {
        PlayAnimation( false );
    }
}
