/*
 * Privacy window with no members of its own; all its behavior comes from CWindowBase.
 */
using UnityEngine;

public class CSupportPrivacy : CWindowBase
{
}
