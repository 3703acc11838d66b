/*
 * Declares CGacha, a window type that adds no members to CWindowBase.
 */
using UnityEngine;

public class CGacha : CWindowBase {

}
