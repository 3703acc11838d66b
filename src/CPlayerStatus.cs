/*
 * Shows the player's street name, name, star stone count and coins in a panel with a collapsed
 * frame and an expanded view, plus a compact name and star label. SetNow fills every label once;
 * after that Update polls the two counts each frame and rewrites a label only when its number
 * changes. Frame, click and animation handling follow the same pattern as the character status
 * panel: m_bFrame tracks the collapsed state, a frame click is ignored while that panel is
 * expanded, and the PlayerStatusIn flag in the local parameters keeps the shown state across
 * instances.
 */
using UnityEngine;

public class CPlayerStatus : CMonoSingleton<CPlayerStatus>
{
	public UILabel m_MinNameLabel = null;
	public UILabel m_MinStarLabel = null;
	public UILabel m_TitleLabel = null;
	public UILabel m_NameLabel = null;
	public UILabel m_StarLabel = null;
	public UILabel m_CoinLabel = null;
	private Animator   m_Anim = null;
	private bool m_bForceWait = false;


	private string m_Title = string.Empty;
	private string m_PlayerName = string.Empty;
	/// <summary>
	/// -1 differs from any real count, so if SetNow returned early, Update writes both counts once
	/// data appears.
	/// </summary>
	private int m_CoinNum = -1;
	private int m_StarNum = -1;

	private bool m_bFrame = true;
	private bool m_bClick = true;
	[SerializeField]
	private GameObject  m_NonUseObj = null;

	public bool click = false;

	public System.Collections.Generic.List<EventDelegate> m_Event = new System.Collections.Generic.List<EventDelegate>();

	// Use this for initialization
	void Start () 
	{
        m_Anim = GetComponent<Animator>();

		// Normuar表示
		SetNow();

		if ( CMonoSingleton<CParamManager>.Instance.m_LocalParam.PlayerStatusIn == true )
		{
			m_Anim.Play( "PlayerStatusInWait");
		}
	}
	
	// Update is called once per frame
	void Update()
	{
		if ( CMonoSingleton<CSceneManager>.Instance.GetChangeSceneFlag() == true )
		{
			PlayWaitAnim();
		}

		// The scene change check runs before this, so label polling goes on while the panel is
		// being reset.
		CAsGetNowPlayerStatusAll pPlayer = CMonoSingleton<CParamManager>.Instance.m_PlayerParam.GetPlayerParam();
		
		// プレイヤーの情報がなかったら戻る
		if ( pPlayer == null )
		{
			return;
		}
		
		
		// 試作ゲイン所持数取得
		if ( m_StarNum != CMonoSingleton<CParamManager>.Instance.m_PlayerParam.GetAllStarStoneNum() )
		{
			m_StarNum = CMonoSingleton<CParamManager>.Instance.m_PlayerParam.GetAllStarStoneNum();
			m_StarLabel.text = string.Format("{0:D3}", m_StarNum );
			m_MinStarLabel.text = string.Format("{0:D3}", m_StarNum );
		}
		
		if ( m_CoinNum != pPlayer.coin_num )
		{
			m_CoinNum = pPlayer.coin_num;
			m_CoinLabel.text = string.Format("{0:D3}",m_CoinNum);
		}
	}

	// 待機アニメ開始
	public void PlayWaitAnim()
	{
		AnimatorStateInfo state = m_Anim.GetCurrentAnimatorStateInfo(0);
		
		// Same exclusion as in the character panel: states that are already waiting or leaving are
		// not restarted.
		if(!state.IsName("PlayerStatusInWait") && !state.IsName("PlayerStatusOut") && !state.IsName("PlayerStatusOutWait"))
		{
			m_Anim.Play("PlayerStatusInWait");
			m_bFrame = true;
		}
	}
	
	// Normal表示
	public void SetNow()
	{
		// プレイヤーの情報取得
		CAsGetNowPlayerStatusAll pPlayer = CMonoSingleton<CParamManager>.Instance.m_PlayerParam.GetPlayerParam();
		
		// プレイヤーの情報がなかったら戻る
		if ( pPlayer == null )
		{
			return;
		}
		
		m_Title = CMonoSingleton<CParamManager>.Instance.m_PlayerParam.GetStreetName();
		m_PlayerName = pPlayer.name;
		m_CoinNum = pPlayer.coin_num;
		
		// 試作ゲイン所持数取得
		m_StarNum = CMonoSingleton<CParamManager>.Instance.m_PlayerParam.GetAllStarStoneNum();
		
		// D3 pads counts to three digits, so 7 stones become "007".
		m_TitleLabel.text = m_Title;
		m_NameLabel.text = m_PlayerName;
		m_StarLabel.text = string.Format("{0:D3}",m_StarNum);
		m_CoinLabel.text = string.Format("{0:D3}",m_CoinNum);
		
		// 選択時の表示
		m_MinNameLabel.text = m_PlayerName;
		m_MinStarLabel.text = string.Format("{0:D3}",m_StarNum);
	}

	/// <summary>
	/// クリックが可能か設定
	/// </summary>
	/// <param name="a_Active">If set to <c>true</c> active.</param>
	public void SetClickActive( bool a_Active )
	{
		m_bClick = a_Active;

		if ( m_NonUseObj != null )
		{
			m_NonUseObj.SetActive(!m_bClick);
		}
	}

	/// <summary>
	/// 枠がクリックされた時
	/// </summary>
	public void OnFrameClick()
	{
		if ( m_bClick == false )
		{
			return;
		}
		
		// Blocks expanding this panel while the character status panel is expanded.
		if ( CMonoSingleton<CIdoleStatus>.Instance != null )
		{
			if ( CMonoSingleton<CIdoleStatus>.Instance.click == true )
			{
				return;
			}
		}

		if ( m_bFrame == true )
		{
			if( m_Anim == null )
				return;
			
			PlayViewAnimation( true );
			click = true;
		}
	}

	/// <summary>
	/// プロフィール部分がクリックされた時
	/// </summary>
	public void OnViewClick()
	{
		if ( m_bClick == false )
		{
			return;
		}
		
		if ( m_bFrame == false )
		{
			if( m_Anim == null )
				return;
			
			PlayViewAnimation( false );
			click = false;
		}
	}
	
	/// <summary>
	/// プロフィールをクリックされた
	/// </summary>
	public void OnProfileClick()
	{
		if ( m_bClick == false )
		{
			return;
		}
		
		// デリゲートに指示がなかったらエラーログ
		if ( m_Event.Count > 0 ) {
			// As in the character panel, this component is passed as the first parameter of the
			// first delegate, which must have one.
			EventDelegate.Parameter eBlock = m_Event[0].parameters[0];
			eBlock.obj = this;
			EventDelegate.Execute( m_Event );
			
			PlayViewAnimation( false );
		} else {
			Debug.LogError("Not Set PlayerStatus EventDelegate!");
		}
	}

	/// <summary>
	/// ステータスのアニメーション表示
	/// true = イン false = アウト
	/// </summary>
	/// <param name="a_bIn">If set to <c>true</c> a in.</param>
	public void PlayViewAnimation( bool a_bIn )
	{
		if( m_Anim == null )
			return;
		
		if( a_bIn ) 
		{
			m_Anim.Play("PlayerStatusViewIn");
			m_bFrame = false;
		}
		else
		{
			m_Anim.Play("PlayerStatusViewOut");
			m_bFrame = true;
		}
	}
	
	/// <summary>
	/// アニメーション表示
	/// true = イン false = アウト
	/// </summary>
	/// <param name="a_bIn">If set to <c>true</c> a in.</param>
	public void PlayAnimation( bool a_bIn )
	{
		if( m_Anim == null )
			return;
		
		if( a_bIn ) 
		{
			if ( CMonoSingleton<CParamManager>.Instance.m_LocalParam.PlayerStatusIn == false )
			{
				m_Anim.Play("PlayerStatusIn");
				CMonoSingleton<CParamManager>.Instance.m_LocalParam.PlayerStatusIn = true;
			}
		}
		else
		{
			// m_bFrame picks the plain Out for a collapsed panel and AllOut when expanded; both
			// end with the flag reset to collapsed.
			if( m_bFrame )
			{
				m_Anim.Play("PlayerStatusOut");
			}
			else
			{
				m_Anim.Play("PlayerStatusAllOut");
			}
			CMonoSingleton<CParamManager>.Instance.m_LocalParam.PlayerStatusIn = false;
			m_bFrame = true;
		}
	}
	
	/// <summary>
	/// アニメーションが完了しているか？
	/// </summary>
	public bool IsEndAnimation()
	{
		bool bEnd = false;
		// Layer 0 counts as finished once its normalized time reaches 1.
		if ( m_Anim.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f)
		{
			bEnd = true;
		}
		return bEnd;
	}
}
