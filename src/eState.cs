//----------------------------------------------
//	eState.cs
//      モーフの状態(CMorphBase.m_State の値)
//----------------------------------------------

/// <summary>
/// Values of CMorphBase.m_State as CLip sets them: CMorphBase.Update polls the loader in state 1
/// and computes the morph every frame from state 2. A copied lip has nothing to load, so it starts
/// straight in the computing state.
/// </summary>
public static class eState
{
	public const int eST_LoadMorph = 1;	// 読み込み
	public const int eST_Copy = 2;		// コピー(読み込み無しで更新)
}
