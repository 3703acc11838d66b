/*
 * A window type deriving from CWindowBase whose constructor does nothing.
 */
using UnityEngine;

public class CActivity : CWindowBase
{
    public CActivity()
    {
        
    }
}
