/*
 * Shows the selected character's stamina as two gauges and three labels, refreshed every frame
 * from the counts kept by CGenkiCount, and plays the panel's in and out animations. The shared
 * GenkiIn flag in the local parameters records whether the panel is shown, so a newly started
 * panel jumps straight to its waiting pose when the flag is already set.
 */
using UnityEngine;

public class CGenki : CMonoSingleton<CGenki>
{
	public UIProgressBar m_Gage;
	public UIProgressBar m_TimeGage;
	public UILabel m_MaxNum;
	public UILabel m_NowNum;
	public UILabel m_Time;
	
	private Animator	m_Anim = null;
	
	void Start ()
	{
		m_Anim = GetComponent<Animator>();
		
		if ( CMonoSingleton<CParamManager>.Instance.m_LocalParam.GenkiIn == true )
		{
			m_Anim.Play( "GenkiInWait");
		}
	}
	/// <summary>
	/// 元気の表示更新
	/// </summary>
	private void DispUpdate()
	{
		// 選択しているアイドルの取得
		CAsGetMyCharacter pSelectIdol = CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetSelectIdolParam();
		// アイドルが見つからなかったら戻る
		if ( pSelectIdol == null )
		{
			return;
		}
		
		// 最大元気値
		int iMaxStamina = CMonoSingleton<CGenkiCount>.Instance.GetMaxStamina(pSelectIdol.mst_character_id);
		// 現在の元気値
		int iNowStamina = CMonoSingleton<CGenkiCount>.Instance.GetNowStamina(pSelectIdol.mst_character_id);
		// 次の元気までの時間
		int iNextHealSecond = CMonoSingleton<CGenkiCount>.Instance.GetNextHealSecond(pSelectIdol.mst_character_id);
		// 次の元気までの時間(最大)
		int iMaxHealSecond = CMonoSingleton<CGenkiCount>.Instance.GetHealSecond(pSelectIdol.mst_character_id);
		
		float fProgress = 0.0f;
		float fWork = 0.0f;
		
		// 3桁に補正して表示
		m_MaxNum.text = string.Format("{0:D3}",iMaxStamina);
		// Both counts are zero-padded to three digits, so 50 and 7 become "050" and "007".
		m_NowNum.text = string.Format("{0:D3}",iNowStamina);
		
		
		int iSecond = iNextHealSecond;
		string sMin = string.Format("{0:D2}",iSecond/60);
		string sSec = string.Format("{0:D2}",iSecond%60);
		// At full stamina no countdown runs, so the timer shows dashes instead of the remaining
		// minutes and seconds.
		if ( iNowStamina == iMaxStamina )
		{
			m_Time.text = "--:--";
		}
		else
		{
			m_Time.text = sMin + ":" + sSec;
		}
		
		// ステミナゲージの計算
		fProgress = 1.0f/(float)iMaxStamina;
		// The fill is current divided by maximum: 12 of 50 gives 0.24.
		fWork = fProgress * (float)iNowStamina;
		m_Gage.value = fWork;
		
		// ステミナゲージの計算(次の回復時間)
		fProgress = 1.0f/(float)iMaxHealSecond;
		// This gauge fills as the countdown runs: with a 300 second interval and 120 left,
		// (300-120)/300 = 0.6.
		fWork = fProgress * (float)(iMaxHealSecond - iNextHealSecond);
		m_TimeGage.value = fWork;
		
	}
	
	void Update()
	{
		DispUpdate();
	}
	
	/// <summary>
	/// アニメーション表示
	/// true = イン false = アウト
	/// </summary>
	/// <param name="a_bIn">If set to <c>true</c> a in.</param>
	public void PlayAnimation( bool a_bIn )
	{
		if( m_Anim == null )
		{
			return;
		}
		
		if( a_bIn ) 
		{
			// A second In request while already shown plays nothing, so the In animation does not
			// restart.
			if ( CMonoSingleton<CParamManager>.Instance.m_LocalParam.GenkiIn == false )
			{
				m_Anim.Play("GenkiIn");
				CMonoSingleton<CParamManager>.Instance.m_LocalParam.GenkiIn = true;
			}
		}
		else
		{
			m_Anim.Play("GenkiOut");
			CMonoSingleton<CParamManager>.Instance.m_LocalParam.GenkiIn = false;
		}
	}
	
	/// <summary>
	/// アニメーションが完了しているか？
	/// </summary>
	public bool IsEndAnimation()
	{
		bool bEnd = false;
		// This returns true once the current state on layer 0 has played to its end.
		if ( m_Anim.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f)
		{
			bEnd = true;
		}
		return bEnd;
	}
}
