/*
 * Runs a login-bonus panel as a per-frame state machine. Setup stores the bonus data and atlas
 * lists. Play moves the panel out of idle, and Update then rebuilds the day icons and stamps
 * through Create and plays the entry animation. It marks the earlier days, stamps today, and shows
 * today's reward in m_Dialog through StartDialog. When login_day is 7 and a complete item exists,
 * Update plays the complete animations and shows a second dialog. It then releases the dialog
 * copy, plays the exit animation and returns to idle.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//_____ CLoginBonusPanel Class ________________________________________________________
/**
	@brief	ログインボーナス
*/
public class CLoginBonusPanel : MonoBehaviour
{

#region enum
	/**
		@brief	進行状況
	*/
	private enum ePROG
	{
		/// <summary>
		/// Update advances with m_Progress++, so these members must stay in this order. eINIT is
		/// the idle state that Play leaves and eEND returns to.
		/// </summary>
		eINIT = 0,
		eSTART,
		eANIM_CREATE,
		eANIM,
		eSTAMP,
		eGET,
		eCOMP_CHECK,
		eCOMP,
		eCOMP_END,
		eCOMP_GET,
		eEND,
		eMAX,
	}
#endregion enum

#region serialize
	/// <summary>
	/// Panel animator, read by PlayAnimation and IsEndAnimation.
	/// </summary>
	[SerializeField] private Animator	m_Animator		= null;
#endregion serialize

#region property
	/// <summary>
	/// Stays false until PlayAnimation first plays a clip; until then IsEndAnimation reports
	/// finished without reading the animator.
	/// </summary>
	private bool							m_bPlayInit		= false;
	/// <summary>
	/// Direction of the last played panel animation; PlayAnimation ignores a request for the same
	/// direction.
	/// </summary>
	private bool							m_bVisible		= false;
	public CLoginBonusDialog				m_Dialog		= null;

	public UISprite							m_Title			= null;
	public UISprite							m_TitleEffect	= null;
	public UISprite							m_BaseUpper		= null;

	public GameObject						m_BasePartsNormal	= null;
	public GameObject						m_BasePartsSpecial	= null;

	public UISprite							m_SpecialName	= null;
	public GameObject						m_CompleteInfo	= null;

	public UILabel							m_NameComp		= null;
	public CIconItem						m_IconBaseItem	= null;
	public CIconCoin						m_IconBaseCoin	= null;
	public CIconCostume						m_IconBaseCostume	= null;
	public CIconCostumeExpItem				m_IconBaseExp	= null;

	/// <summary>
	/// One slot per day; Create builds one icon and one stamp under each slot's "Base" child, and
	/// Update addresses a day's slot as login_day-1.
	/// </summary>
	public List<GameObject>					m_IconRoot		= null;

	public GameObject						m_IconCompRoot	= null;
	/// <summary>
	/// Complete-bonus icon built by Create and destroyed on the next Create.
	/// </summary>
	private GameObject						m_IconComp		= null;

	public CLoginBonusStamp					m_StampBase		= null;
	public CLoginBonusStamp					m_StampBaseSpecial		= null;

	/// <summary>
	/// Created day icons, kept so the next Create can destroy them.
	/// </summary>
	private List<GameObject>				m_Icon			= new List<GameObject>();
	/// <summary>
	/// Stamps in slot order; Update indexes them by login_day-1.
	/// </summary>
	private List<CLoginBonusStamp>			m_Stamp			= new List<CLoginBonusStamp>();
	/// <summary>
	/// Copy of a slot shown inside the dialog; ReleaseDialog destroys it.
	/// </summary>
	private GameObject						m_IconDailog	= null;

	private ePROG							m_Progress		= ePROG.eINIT;

	private CAsLoginBonusData				m_LoginBonusData = null;

	/// <summary>
	/// Parallel to m_ThumAtlasNum: the atlas at index ii belongs to the number at index ii.
	/// </summary>
	private List<UIAtlas>					m_ThumAtlas = null;
	private List<int>						m_ThumAtlasNum = null;

	/// <summary>
	/// Handle of the current voice, or -1 when none has been played yet; checked before Stop.
	/// </summary>
	private int								m_iVoiceHandle = -1;
#endregion property


#region function
	/**
		@brief	Start
	*/
	private void Start()
	{
		m_Progress	= ePROG.eINIT;
		m_Icon.Clear();
		m_Stamp.Clear();
	}

	/**
		@brief	更新
	*/
	private void Update()
	{
		switch( m_Progress ){
		case ePROG.eINIT:
			break;
		case ePROG.eSTART:			// 開始
			Create();
			m_Progress++;
			break;
		case ePROG.eANIM_CREATE:
			PlayAnimation( true );
			m_Progress++;
			break;
		case ePROG.eANIM:
			for( int ii = 0; ii < m_Stamp.Count; ii++ ){
				// Only days before today get the wait clip; with login_day 3, stamps 0 and 1 wait
				// and stamp 2 is stamped in eSTAMP.
				if( ii < m_LoginBonusData.login_day-1 ){
					m_Stamp[ii].PlayAnimation( CLoginBonusStamp.eANIM.eWAIT );
				}
			}
			m_Progress++;
			break;
		case ePROG.eSTAMP:
			// IsEndAnimation() returns true once the clip is finished, so this waits for the
			// panel's entry animation to end.
			if( IsEndAnimation() == false ) break;
			m_Stamp[ m_LoginBonusData.login_day-1 ].PlayAnimation( CLoginBonusStamp.eANIM.eSTAMP );
			m_Progress++;
			break;
		case ePROG.eGET:
			if( m_Stamp[ m_LoginBonusData.login_day-1 ].IsEndAnimation() == false ) break;
			// The int overload of Random.Range excludes its upper bound, so iVoice is 0, 1 or 2
			// and one of three consecutive voice ids is played.
			int iVoice = UnityEngine.Random.Range(0,3);
			m_iVoiceHandle = CMonoSingleton< CSoundManager >.Instance.Play( CSoundManager.eSoundType.eST_VOICE, 9, 1157+iVoice );
			// The dialog shows a clone of today's whole slot, and StartDialog hides the stamp
			// inside the clone.
			StartDialog( m_IconRoot[m_LoginBonusData.login_day-1], m_LoginBonusData.login_bonus_item[m_LoginBonusData.login_day-1] );
			m_Progress++;
			break;
		case ePROG.eCOMP_CHECK:
			if( m_Dialog.IsEnd() == false ) break;
			if( m_iVoiceHandle != -1 ){
				CMonoSingleton< CSoundManager >.Instance.Stop( CSoundManager.eSoundType.eST_VOICE, m_iVoiceHandle );
			}
			// The complete steps run only on day 7 with a complete item; otherwise the panel jumps
			// straight to eEND.
			if( ( m_LoginBonusData.complete_item != null ) &&
				( m_LoginBonusData.login_day == 7 )
			){
				m_Animator.Play("LoginBonusMainComplete");
				m_Progress++;
			}else{
				m_Progress = ePROG.eEND;
			}
			break;
		case ePROG.eCOMP:
			if( IsEndAnimation() == false ) break;
			m_Animator.Play("LoginBonusMainCompleteEnd");
			m_Progress++;
			break;
		case ePROG.eCOMP_END:
			if( IsEndAnimation() == false ) break;
			// login_bonus_type 1 picks one complete voice; any other value picks the other.
			if( m_LoginBonusData.login_bonus_type == 1 ){
				m_iVoiceHandle = CMonoSingleton< CSoundManager >.Instance.Play( CSoundManager.eSoundType.eST_VOICE, 9, 1160 );
			}else{
				m_iVoiceHandle = CMonoSingleton< CSoundManager >.Instance.Play( CSoundManager.eSoundType.eST_VOICE, 9, 1161 );
			}
			StartDialog( m_IconCompRoot, m_LoginBonusData.complete_item, true );
			m_Progress++;
			break;
		case ePROG.eCOMP_GET:
			if( m_Dialog.IsEnd() == false ) break;
			if( m_iVoiceHandle != -1 ){
				CMonoSingleton< CSoundManager >.Instance.Stop( CSoundManager.eSoundType.eST_VOICE, m_iVoiceHandle );
			}
			m_Progress++;
			break;
		case ePROG.eEND:
			// The panel goes idle at once, so IsPlay turns false while the exit animation is still
			// playing.
			ReleaseDialog();
			PlayAnimation( false );
			m_Progress = ePROG.eINIT;
			break;
		}
	}

	/// <summary>
	/// Keeps the given references; it must be called before Play, since Create and Update read
	/// m_LoginBonusData.
	/// </summary>
	public void Setup( CAsLoginBonusData a_Param, List<UIAtlas> a_Atlas, List<int> a_AtlasNum )
	{
		m_LoginBonusData = a_Param;
		m_ThumAtlas = a_Atlas;
		m_ThumAtlasNum = a_AtlasNum;
	}

	/**
		@brief	生成
	*/
	public void Create()
	{
		if( m_LoginBonusData == null ){
			Debug.LogError( "[CLoginBonus::Create()] m_LoginBonusData == null" );
			return;
		}

		GameObject Icon = null;
		CLoginBonusStamp Stamp = null;

		// Removes the icons and stamps left from an earlier run before building new ones.
		for( int ii = 0; ii < m_Icon.Count; ii++ ){
			if( m_Icon[ii] != null ){
				// Destroy takes effect only after the current frame, so detaching first removes
				// the old object from the slot's hierarchy right away.
				m_Icon[ii].transform.parent = null;
				GameObject.Destroy( m_Icon[ii] );
			}
		}
		m_Icon.Clear();
		for( int ii = 0; ii < m_Stamp.Count; ii++ ){
			if( m_Stamp[ii] != null ){
				m_Stamp[ii].gameObject.transform.parent = null;
				GameObject.Destroy( m_Stamp[ii].gameObject );
			}
		}
		m_Stamp.Clear();
		if( m_IconComp != null ){
			m_IconComp.transform.parent = null;
			GameObject.Destroy( m_IconComp );
			m_IconComp = null;
		}

		// The data holds 0–255 channels and Color takes 0–1, e.g. 255, 128, 0 becomes 1.0, about
		// 0.502, 0.0.
		m_BaseUpper.color = new Color( m_LoginBonusData.color_red/255.0f, m_LoginBonusData.color_green/255.0f, m_LoginBonusData.color_blue/255.0f );

		if( m_LoginBonusData.special_flag == 1 ){
			m_Title.spriteName = "tex_27login_title_05";
			m_Title.MakePixelPerfect();
			m_TitleEffect.spriteName = "tex_27login_title_06";
			m_TitleEffect.MakePixelPerfect();

			m_BasePartsSpecial.SetActive( true );
			m_SpecialName.gameObject.SetActive( true );

			// Looks for the atlas whose number equals resource_id. If none matches, the name
			// sprite keeps its current atlas; if several match, the last one wins.
			for( int ii = 0; ii < m_ThumAtlasNum.Count; ii++ ){
				if( m_LoginBonusData.resource_id == m_ThumAtlasNum[ii] ){
					m_SpecialName.atlas	= m_ThumAtlas[ii];
					m_SpecialName.spriteName = m_LoginBonusData.sprite_name;
				}
			}
		}else{
			m_BasePartsNormal.SetActive( true );
			m_SpecialName.gameObject.SetActive( false );
		}

		if( m_LoginBonusData.complete_item != null ){
			m_NameComp.text = m_LoginBonusData.complete_item.name + "をゲット！";

			m_IconComp				= CreateIcon( m_LoginBonusData.complete_item );
			m_IconComp.name			= "Icon";
			m_IconComp.transform.parent = GameObjectExtensions.FindDeep( m_IconCompRoot, "Base", true ).transform;
			m_IconComp.transform.localPosition	= new Vector3( 0.0f, 0.0f, 0.0f );
			m_IconComp.transform.localScale		= new Vector3( 1.0f, 1.0f, 1.0f );
			m_IconComp.SetActive( true );
		}else{
			m_CompleteInfo.SetActive( false );
		}

		// login_bonus_item is indexed with the same ii, so it needs at least as many entries as
		// m_IconRoot.
		for( int ii = 0; ii < m_IconRoot.Count; ii++ ){
			Icon				= CreateIcon( m_LoginBonusData.login_bonus_item[ii] );
			// CreateIcon returns null for unhandled types or missing wear data; that slot then
			// gets a stamp but no icon.
			if( Icon != null ){

				Icon.name			= "Icon";
				Icon.transform.parent = GameObjectExtensions.FindDeep( m_IconRoot[ii], "Base", true ).transform;
				Icon.transform.localPosition	= new Vector3( 0.0f, 0.0f, 0.0f );
				Icon.transform.localScale		= new Vector3( 1.0f, 1.0f, 1.0f );
				Icon.SetActive( true );

				m_Icon.Add( Icon );
			}

			if( m_LoginBonusData.special_flag == 1 ){
				Stamp	= GameObject.Instantiate( m_StampBaseSpecial ) as CLoginBonusStamp;
			}else{
				Stamp	= GameObject.Instantiate( m_StampBase ) as CLoginBonusStamp;
			}
			if( Stamp != null ){
				Stamp.gameObject.name			= "Stamp";
				Stamp.gameObject.transform.parent = GameObjectExtensions.FindDeep( m_IconRoot[ii], "Base", true ).transform;
				Stamp.gameObject.transform.localPosition	= new Vector3( 0.0f, 0.0f, 0.0f );
				Stamp.gameObject.transform.localScale		= new Vector3( 1.0f, 1.0f, 1.0f );
				Stamp.gameObject.SetActive( true );

				m_Stamp.Add( Stamp );
			}
		}

	}

	/**
		@brief	アイコン生成
	*/
	private GameObject CreateIcon( CAsGetBonusItem a_Param )
	{
		// Clones the template icon that matches the reward's production type and fills it from
		// a_Param. It returns null for any other type.
		GameObject		Icon = null;

		CAsGetBonusItem Param = a_Param;
		CIconBase.stCreateIconData IconData = new CIconBase.stCreateIconData();

		CMstWear.CMstWearData MstWearData = null;

		IconData.mst_reward_type_id				= Param.mst_reward_type_id;
		IconData.obj_id							= Param.obj_id;
		IconData.num							= Param.num;

		IconData.resource_id					= Param.resource_id;
		IconData.sprite_name					= Param.sprite_name;
		IconData.mst_wear_color_id				= Param.mst_wear_color_id;

		switch( (CDefine.eITEM_ICON_TYPE)Param.mst_reward_production_type_id ){
		case CDefine.eITEM_ICON_TYPE.eCOSTUME_STRENGTH:
		case CDefine.eITEM_ICON_TYPE.eCOSTUME:
			MstWearData = CMonoSingleton< CTableManager >.Instance.m_MstWear.GetMstWearData( IconData.obj_id );
			if( MstWearData != null ){
				// Wear part id 1 uses the costume-exp template; every other part uses the costume
				// template.
				if( CMonoSingleton< CTableManager >.Instance.m_MstWear.GetMstWearData( IconData.obj_id ).mst_wear_part_id == 1 ){
					Icon = GameObject.Instantiate( m_IconBaseExp.gameObject ) as GameObject;
					CIconCostumeExpItem CosExp = Icon.GetComponent<CIconCostumeExpItem>();
					IconData.mst_wear_data = CMonoSingleton< CTableManager >.Instance.m_MstWear.GetMstWearData( IconData.obj_id );
					CosExp.Create( IconData );
				}else{
					Icon = GameObject.Instantiate( m_IconBaseCostume.gameObject ) as GameObject;
					CIconCostume Cos = Icon.GetComponent<CIconCostume>();
					IconData.mst_wear_data = CMonoSingleton< CTableManager >.Instance.m_MstWear.GetMstWearData( IconData.obj_id );
					Cos.Create( IconData );
				}
			}else{
				Debug.LogError( "[CLoginBonus::CreateIcon()] CMstWear.CMstWearData == null" );
			}
			break;
		case CDefine.eITEM_ICON_TYPE.eCOIN:
			Icon = GameObject.Instantiate( m_IconBaseCoin.gameObject ) as GameObject;
			CIconCoin Coin = Icon.GetComponent<CIconCoin>();
			Coin.Create( IconData );
			break;
		case CDefine.eITEM_ICON_TYPE.eITEM:
			Icon = GameObject.Instantiate( m_IconBaseItem.gameObject ) as GameObject;
			CIconItem Item = Icon.GetComponent<CIconItem>();
			Item.Create( IconData );
			break;
		}

		return Icon;
	}

	/**
		@brief	アイコン表示開始
	*/
	private void StartDialog( GameObject a_Icon, CAsGetBonusItem a_Param, bool a_bComplete = false )
	{
		// Releases the previous copy first, so the dialog holds at most one icon.
		ReleaseDialog();
		// アイコン拡縮表示
		m_IconDailog			= GameObject.Instantiate( a_Icon ) as GameObject;
		m_IconDailog.name			= "Icon";
		m_IconDailog.transform.parent = GameObjectExtensions.FindDeep( m_Dialog.m_IconRoot, "Base", true ).transform;
		m_IconDailog.transform.localPosition	= new Vector3( 0.0f, 0.0f, 0.0f );
		m_IconDailog.transform.localScale		= new Vector3( 1.0f, 1.0f, 1.0f );
		// The complete root may have no "Stamp" child, hence the null check.
		GameObject Stamp = GameObjectExtensions.FindDeep( m_IconDailog, "Stamp", true ) as GameObject;
		if( Stamp != null ){
			GameObjectExtensions.FindDeep( m_IconDailog, "Stamp", true ).SetActive( false );
		}
		m_IconDailog.SetActive( true );

		if( a_bComplete ){
			m_Dialog.m_LabelName.text = "コンプリートボーナス！\n"+a_Param.name + "を取得しました。";
			m_Dialog.m_LabelInfo.text = "※コンプリートボーナスは\nプレゼントボックスに送られます。";
		}else{
			m_Dialog.m_LabelName.text = "ログインボーナス！\n"+a_Param.name + "を取得しました。";
			m_Dialog.m_LabelInfo.text = "※ログインボーナスは\nプレゼントボックスに送られます。";
		}
		// Update polls m_Dialog.IsEnd() to know when the player has closed it.
		m_Dialog.PlayAnimation( true );
	}

	/**
		@brief	破棄
	*/
	public void ReleaseDialog()
	{
		if( m_IconDailog != null ){
			m_IconDailog.transform.parent = null;
			// DestroyImmediate removes the copy right away, so a following StartDialog never finds
			// two icons under the dialog's Base.
			GameObject.DestroyImmediate( m_IconDailog );
			m_IconDailog = null;
		}
	}

	/**
		@brief	再生
	*/
	public void Play()
	{
		// Requests are ignored while a sequence is running.
		if( m_Progress != ePROG.eINIT ){
			return;
		}
		m_Progress = ePROG.eSTART;
	}

	/**
		@brief	再生チェック
	*/
	public bool IsPlay()
	{
		return ( m_Progress != ePROG.eINIT );
	}

	/**
		@brief	アニメーション
	*/
	public void PlayAnimation( bool a_bIn )
	{
		// A null animator leaves m_bVisible and m_bPlayInit unchanged.
		if( m_bVisible == a_bIn ) return;
		if( m_Animator == null ) return;

		if( a_bIn ){
			m_Animator.Play( "LoginBonusMainIn" );
		}else{
			m_Animator.Play( "LoginBonusMainOut" );
		}

		m_bVisible		= a_bIn;
		m_bPlayInit		= true;
	}

	/**
		@brief	アニメーション終了チェック
	*/
	public bool IsEndAnimation()
	{
		if( m_bPlayInit == false ) return true;

		bool bRet = false;
		// Checks layer 0 only; normalizedTime counts completed passes, so a value of 1 or more
		// means the current state has played through at least once.
		if( m_Animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1 ){
			bRet = true;
		}
		return bRet;
	}

	/// <summary>
	/// The sound plays only for index 0; every call plays the complete clip on stamp a_iNum.
	/// </summary>
	public void PlayStampComplete( int a_iNum )
	{
		if( a_iNum == 0 ){
			CMonoSingleton< CSoundManager >.Instance.Play( CSoundManager.eSoundType.eST_SE, 7, 14, false );
		}
		m_Stamp[a_iNum].PlayAnimation( CLoginBonusStamp.eANIM.eCOMPLETE );
	}

	public void PlayStampCompleteEnd()
	{
		// Stamp index 3 gets the complete-end clip and every other stamp gets the off variant.
		for( int ii = 0; ii < m_Stamp.Count; ii++ ){
			if( ii == 3 ){
				m_Stamp[ii].PlayAnimation( CLoginBonusStamp.eANIM.eCOMPLETE_END );
			}else{
				m_Stamp[ii].PlayAnimation( CLoginBonusStamp.eANIM.eCOMPLETE_END_OFF );
			}
		}
	}

	public void PlayStartSound()
	{
		CMonoSingleton< CSoundManager >.Instance.Play( CSoundManager.eSoundType.eST_SE, 8,12 );
	}

	public void PlayEndSound()
	{
		CMonoSingleton< CSoundManager >.Instance.Play( CSoundManager.eSoundType.eST_SE, 8,13 );
	}

#endregion function
}
