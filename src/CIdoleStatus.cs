/*
 * Shows the selected character's status panel: name and class sprites, level, an experience bar
 * and two thumbnails taken from a loaded sprite atlas. Thumbnails are set up on every enable; the
 * atlas already loaded is reused when the selected character id matches the one cached in the
 * shared view parameters, and otherwise it is loaded through CResourceManager in a coroutine. The
 * panel has a collapsed frame and an expanded view, tracked by m_bFrame, and a frame click is
 * ignored while the player status panel is expanded. The IdolStatusIn flag keeps the shown state
 * across panel instances.
 */
using UnityEngine;
using System.Collections.Generic;

public class CIdoleStatus : CMonoSingleton<CIdoleStatus>
{
	private const int kIDOL_ID_OFFSET = 1;		 // IDリストのオフセット
	
	public UISprite m_ChrName = null;
	public UISprite m_ClassName = null;
	public UILabel m_LvLabel = null;
	public UILabel m_NextExpLabel = null;
	public UISprite m_FaceThumb = null;
	public UISprite m_IdolThumb = null;
	/// <summary>
	/// True while collapsed to the frame, false while the expanded view is shown.
	/// </summary>
	private bool m_bFrame = true;
	private int m_CharaID;
	private int m_ClassID;
	private int m_ThumbID;
	private int m_Lv;
	private int m_NowExp;
	private int m_NextExp;
	/// <summary>
	/// When false, every click handler returns at once.
	/// </summary>
	private bool m_bClick = true;
	private Animator	m_Anim = null;
	[SerializeField]
	private GameObject  m_NonUseObj = null;
	
	/// <summary>
	/// Set while the view is expanded by a frame click; CPlayerStatus reads it to ignore its own
	/// frame clicks meanwhile.
	/// </summary>
	public bool click = false;
	
	public List<EventDelegate> m_Event = new List<EventDelegate>();
	
	void OnEnable()
	{
		// サムネの表示
		ThumbSetup();
	}
	
	void Start()
	{
		m_Anim = GetComponent<Animator>();

		if ( CMonoSingleton<CParamManager>.Instance.m_LocalParam.IdolStatusIn == true )
		{
			m_Anim.Play( "IdolStatusInWait");
		}

		// ステータスの表示
		ViewStatusSetup();
	}
	
	void Update()
	{
		// While a scene change is flagged this runs every frame, forcing the waiting pose unless
		// the panel is already waiting or leaving.
		if ( CMonoSingleton<CSceneManager>.Instance.GetChangeSceneFlag() == true )
		{
			PlayWaitAnim();
		}
	}

	public void PlayWaitAnim()
	{
		AnimatorStateInfo state = m_Anim.GetCurrentAnimatorStateInfo(0);
		
		// Waiting and outgoing states are left alone, so an out animation is not interrupted.
		if(!state.IsName("IdolStatusInWait") && !state.IsName("IdolStatusOut") && !state.IsName("IdolStatusOutWait"))
		{
			m_Anim.Play("IdolStatusInWait");
			m_bFrame = true;
		}
	}

	/// <summary>
	/// サムネイルの処理セットアップ
	/// </summary>
	private void ThumbSetup()
	{
		// 選択中のアイドルの取得
		CAsGetMyCharacter Idle = CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetSelectIdolParam();
		// 選択中のアイドルが見つからなかったら戻る
		if ( Idle == null )
		{
			return;
		}
		
		m_ThumbID = Idle.mst_2d_assetbundle_id;
		// Zero-based class index, used for the CDefine.IdolClassPrefix table and for the atlas
		// sprite offsets.
		m_ClassID = Idle.mst_class_id - 1;
		
		CLocalParam.CIdolStatusViewParam ViewParam = CMonoSingleton<CParamManager>.Instance.m_LocalParam.GetIdolStatusViewParam();
		if ( ViewParam == null )
		{
			Debug.LogError("[SetNow] IdolStatusViewParam null");
			return;
		}
		// IDの違ったら実行
		if ( ViewParam.m_iSelectIdolMstID != Idle.mst_character_id )
		{
			ViewParam.m_iSelectIdolMstID = Idle.mst_character_id;
			// Loads category 2 for the thumbnail id; the id is cached first, so this branch runs
			// only for a newly selected character.
			StartCoroutine(EnumLoad(2,m_ThumbID));
		}
		else
		{
			// Same character as before: the atlas from the earlier load is reused through the
			// stored load index.
			SetupTexture();
		}
	}

	/// <summary>
	/// ステータスの処理セットアップ
	/// </summary>
	private void ViewStatusSetup()
	{
		// 選択中のアイドルの取得
		CAsGetMyCharacter Idle = CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetSelectIdolParam();
		// 選択中のアイドルが見つからなかったら戻る
		if ( Idle == null )
		{
			return;
		}
		
		// Zero-based here: character id 5 gives the sprite "tex_07common_04_01".
		m_CharaID = Idle.mst_character_id - 1;
		m_Lv = Idle.level;
		m_NowExp = Idle.experience;
		m_NextExp = Idle.next_level_experience;
		
		// 名前の画像設定
		if ( m_ChrName.atlas != null )
		{
            string sID = string.Format("{0:D2}",m_CharaID);
			m_ChrName.spriteName = "tex_07common_" + sID + "_01";
			m_ChrName.MakePixelPerfect();
		}
		else
		{
			Debug.LogError("[CIdolStatus] atlas null error");
		}
		
		string sClass = string.Format("{0:D2}",Idle.mst_class_id);
		// For example, class id 2 gives "tex_07common_02Class" followed by IdolClassPrefix[1] and
		// "_01".
		m_ClassName.spriteName = "tex_07common_" + sClass + "Class" + CDefine.IdolClassPrefix[m_ClassID] + "_01";
		
		m_LvLabel.text = string.Format("{0:D2}",m_Lv);
		m_NextExpLabel.text = m_NextExp.ToString();
		
		// The bar spans the current level: 30 earned and 70 still needed give 30/100 = 0.3.
		int iMaxExp = m_NowExp + m_NextExp;
		float progress = 1.0f/(float)iMaxExp;
		float Ex = progress * (float)m_NowExp;
		gameObject.GetComponent<UIProgressBar>().value = Ex;
	}
	
	public void SetNow()
	{
		// サムネの表示
		ThumbSetup();

		// ステータスの表示
		ViewStatusSetup();
	}
	
	// テクスチャ読み込み
	// a_Category	種別
	// a_ID			ID
	private System.Collections.IEnumerator EnumLoad( int a_Category, int a_ID )
	{
		int LoadIndex = 0;
		CResourceManager	Res = CMonoSingleton<CResourceManager>.Instance;
		LoadIndex = Res.Load( a_Category, a_ID );
		
		// ロードインデックス保存
		CParamManager.Instance.m_LocalParam.GetIdolStatusViewParam().m_iLoadIdx = LoadIndex;
		
		while( !Res.IsLoadEnd( LoadIndex ) )
		{
			// Waits one frame per check until the load finishes.
			yield return 0;
		}
		
		SetupTexture();
	}

	/// <summary>
	/// テクスチャの貼り付け
	/// </summary>
	private void SetupTexture()
	{
		// ロードインデックス取得
		int LoadIdx = CParamManager.Instance.m_LocalParam.GetIdolStatusViewParam().m_iLoadIdx;
		// 正常なロードインデックスの場合
		if ( LoadIdx > -1 )
		{
			// ロードしたデータを格納
			Object	wObj = CResourceManager.Instance.GetData(LoadIdx);
			GameObject pobj = wObj as GameObject;
			List<UISpriteData> pList = pobj.GetComponent<UIAtlas>().spriteList;
			
			m_IdolThumb.atlas = pobj.GetComponent<UIAtlas>();
			m_FaceThumb.atlas = pobj.GetComponent<UIAtlas>();
			
			// Idolのサムネ表示
			m_IdolThumb.spriteName = pList[(0 + m_ClassID)].name;
			m_FaceThumb.spriteName = pList[(3 + m_ClassID)].name;
		}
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
			// The blocker object is shown while clicks are disabled.
			m_NonUseObj.SetActive(!m_bClick);
		}
	}
	
	/// <summary>
	/// 枠がクリックされた時
	/// </summary>
	public void OnFrameClick()
	{
		Debug.Log("OnFrameClick");
		if ( m_bClick == false )
		{
			return;
		}
		
		if ( CMonoSingleton<CPlayerStatus>.Instance != null )
		{
			if ( CMonoSingleton<CPlayerStatus>.Instance.click == true )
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
		Debug.Log("OnViewClick");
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
	/// アイドル選択クリックされた
	/// </summary>
	public void OnIdoleSelectClick()
	{
		if ( m_bClick == false )
		{
			return;
		}
		
		// デリゲートに指示がなかったらエラーログ
		if ( m_Event.Count > 0 ) {
			// The first parameter of the first delegate receives this component before all
			// delegates run, so that delegate must have at least one parameter.
			EventDelegate.Parameter eBlock = m_Event[0].parameters[0];
			eBlock.obj = this;
			EventDelegate.Execute( m_Event );
			
			// Collapses the view after the handlers have run.
			PlayViewAnimation( false );
		} else {
			Debug.LogError("Not Set IdolStatus EventDelegate!");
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
			m_Anim.Play("IdolStatusViewIn");
			m_bFrame = false;
		}
		else
		{
			m_Anim.Play("IdolStatusViewOut");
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
		{
			return;
		}
		
		if( a_bIn ) 
		{
			if ( CMonoSingleton<CParamManager>.Instance.m_LocalParam.IdolStatusIn == false )
			{
				m_Anim.Play("IdolStatusIn");
				CMonoSingleton<CParamManager>.Instance.m_LocalParam.IdolStatusIn = true;
			}
		}
		else
		{
			// An expanded view leaves with the AllOut animation; either way the panel ends up
			// collapsed.
			if( m_bFrame )
			{
				m_Anim.Play("IdolStatusOut");
			}
			else
			{
				m_Anim.Play("IdolStatusAllOut");
			}
			m_bFrame = true;
			CMonoSingleton<CParamManager>.Instance.m_LocalParam.IdolStatusIn = false;
		}
	}
	
	/// <summary>
	/// アニメーションが完了しているか？
	/// </summary>
	public bool IsEndAnimation()
	{
		bool bEnd = false;
		
		if ( m_Anim != null )
		{
			// True once layer 0's current state has played through; with no Animator it logs an
			// error and returns false.
			if ( m_Anim.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f)
			{
				bEnd = true;
			}
		}
		else
		{
			Debug.LogError("[CIdoleStatus::IsEndAnimation] m_Anim null Error");
		}
		return bEnd;
	}
}
