//----------------------------------------------
//	CMusicSeData.cs
//      ライブ用SEのキューID
//----------------------------------------------

/// <summary>
/// Cue ids of the live's sound effects, in the SE sheet CSoundManager.eSoundID.eSI_SE_MUSIC.
/// The judge cues follow CJudge.eJUDGE's order, so a judge value picks its cue.
/// </summary>
public class CMusicSeData
{
	public enum eSE
	{
		eJUDGE_MISS = 0,	// ミス
		eJUDGE_GOOD,		// グッド
		eJUDGE_GREAT,		// グレート
		eJUDGE_PERFECT,		// パーフェクト

		eMAX,
	}
}
