using System;
using UnityEngine;

public class CTapTiming : MonoBehaviour
{
	// アニメーションを行うAnimator
	[SerializeField]
	private Animator	m_Animator;

	// PlayInitフラグ
	private bool m_bPlayInit;
	// 見えてるフラグ
	private bool m_bVisible;

	/// <summary>
	/// 終了しているかのフラグ
	/// </summary>
	public bool m_bEndFlag{ get; set;}

	/// <summary>
	/// タイミング数値
	/// </summary>
	public int m_TimingNum;

	/// <summary>
	/// タイミング数値ラベル
	/// </summary>
	public UILabel m_TimingNumLabel;

	/// <summary>
	/// タイミング記号ラベル
	/// </summary>
	public UILabel m_TimingSymbolLabel;

	/// <summary>
	/// タイミングバー
	/// </summary>
	public UISlider m_TimingBar;
	
	// Use this for initialization
	void	Start()
	{
		m_bEndFlag = false;
	}
	
	// Update is called once per frame
	void	Update()
	{
	}

	/// <summary>
	/// タイミングを更新
	/// </summary>
	public void	GetNow()
	{
		// Maps slider 0..1 to -5..+5; the +0.01 stops float error truncating a step down, e.g. 0.7
		// read as 0.6999 gives (int)7.099 - 5 = 2, not 1.
		m_TimingNum = (int)((m_TimingBar.value + 0.01) * 10) - 5;
		UpdateText();
	}
	
	/// <summary>
	/// バーを更新
	/// </summary>
	public void	SetNow()
	{
		// Inverse of GetNow: -5 maps to 0.0, +5 to 1.0.
		m_TimingBar.value = (m_TimingNum + 5) / 10.0f;
		UpdateText();
	}

	/// <summary>
	/// UIテキスト更新
	/// </summary>
	void	UpdateText()
	{
		// Zero shows "±" with "0"; the number label always holds the absolute value so the sign
		// lives only in the symbol label.
		m_TimingSymbolLabel.text = m_TimingNum > 0 ? "+" : m_TimingNum < 0 ? "-" : "±";
		m_TimingNumLabel.text = Math.Abs(m_TimingNum).ToString();
	}

	/// <summary>
	/// UIをアニメーションさせる
	/// a_bInがtrueなら表示 		falseなら非表示
	/// </summary>
	/// <param name="a_bIn"></param>
	public void	PlayAnimation(bool a_bIn)
	{
		// Repeated requests for the current visibility are ignored, so the animation is not
		// restarted.
		if(m_bVisible == a_bIn)
		{
			return;
		}

		if(m_Animator == null)
		{
			return;
		}
		
		if(true == a_bIn)
		{
			// アニメーション側で、デフォルト状態とフェードインの誤検出を避けるために文字列で取得
			m_Animator.Play("TapTimingIn");
		}
		else
		{
			m_Animator.Play("TapTimingOut");
		}
		
		// 可視フラグ更新
		m_bVisible = a_bIn;
		m_bPlayInit = true;
	}
	
	/// <summary>
	/// アニメーションが終了したか調べる
	/// trueなら再生終了 falseなら再生中
	/// </summary>
	/// <returns></returns>
	public bool	IsEndAnimation()
	{	
		// Before any PlayAnimation call this reports true even though nothing is playing.
		if(m_bPlayInit == false)
		{
			// 実行状態になっていないときはTrue
			return true;
		}
		
		bool	bIsEnd = false;// デフォルトはfalse
		
		// 現在のアニメーションの状態を取得
		AnimatorStateInfo	animState = m_Animator.GetCurrentAnimatorStateInfo(0);
		
		// !ステート・プルースが再生中ならfalse、再生終了ならtrueに
		if(animState.normalizedTime >= 1.0f)
		{
			bIsEnd = true;
		}
		
		return	bIsEnd;
	}

	public void	DecisionButtonClick()
	{
		m_bEndFlag = true;
	}

	public void	ArrowLeftButtonClick()
	{
		// Arrows clamp the offset to -5..+5; SetTimingNum does not clamp.
		if (m_TimingNum > -5)
		{ 
			m_TimingNum--;
			SetNow();
		}
	}

	public void	ArrowRightButtonClick()
	{
		if (m_TimingNum < 5)
		{
			m_TimingNum++;
			SetNow();
		}
	}

	public void SetTimingNum(int a_iNum)
	{
		m_TimingNum = a_iNum;
		SetNow();
	}
}
