/*
 * Drives a costume-change window for one slot of the selected idol. SetNow has to run first: it
 * filters the thumbnail list to the parts allowed for m_CosSceneType, restores the saved sort
 * order, and fills the previous-costume panel with the equipped item's stats. Icon clicks and
 * drops pass through CheckPreview and are queued in m_SelectIcon. Each frame, Update drains that
 * queue into the preview and the comparison labels, then steps the decide state machine that
 * OnDecideClick starts; that machine can show confirmation popups before it sends the wear-set
 * request through CCostumeNetwork. Exit writes the sort order back to save data and releases
 * cloned drag items.
 */
using System.Collections.Generic;
using UnityEngine;
using JsonFx.Json;

/// <summary>
/// 衣装選択画面
/// </summary>
public class CCostumeSelect : CWindowBase
{
	/// <summary>
	/// 決定処理
	/// </summary>
	private enum eDECIDE_PROG
	{
		/// <summary>
		/// The values are used as raw ints. DecideMode casts m_iSubProgress to this type, assigns
		/// 2, 3 and 5 directly, and also advances it with ++, so reordering or inserting members
		/// changes which step those numbers reach.
		/// </summary>
		eCHECK,
		ePOPUP,
		ePOPUP2,
		eNETWORK,
		eNETWORK_WAIT,
		eEND,
	}

	/// <summary>
	/// 情報表示状態
	/// </summary>
	private enum eVIEW_STATUS
	{
		/// <summary>
		/// Member order fixes the index into m_iPrevValue, m_iNextValue and the label, arrow and
		/// cursor lists: dance 0, song 1, rhythm 2, influence 3. eMAX (4) sizes both value arrays.
		/// </summary>
		eDANCE,
		eSONG,
		eRHYTHUM,
		eINFLUENCE,

		eMAX
	}
	/// <summary>
	/// メインのプレビュー
	/// </summary>
	[SerializeField] private CCostume	m_CostumeMain;
	/// <summary>
	/// 衣装のアイコンリスト
	/// </summary>
	[SerializeField] private CCostumeThumbList	m_CostumeThumbList;
	/// <summary>
	/// ScrollView
	/// </summary>
	[SerializeField] private UIScrollView		m_ScrollView;
	/// <summary>
	/// セットのネームラベル
	/// </summary>
	[SerializeField] private UILabel			m_SetNameLabel;
	/// <summary>
	/// カテゴリーのネーム
	/// </summary>
	[SerializeField] private UISprite			m_SelectTitle;
	/// <summary>
	/// 前の衣装名ラベル
	/// </summary>
	[SerializeField] private UILabel			m_PrevNameLabel;
	/// <summary>
	/// 選択している衣装名ラベル
	/// </summary>
	[SerializeField] private UILabel			m_NextNameLabel;
	/// <summary>
	/// 前の衣装属性アイコン
	/// </summary>
	[SerializeField] private UISprite			m_PrevGenreIcon;
	/// <summary>
	/// 選択している衣装のジャンルアイコン
	/// </summary>
	[SerializeField] private UISprite			m_NextGenreIcon;
	/// <summary>
	/// 前の衣装値ラベル
	/// </summary>
	[SerializeField] private List< UILabel >	m_PrevValueLabel;
	/// <summary>
	/// 選択している衣装の値ラベル
	/// </summary>
	[SerializeField] private List< UILabel >	m_NextValueLabel;
	/// <summary>
	/// 上下の矢印スプライト
	/// </summary>
	[SerializeField] private List< UISprite >	m_UpDownArrow;
	/// <summary>
	/// 数値の上下のスプライト
	/// </summary>
	[SerializeField] private List< UISprite >	m_UpDownCursor;
	/// <summary>
	/// 前の衣装のスキル
	/// </summary>
	[SerializeField] private UILabel			m_PrevSkillLabel;
	/// <summary>
	/// 選択している衣装のスキル
	/// </summary>
	[SerializeField] private UILabel			m_NextSkillLabel;
	/// <summary>
	/// ポップアップウインドウ
	/// </summary>
	[SerializeField] private CPopup				m_PopupWindow;
	/// <summary>
	/// 保持上限の表示
	/// </summary>
	[SerializeField] private List< GameObject >	m_ShelfInfo;
	//外部から受け取るパラメータ
	/// <summary>
	/// どの衣装シーンに入っているか
	/// </summary>
	[HideInInspector] public int				m_CosSceneType;

	/// <summary>
	/// Icons accepted by CheckPreview wait here until UpdatePreview can run. Only the last one is
	/// previewed and then the whole list is cleared, so several clicks during one preview load
	/// collapse into a single preview.
	/// </summary>
	private List< CCostumeIcon >	m_SelectIcon	= new List< CCostumeIcon >();
	/// <summary>
	/// Set by CheckPreview when the chosen item replaces a full-body item and another part has to
	/// be found to go with it. DecideMode reads it to ask about moving that item. It is reset to
	/// null at the start of every CheckPreview and at the end of SetNow.
	/// </summary>
	private CAsWear					m_TempWear;
	/// <summary>
	/// Stats of the equipped item (prev) and of the candidate (next), indexed by eVIEW_STATUS.
	/// ChangeUpDownCursor compares them index by index.
	/// </summary>
	private int[]					m_iPrevValue	= new int[ (int)eVIEW_STATUS.eMAX ];
	private int[]					m_iNextValue	= new int[ (int)eVIEW_STATUS.eMAX ];

	/// <summary>
	/// Handle of the last click sound, or -1 before any has played. IconClickCheck stops the old
	/// handle before playing a new one, so rapid clicks don't stack the effect.
	/// </summary>
	private int						m_iClickSeHandle	= -1;
	// 決定処理用
	private int						m_iSubProgress	= 0;
	/// <summary>
	/// Set by OnDecideClick. While it is true, DecideMode advances m_iSubProgress on each frame;
	/// the eEND step clears it together with the step counter.
	/// </summary>
	private bool					m_bDecideMode	= false;
	// 衣装変更用
	private int						m_MainProgress	= 0;
	/// <summary>
	/// Captured in the eCHECK step and sent in the eNETWORK step. The wear id stays "0" when no
	/// icon is selected or the selected icon has no wear.
	/// </summary>
	private int						m_iWearSetNum	= 0;
	private string					m_sUsrWearID	= "0";
	/// <summary>
	/// When true, the eEND step stays on this screen instead of calling TouchBackButton. It is set
	/// by a NO answer or by network status codes.
	/// </summary>
	private bool					m_bWearCancel	= false;

	/// <summary>
	/// 初期設定
	/// </summary>
	public void SetNow()
	{
		// Rebuilds the icon list and both stat panels from m_CosSceneType, which the caller sets
		// beforehand. Values 1 to 4 choose the part filter, the title sprite, the saved sort array
		// and the slot index into usr_wear_id_list; any other value matches no case in those
		// switches. The prev values are zeroed first so that a slot with nothing equipped shows
		// zeros.
		m_PrevSkillLabel.text	= string.Empty;
		for( int i = 0; i < 4; i++ )
		{
			m_iPrevValue[ i ]				= 0;
			m_PrevValueLabel[ i ].text		= m_iPrevValue[ i ].ToString();
		}

		//タイトル設定
		SelectTitleSetup();

		// The preview receives the same scene type so that it changes the matching slot.
		m_CostumeMain.m_IdolPreview.m_ChangeCosType	= m_CosSceneType;

		//選択しているアイドルの現在の衣装セット番号を取得
		int			WearSetNum		= CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetSelectIdolParam().wear_set_num;

		//衣装セットの情報を取得
		CAsWearSet	SelectWearSet	= CMonoSingleton<CParamManager>.Instance.m_CostumeParam.GetCostumeSetParamFromSetNum( WearSetNum );

		//衣装セットの名前
		m_SetNameLabel.text	= "【" + SelectWearSet.name + "】";

		// Only scene types 3 and 4 allow an empty slot. For those, the list gets a remove-item
		// icon, label 3 is shown, and an empty slot highlights icon 0 at the start.
		bool	bEquipNone	= false;

		//スロット設定
		if( ( m_CosSceneType == 3 ) || ( m_CosSceneType == 4 ) )
		{
			bEquipNone	= true;
		}

		m_CostumeThumbList.SetIconViewType( CCostumeIcon.eVIEW_TYPE.eCOSTUME );
		//装備を外すアイコンを作成するかのフラグ
		if( ( m_CosSceneType == 3 ) || ( m_CosSceneType == 4 ) )
		{
			m_CostumeThumbList.SetEquipNoneIconCreateFlag( true );
		}
		else
		{
			m_CostumeThumbList.SetEquipNoneIconCreateFlag( false );
		}

		//除外リスト削除
		m_CostumeThumbList.ClearExceptionID();
		//全衣装順番に
		for( int i = 0; i < CMonoSingleton<CParamManager>.Instance.m_CostumeParam.GetCostumeMax(); ++i )
		{
			//衣装取得
			CAsWear		OneCostume	= CMonoSingleton<CParamManager>.Instance.m_CostumeParam.GetCostumeParameter( i );
			bool		except		= false;
			// Filter example: in scene 1 an item with part id 3 or 2 stays in the list, while part
			// id 4 goes on the exception list. In scenes 3 and 4 only part ids 5 to 11 inclusive
			// stay. Any other scene value leaves except false, so nothing is filtered out.
			switch( m_CosSceneType )
			{
			case /*CCostume.eCOS_SCENE_ID.eCOS_TOPS_CHANGE 				*/ 1:
				//トップスと全身じゃない場合は除外対象
				if( ( OneCostume.mst_wear_part_id != /* 3：ボトムス */ 3 ) && 
					( OneCostume.mst_wear_part_id != /* 2：全身 */ 2 ) )
					except = true;
				break;
			case /*CCostume.eCOS_SCENE_ID.eCOS_BOTTOMS_CHANGE 			*/ 2:
				//ボトムスと全身じゃない場合は除外対象
				if( ( OneCostume.mst_wear_part_id != /* 4：トップス */ 4 ) && 
					( OneCostume.mst_wear_part_id != /* 2：全身 */ 2 ) )
					except = true;
				break;
			case /*CCostume.eCOS_SCENE_ID.eCOS_ACC_1_CHANGE 				*/ 3:
				//アクセじゃない場合は除外対象
				if( ( OneCostume.mst_wear_part_id < 5 ) || 
					( OneCostume.mst_wear_part_id > 11 ) )
					except = true;
				break;
			case /*CCostume.eCOS_SCENE_ID.eCOS_ACC_2_CHANGE 				*/ 4:
				//アクセじゃない場合は除外対象
				if( ( OneCostume.mst_wear_part_id < 5 ) || 
					( OneCostume.mst_wear_part_id > 11 ) )
					except = true;
				break;
			}   

			//除外対象なら除外リストに入れる
			if( except )
			{
				m_CostumeThumbList.AddExceptionID( OneCostume.usr_wear_id );
			}
		}

		// User data is loaded from storage before the per-scene sort array is read, so the default
		// indices reflect the last save made by Exit.
		m_CostumeThumbList.ClearDefaultIdx();
		CMonoSingleton<CSaveDataManager>.Instance.Load<CUserParameter>( CSaveDataManager.eDATA_TYPE.eUSER_DATA );
		CUserParameter		gUser	= CMonoSingleton<CSaveDataManager>.Instance.GetData<CUserParameter>( CSaveDataManager.eDATA_TYPE.eUSER_DATA );
		switch( m_CosSceneType )
		{
		case /*CCostume.eCOS_SCENE_ID.eCOS_TOPS_CHANGE 				*/ 1:
			for(int i = 0; i < gUser.cosChangeTopsSort.Length; i++ )
			{
				m_CostumeThumbList.AddDefaultIdx( gUser.cosChangeTopsSort[ i ] );
			}
			break;
		case /*CCostume.eCOS_SCENE_ID.eCOS_BOTTOMS_CHANGE 			*/ 2:
			for(int i = 0; i < gUser.cosChangeBottomsSort.Length; i++ )
			{
				m_CostumeThumbList.AddDefaultIdx( gUser.cosChangeBottomsSort[ i ] );
			}
			break;
		case /*CCostume.eCOS_SCENE_ID.eCOS_ACC_1_CHANGE 				*/ 3:
			for(int i = 0; i < gUser.cosChangeAcc1Sort.Length; i++ )
			{
				m_CostumeThumbList.AddDefaultIdx( gUser.cosChangeAcc1Sort[ i ] );
			}
			break;
		case /*CCostume.eCOS_SCENE_ID.eCOS_ACC_2_CHANGE 				*/ 4:
			for(int i = 0; i < gUser.cosChangeAcc2Sort.Length; i++ )
			{
				m_CostumeThumbList.AddDefaultIdx( gUser.cosChangeAcc2Sort[ i ] );
			}
			break;
		}

		//ソート設定
		m_CostumeThumbList.SetSortType( CCostumeThumbList.eSORT_TYPE.eCHANGE_ACC );
		//前回もどりアイコン
		if( bEquipNone )
		{
			m_CostumeThumbList.SetLabelVisible( 3, true );
		}
		else
		{
			m_CostumeThumbList.SetLabelVisible( 3, false );
		}
		// Setup runs after the exception IDs, default indices, sort type and label visibility are
		// all configured. GetIcon and DispSelectIconOtherHide are used only after it.
		m_CostumeThumbList.Setup();

		//ポップアップ
		if( bEquipNone )
		{
			// "0" in the slot means nothing is equipped. Here the int 0 is passed, whereas the
			// equipped branch below passes the wear id string.
			if( SelectWearSet.usr_wear_id_list[ m_CosSceneType ] == "0" )
			{
				m_CostumeThumbList.DispSelectIconOtherHide( 0 );
			}
		}

		//次の衣装
		//  はじめは次の衣装はないので初期値にしておく
		InitNextValue();

		//前の衣装
		//  セットのIDで衣装データを取得して情報を描画
		if( "0" != SelectWearSet.usr_wear_id_list[ m_CosSceneType ] )
		{
			// If the lookup returns null, the name, genre and value labels keep whatever they
			// showed before.
			CAsWear	SelectWearCostume	= CMonoSingleton<CParamManager>.Instance.m_CostumeParam.GetCostumeParameter( SelectWearSet.usr_wear_id_list[ m_CosSceneType ] );
			if( SelectWearCostume != null )
			{
				// マスター衣装情報取得
				CMstWear.CMstWearData	MstWear		= CMonoSingleton<CParamManager>.Instance.m_CostumeParam.GetMstWear( SelectWearCostume.mst_wear_id );

				//名前
				m_PrevNameLabel.text		= MstWear.name;
				m_NextNameLabel.text		= MstWear.name;
				//属性アイコン
				m_PrevGenreIcon.spriteName	= "tex_03mana_att0" + MstWear.mst_genre_id.ToString();
				m_NextGenreIcon.spriteName	= "tex_03mana_att0" + MstWear.mst_genre_id.ToString();
				// Vocal notes are stored at eSONG (index 1), so value label 1 shows vocal.
				m_iPrevValue[ (int)eVIEW_STATUS.eDANCE ]		= SelectWearCostume.wear_status.dance_notes;
				m_iPrevValue[ (int)eVIEW_STATUS.eINFLUENCE ]	= SelectWearCostume.wear_status.influence_notes;
				m_iPrevValue[ (int)eVIEW_STATUS.eRHYTHUM ]		= SelectWearCostume.wear_status.rhythm_notes;
				m_iPrevValue[ (int)eVIEW_STATUS.eSONG ]			= SelectWearCostume.wear_status.vocal_notes;
				for( int i = 0; i < 4; i++ )
				{
					m_PrevValueLabel[ i ].text		= m_iPrevValue[ i ].ToString();
				}
				//スキル
				string	NowSkillName	= CMonoSingleton<CParamManager>.Instance.m_CostumeParam.GetSkillName( SelectWearCostume.usr_wear_id );
				m_PrevSkillLabel.text	= CMonoSingleton<CParamManager>.Instance.m_IdolParam.SkillNameDispConv( NowSkillName, SelectWearCostume.skill_level );

				//勝手にあがっているアイコンの数値にしておく
				CCostumeIcon	DefIcon	= m_CostumeThumbList.GetIcon( SelectWearSet.usr_wear_id_list[ m_CosSceneType ] );
				// The next panel is given the same item as the prev panel, so every stat compares
				// equal. For example, dance 120 against 120 hides the cursor, shows arrow_03 and
				// uses black text.
				ChangeNextValue( DefIcon );

				//ポップアップ
				m_CostumeThumbList.DispSelectIconOtherHide( SelectWearSet.usr_wear_id_list[ m_CosSceneType ] );
			}
		}
		else
		{
			// Empty slot: both names show kCOSTUME_NONE and both genre sprites are cleared. The
			// prev values stay at the zeros set at the top of SetNow.
			m_PrevNameLabel.text		= CDefine.kCOSTUME_NONE;
			m_NextNameLabel.text		= CDefine.kCOSTUME_NONE;
			m_PrevGenreIcon.spriteName	= string.Empty;
			m_NextGenreIcon.spriteName	= string.Empty;
		}

		//保持上限
		UpdateShelfNum();

		// 初期化
		m_TempWear		= null;
		// Resetting m_MainProgress makes Update call ResetPosition on the scroll view once more,
		// after the "Obj" child becomes active.
		m_MainProgress	= 0;
	}
	/// <summary>
	/// 保持上限の更新
	/// </summary>
	public void UpdateShelfNum()
	{
		//ユーザー変更
		string	ChangeUser	= m_CostumeThumbList.GetShelfUser();
		int		ChangeMode	= m_CostumeThumbList.GetShelfMode();

		GameObject	Obj		= null;
		string		HaveNum	= string.Empty;
		string		MaxNum	= string.Empty;

		// Modes 1 and 2 show two counters: the common shelf (owner "0") against the player's
		// max_common_closet, and ChangeUser's shelf against that idol's max_closet. Any other mode
		// shows a single counter for ChangeUser and hides the second object.
		switch( ChangeMode )
		{
		case 1:
		case 2:
			Obj		= m_ShelfInfo[ 0 ];
			Obj.SetActive( true );
			{
				int	HaveCount	= CMonoSingleton<CParamManager>.Instance.m_CostumeParam.GetShelfCount( "0" );
				HaveNum	= HaveCount.ToString();
				MaxNum	= CMonoSingleton<CParamManager>.Instance.m_PlayerParam.GetPlayerParam().max_common_closet.ToString();

				Obj.FindDeep( "ShelfIcon" ).GetComponent<UISprite>().spriteName	= "tex_03mana_boxctn_001";
				Obj.FindDeep( "ShelfNum" ).GetComponent<UILabel>().effectColor	= new Color( 82.0f / 255.0f, 143.0f / 255.0f, 1.0f );
				// Each counter is written as "have/max". For example, 40 items on the common shelf
				// with a limit of 100 gives "40/100".
				Obj.FindDeep( "ShelfNum" ).GetComponent<UILabel>().text			= HaveNum + "/" + MaxNum;
			}

			Obj		= m_ShelfInfo[ 1 ];
			Obj.SetActive( true );
			{
				int	HaveCount	= CMonoSingleton<CParamManager>.Instance.m_CostumeParam.GetShelfCount( ChangeUser );
				HaveNum	= HaveCount.ToString();
				MaxNum	= CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetIdolParam( ChangeUser ).max_closet.ToString();

				Obj.FindDeep( "ShelfIcon" ).GetComponent<UISprite>().spriteName	= "tex_03mana_boxctn_002";
				Obj.FindDeep( "ShelfNum" ).GetComponent<UILabel>().effectColor	= new Color( 1.0f, 116.0f / 255.0f, 182.0f / 255.0f );
				Obj.FindDeep( "ShelfNum" ).GetComponent<UILabel>().text			= HaveNum + "/" + MaxNum;
			}

			break;
		default:
			//コモンのみ表示
			Obj		= m_ShelfInfo[ 0 ];
			Obj.SetActive( true );
			{
				int	HaveCount	= CMonoSingleton<CParamManager>.Instance.m_CostumeParam.GetShelfCount( ChangeUser );
				HaveNum	= HaveCount.ToString();
				// An owner of "0" takes the common limit, sprite and outline colour; any other
				// owner takes that idol's limit from GetIdolParam.
				if( ChangeUser == "0" )
				{
					MaxNum	= CMonoSingleton<CParamManager>.Instance.m_PlayerParam.GetPlayerParam().max_common_closet.ToString();

					Obj.FindDeep( "ShelfIcon" ).GetComponent<UISprite>().spriteName	= "tex_03mana_boxctn_001";
					Obj.FindDeep( "ShelfNum" ).GetComponent<UILabel>().effectColor	= new Color( 82.0f / 255.0f, 143.0f / 255.0f, 1.0f );
				}
				else
				{
					MaxNum	= CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetIdolParam( ChangeUser ).max_closet.ToString();

					Obj.FindDeep( "ShelfIcon" ).GetComponent<UISprite>().spriteName	= "tex_03mana_boxctn_002";
					Obj.FindDeep( "ShelfNum" ).GetComponent<UILabel>().effectColor	= new Color( 1.0f, 116.0f / 255.0f, 182.0f / 255.0f );
				}
				Obj.FindDeep( "ShelfNum" ).GetComponent<UILabel>().text			= HaveNum + "/" + MaxNum;
			}

			Obj		= m_ShelfInfo[ 1 ];
			Obj.SetActive( false );
			break;
		}
	}

	/// <summary>
	/// 選択カテゴリーの設定(Switch)
	/// </summary>
	private void SelectTitleSetup()
	{
		// Scene values outside 1 to 4 leave the previous sprite in place.
		switch( m_CosSceneType )
		{
		case /*CCostume.eCOS_SCENE_ID.eCOS_TOPS_CHANGE 				*/	1:
			m_SelectTitle.spriteName	= "tex_03mana_parttxt_01";
			break;
		case /*CCostume.eCOS_SCENE_ID.eCOS_BOTTOMS_CHANGE 			*/	2:
			m_SelectTitle.spriteName	= "tex_03mana_parttxt_02";
			break;
		case /*CCostume.eCOS_SCENE_ID.eCOS_ACC_1_CHANGE 			*/	3:
			m_SelectTitle.spriteName	= "tex_03mana_parttxt_03";
			break;
		case /*CCostume.eCOS_SCENE_ID.eCOS_ACC_2_CHANGE 			*/	4:
			m_SelectTitle.spriteName	= "tex_03mana_parttxt_04";
			break;
		}
		// Resizes the sprite to match the newly set image.
		m_SelectTitle.MakePixelPerfect();
	}
	/// <summary>
	/// 次の衣装の値を初期化する
	/// </summary>
	private void InitNextValue()
	{
		// Zeroes the candidate side, then compares each prev value against 0. For example, prev
		// dance 120 against 0 shows the down cursor. Inside SetNow the prev values are still zero
		// at this point, so every cursor stays hidden.
		for( int i = 0; i < 4; i++ )
		{
			m_iNextValue[ i ]				= 0;
			m_NextValueLabel[ i ].text		= m_iNextValue[ i ].ToString();
			//矢印の初期化
			m_UpDownArrow[ i ].spriteName	= "tex_03mana_arrow_03";
			m_UpDownCursor[ i ].gameObject.SetActive( false );
		}
		//スキルを初期化
		m_NextSkillLabel.text		= string.Empty;

		//カーソル変更
		for( int i = 0; i < m_iPrevValue.Length; i++ )
		{
			ChangeUpDownCursor( i, m_iPrevValue[ i ], 0 );
		}
	}
	/// <summary>
	/// 以下の衣装と上の衣装の値比較
	/// </summary>
	/// <param name="a_iCursorIndex"></param>
	/// <param name="a_iPrevValue"></param>
	/// <param name="a_iNextValue"></param>
	private void ChangeUpDownCursor( int a_iCursorIndex, int a_iPrevValue, int a_iNextValue )
	{
		// Example: prev 150 and next 120 shows the down sprite, arrow_02 and an outline colour of
		// (82,143,255)/255. Prev 120 and next 150 shows the up sprite, arrow_01 and
		// (255,116,182)/255. Equal values hide the cursor and reset the arrow and the outline
		// colour.
		if( a_iPrevValue > a_iNextValue )
		{
			m_UpDownCursor[ a_iCursorIndex ].gameObject.SetActive( true );
			m_UpDownCursor[ a_iCursorIndex ].spriteName	= "tex_03mana_down_01";
			m_UpDownCursor[ a_iCursorIndex ].MakePixelPerfect();
			m_UpDownArrow[ a_iCursorIndex ].spriteName	= "tex_03mana_arrow_02";
			m_NextValueLabel[ a_iCursorIndex ].effectColor	= new Color( 82.0f / 255.0f, 143.0f / 255.0f, 1.0f );
		}
		else if( a_iPrevValue < a_iNextValue )
		{
			m_UpDownCursor[ a_iCursorIndex ].gameObject.SetActive( true );
			m_UpDownCursor[ a_iCursorIndex ].spriteName	= "tex_03mana_up_01";
			m_UpDownCursor[ a_iCursorIndex ].MakePixelPerfect();
			m_UpDownArrow[ a_iCursorIndex ].spriteName	= "tex_03mana_arrow_01";
			m_NextValueLabel[ a_iCursorIndex ].effectColor	= new Color( 1.0f, 116.0f / 255.0f, 182.0f / 255.0f );
		}
		else
		{
			m_UpDownCursor[ a_iCursorIndex ].gameObject.SetActive( false );
			m_UpDownArrow[ a_iCursorIndex ].spriteName	= "tex_03mana_arrow_03";
			m_NextValueLabel[ a_iCursorIndex ].effectColor	= new Color( 0, 0, 0 );
		}
	}
	/// <summary>
	/// 次の衣装の値を変更する
	/// </summary>
	public void ChangeNextValue( CCostumeIcon	a_Icon )
	{
		// A null m_Wear, as on the remove-item icon, keeps the defaults: name kCOSTUME_NONE, every
		// stat 0 and an empty skill name. Each nonzero prev stat therefore shows as going down.
		CAsWear	NextWear	= a_Icon.m_Wear;

		string	NextName		= CDefine.kCOSTUME_NONE;
		string	NextGenre		= string.Empty;
		int		NextDance		= 0;
		int		NextInflu		= 0;
		int		NextRhyth		= 0;
		int		NextVocal		= 0;
		string	NextSkillName	= string.Empty;
		int		NextSkillLevl	= 0;

		if( NextWear != null )
		{
			//衣装情報セット
			// マスター衣装情報取得
			CMstWear.CMstWearData	MstWear	= CMonoSingleton<CParamManager>.Instance.m_CostumeParam.GetMstWear( NextWear.mst_wear_id );

			NextName		= MstWear.name;									//名前
			NextGenre		= MstWear.mst_genre_id.ToString();				//属性
			NextDance		= NextWear.wear_status.dance_notes;				//ダンス値
			NextInflu		= NextWear.wear_status.influence_notes;			//表現値
			NextRhyth		= NextWear.wear_status.rhythm_notes;			//リズム値
			NextVocal		= NextWear.wear_status.vocal_notes;				//歌値
			NextSkillName	= CMonoSingleton<CParamManager>.Instance.m_CostumeParam.GetSkillName( NextWear.usr_wear_id );
			NextSkillLevl	= NextWear.skill_level;
		}

		//次衣装が確定したら値を更新し１つ前と比較して矢印を出す
		m_iNextValue[ (int)eVIEW_STATUS.eDANCE ]		= NextDance;	//ダンス値
		m_iNextValue[ (int)eVIEW_STATUS.eINFLUENCE ]	= NextInflu;	//表現値
		m_iNextValue[ (int)eVIEW_STATUS.eRHYTHUM ]		= NextRhyth;	//リズム値
		m_iNextValue[ (int)eVIEW_STATUS.eSONG ]			= NextVocal;	//歌値

		//上がっているか下がっているか
		for( int i = 0; i < (int)eVIEW_STATUS.eMAX; i++ )
		{
			int		PrevValue				= m_iPrevValue[ i ];			// 前の衣装値
			int		NextValue				= m_iNextValue[ i ];			// 次の衣装値
			m_NextValueLabel[ i ].text		= m_iNextValue[ i ].ToString();
			ChangeUpDownCursor( i, PrevValue, NextValue );
		}

		//次の衣装
		//名前・属性アイコン・スキル
		m_NextNameLabel.text			= NextName;
		// With no wear, NextGenre is empty and the sprite name is just the prefix.
		m_NextGenreIcon.spriteName		= "tex_03mana_att0" + NextGenre;
		m_NextSkillLabel.text			= CMonoSingleton<CParamManager>.Instance.m_IdolParam.SkillNameDispConv( NextSkillName, NextSkillLevl );
	}
	/// <summary>
	/// 決定クリックボタン処理
	/// </summary>
	public void OnDecideClick()
	{
		//操作不可に
		CMonoSingleton<CControlMask>.Instance.SetActive( true );
		// The control mask blocks input while DecideMode runs. Popup steps lift it so the user can
		// answer, and raise it again once an answer arrives.
		m_bDecideMode	= true;
	}

	public void CallDropFunc( GameObject drag )
	{
		// Drops count only while the selection scene is active. They pass a_bForce true, so the
		// drag-count check in IconClickCheck is skipped for them.
		if( m_CostumeMain.m_SceneID == CCostume.eCOS_SCENE_ID.eCOS_SELECT )
		{
			IconClickCheck( drag.GetComponent< CCostumeIcon >(), true );
		}
	}
	/// <summary>
	/// アイコン共通部分
	/// </summary>
	/// <param name="a_Obj">OBJ.</param>
	/// <param name="a_bForce">BForce.</param>
	private void IconClickCheck( CCostumeIcon a_Obj, bool a_bForce )
	{
		// ドラッグスクロール中
		if( ( UICamera.dragCount > 1 ) && ( a_bForce == false ) )
			return;

		// SE再生
		if( m_iClickSeHandle != -1 )
		{
			CMonoSingleton<CSoundManager>.Instance.Stop( CSoundManager.eSoundType.eST_SE, m_iClickSeHandle );
		}
		// The handle is kept so that the next click can stop this sound.
		m_iClickSeHandle = CMonoSingleton<CSoundManager>.Instance.Play( CSoundManager.eSoundType.eST_SE, /*(int) CSoundManager.eUiSE.eUiSE_05_ChAdd*/8 );

		//プレビュー状態更新
		if( CheckPreview( a_Obj ) == true )
		{
			// Only icons that pass CheckPreview are highlighted and queued. A rejected icon leaves
			// the current highlight and the queue unchanged.
			m_CostumeThumbList.OnDispSelectIconOtherHide( a_Obj.gameObject );
			m_SelectIcon.Add( a_Obj );
		}
	}
	/// <summary>
	/// アイコンがクリックされたら呼ぶ
	/// </summary>
	public void OnIconClick( CCostumeIcon a_Obj )
	{
		// Passes a_bForce false, so a click that arrives while UICamera counts more than one drag
		// is ignored.
		IconClickCheck( a_Obj, false );
	}
	/// <summary>
	/// 用意された衣装のプレビューを描画
	/// </summary>
	private void UpdatePreview()
	{
		// While a preview is still loading, queued icons stay in the list and are handled on a
		// later frame.
		if( m_CostumeMain.m_IdolPreview.isLoad() == true )
			return;

		if( m_SelectIcon.Count == 0 )
			return;

		// Only the newest queued icon is used. For example, three clicks during one load leave a
		// count of 3, and index 2 is previewed.
		int	TempCount	= m_SelectIcon.Count;
		//複数入っているときは後のを送る
		CCostumeIcon	TempIcon	= m_SelectIcon[ TempCount - 1 ];
		//次の衣装のパラメータ変更
		ChangeNextValue( TempIcon );

		// eMAX is kept for non-accessory scenes; scene 3 maps to eDATA_1 and scene 4 to eDATA_2.
		CCharacterBase.eACCESSORY_DATA	CostumeType	= CCharacterBase.eACCESSORY_DATA.eMAX;
		if( m_CosSceneType == /*CCostume.eCOS_SCENE_ID.eCOS_ACC_1_CHANGE 			*/ 3 )
		{
			CostumeType	= CCharacterBase.eACCESSORY_DATA.eDATA_1;
		}
		else if( m_CosSceneType == /*CCostume.eCOS_SCENE_ID.eCOS_ACC_2_CHANGE 			*/ 4 )
		{
			CostumeType	= CCharacterBase.eACCESSORY_DATA.eDATA_2;
		}

		//Preview
		m_CostumeMain.m_IdolPreview.Setup( TempIcon.m_Wear, CostumeType );
		//プレビュー描画リクエスト
		m_CostumeMain.m_IdolPreview.LoadRequest( true );

		//PreviewAll
		m_CostumeMain.m_IdolPreviewAll.Setup( TempIcon.m_Wear, CostumeType );

		//複数入っているときはキャンセル
		for( int i = TempCount - 1; i >= 0; i-- )
		{
			// Removing from the end empties the list, so icons queued before the chosen one are
			// dropped and never previewed.
			m_SelectIcon.Remove( m_SelectIcon[ i ] );
		}
	}
	/// <summary>
	/// プレビュー状態更新
	/// </summary>
	private bool CheckPreview( CCostumeIcon a_Obj )
	{
		// Returns false only when the chosen item would replace a full-body item and the character
		// has no item of the matching part to wear with it. In that case the icon is neither
		// queued nor highlighted.
		CAsWear	Wear		= null;
		CAsGetMyCharacter SelectChara = CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetSelectIdolParam();

		m_TempWear			= null;
		// A null wear, as on the remove-item icon, returns true with m_TempWear left null. Part
		// ids other than 3 and 4 also return true.
		if( a_Obj.m_Wear != null )
		{
			switch( a_Obj.m_Wear.mst_wear_part_id )
			{
			case /*CCostumeParam.eCOSTUME_PARTS_ID.eBOTTOMS */ 3:
				Wear	= CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetSelectIdolCostume( CCharacterBase.CSetupParameter.eResourceType.eRT_BODY );
				// Example: choosing part 3 while the body slot holds part id 2 looks up the
				// character's first eBOTTOMS item. If none exists the method returns false; if one
				// exists it becomes m_TempWear.
				if( Wear.mst_wear_part_id == 2 )
				{
					CAsWear swapingTarget = CMonoSingleton<CParamManager>.Instance.m_CostumeParam.GetFirstPartsWear( SelectChara.usr_character_id, CCostumeParam.eCOSTUME_PARTS_ID.eBOTTOMS );
					if( swapingTarget == null )
					{
						return false;
					}
					m_TempWear = swapingTarget;
				}
				break;
			case /*CCostumeParam.eCOSTUME_PARTS_ID.eTOPS 	*/ 4:
				Wear	= CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetSelectIdolCostume( CCharacterBase.CSetupParameter.eResourceType.eRT_HIP );
				// Same check for part 4, reading the eRT_HIP slot and looking up the first eTOPS
				// item.
				if( Wear.mst_wear_part_id == 2 )
				{
					CAsWear swapingTarget = CMonoSingleton<CParamManager>.Instance.m_CostumeParam.GetFirstPartsWear( SelectChara.usr_character_id, CCostumeParam.eCOSTUME_PARTS_ID.eTOPS );
					if( swapingTarget == null )
					{
						return false;
					}
					m_TempWear = swapingTarget;
				}
				break;
			}
		}
		return	true;
	}
	/// <summary>
	/// 情報更新
	/// </summary>
	void Update()
	{
		//プレビュー描画更新
		UpdatePreview();

		//Update
		switch( m_MainProgress )
		{
		// Step 0 waits until the "Obj" child is active, resets the scroll position once, and then
		// moves to step 1, where nothing more happens until SetNow resets it.
		case 0:
			// 選択スクロールビューの更新
			GameObject	Obj	= gameObject.FindDeep("Obj");
			if( Obj.activeSelf )
			{
				m_ScrollView.ResetPosition();
				m_MainProgress++;
			}
			break;
		}

		// 決定処理
		DecideMode();
	}
	/// <summary>
	/// 決定処理
	/// </summary>
	private void DecideMode()
	{
		// 選択画面中以外は決定しない
		if( m_bDecideMode == false )
		{
			// Runs once per frame, and at most one step runs per frame.
			return;
		}

		// アイドル情報取得
		CAsGetMyCharacter	IdolParam		= CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetSelectIdolParam();

		//選択している衣装のモード
		string	sWearModeID	= "0";

		// Flow: eCHECK goes to ePOPUP when the chosen item belongs to no character, to ePOPUP2
		// when m_TempWear needs moving, to eNETWORK for a change, or to eEND when the item is
		// already equipped. eNETWORK and eNETWORK_WAIT then run, followed by eEND.
		switch( (eDECIDE_PROG)m_iSubProgress )
		{
		case eDECIDE_PROG.eCHECK:
			//選択しているアイドルの現在の衣装セット番号を取得
			m_iWearSetNum	= IdolParam.wear_set_num;

			// 装備解除の場合は全部外す(UsrWearIDは0のまま)
			m_sUsrWearID	= "0";//usr_wear_id

			//選択中のアイコンから衣装情報を取得
			foreach( CCostumeIcon OneIcon in m_CostumeThumbList.GetCostumeIconList() )
			{
				// Only the first selected icon counts, because the loop breaks right after it.
				if( OneIcon.SelectState == false )
				{
					continue;
				}

				if( OneIcon.m_Wear  != null )
				{
					m_sUsrWearID = OneIcon.m_Wear.usr_wear_id;
					sWearModeID = OneIcon.m_Wear.usr_character_id;
				}

				break;
			}

			// The chosen item's owner is "0" and it is a real item, so the user must confirm
			// moving it to this idol's shelf. The mask is lifted so the popup can be pressed.
			if( ( sWearModeID == "0" ) && ( m_sUsrWearID != "0" ) )
			{
				CMonoSingleton<CControlMask>.Instance.SetActive( false );
				//ポップアップ
				string Text		= "衣装を<" + IdolParam.last_name + IdolParam.first_name + ">の衣装棚に移動します。\nよろしいですか？" + "\n\n" + "※アイドルの衣装棚に移動すると\n別の衣装棚への移動は出来なくなります。";
				m_PopupWindow.Create( Text, CPopup.ePOPUP_TYPE.ePOPUP_TYPE_YESNO );
				m_PopupWindow.PlayViewAnimation( true );
				m_iSubProgress++;
				break;
			}

			// An item that is not equipped, or a removal ("0"), goes on to the network request. An
			// item that is already equipped goes straight to eEND with m_bWearCancel false, which
			// leaves the screen without a request.
			bool	EquipFlag	= CMonoSingleton<CParamManager>.Instance.m_CostumeParam.isEquipCostume( IdolParam.usr_character_id, m_sUsrWearID, m_CosSceneType );
			// アクセサリ装備解除
			m_bWearCancel	= false;
			if( !EquipFlag || ( m_sUsrWearID == "0" ) )
			{
				if( ( m_TempWear != null ) && ( m_TempWear.usr_character_id == "0" ) )
				{
					CMonoSingleton<CControlMask>.Instance.SetActive( false );
					//ポップアップ
					string Text		= "<" + CMonoSingleton<CParamManager>.Instance.m_CostumeParam.GetCostumeName( m_TempWear.mst_wear_id ) + ">" + "<" + IdolParam.last_name + IdolParam.first_name + ">の衣装棚に移動します。\nよろしいですか？" + "\n\n" + "※アイドルの衣装棚に移動すると\n別の衣装棚への移動は出来なくなります。";
					m_PopupWindow.Create( Text, CPopup.ePOPUP_TYPE.ePOPUP_TYPE_YESNO );
					m_PopupWindow.PlayViewAnimation( true );
					// Jumps to ePOPUP2 when the item that has to accompany the choice also belongs
					// to no character.
					m_iSubProgress = 2;
				}
				else
				{
					m_iSubProgress	= 3;
				}
			}
			else
			{
				m_iSubProgress = 5;
			}

			break;
		case eDECIDE_PROG.ePOPUP:
			// Continues only while IsEndAnimation returns true. This applies to every step
			// that reads the popup.
			if( m_PopupWindow.IsEndAnimation() == false )
			{
				break;
			}

			// NON means the popup has not been answered yet, so the step repeats on the next
			// frame. OK may chain into the second popup about m_TempWear; NO sets the cancel flag
			// so that eEND stays on this screen.
			if( m_PopupWindow.GetPushButton() != CPopup.ePOPUP_BUTTON_RET.NON )
			{
				CMonoSingleton<CControlMask>.Instance.SetActive( true );
				m_PopupWindow.PlayViewAnimation( false );

				if( m_PopupWindow.GetPushButton() == CPopup.ePOPUP_BUTTON_RET.BUTTON_RET_OK )
				{
					//装備解除
					if( ( m_TempWear != null ) && ( m_TempWear.usr_character_id == "0" ) )
					{
						CMonoSingleton<CControlMask>.Instance.SetActive( false );
						//ポップアップ
						string Text		= "<" + CMonoSingleton<CParamManager>.Instance.m_CostumeParam.GetCostumeName( m_TempWear.mst_wear_id ) + ">" + "<" + IdolParam.last_name + IdolParam.first_name + ">の衣装棚に移動します。\nよろしいですか？" + "\n\n" + "※アイドルの衣装棚に移動すると\n別の衣装棚への移動は出来なくなります。";
						m_PopupWindow.Create( Text, CPopup.ePOPUP_TYPE.ePOPUP_TYPE_YESNO );
						m_PopupWindow.PlayViewAnimation( true );
						m_iSubProgress = 2;
					}
					else
					{
						m_bWearCancel	= false;
						m_iSubProgress	= 3;
					}
				}
				else if(m_PopupWindow.GetPushButton() == CPopup.ePOPUP_BUTTON_RET.BUTTON_RET_NO)
				{
					m_bWearCancel	= true;
					m_iSubProgress	= 5;
				}
			}
			break;
		case eDECIDE_PROG.ePOPUP2:
			if( m_PopupWindow.IsEndAnimation() == false )
			{
				break;
			}

			// The second confirmation: OK proceeds to the request, and NO ends the flow without
			// sending anything and without leaving the screen.
			if( m_PopupWindow.GetPushButton() != CPopup.ePOPUP_BUTTON_RET.NON )
			{
				CMonoSingleton<CControlMask>.Instance.SetActive( true );
				m_PopupWindow.PlayViewAnimation( false );

				if( m_PopupWindow.GetPushButton() == CPopup.ePOPUP_BUTTON_RET.BUTTON_RET_OK )
				{
					m_bWearCancel	= false;
					m_iSubProgress	= 3;
				}
				else if( m_PopupWindow.GetPushButton() == CPopup.ePOPUP_BUTTON_RET.BUTTON_RET_NO )
				{
					m_bWearCancel	= true;
					m_iSubProgress	= 5;
				}
			}
			break;
		case eDECIDE_PROG.eNETWORK:
			if( m_PopupWindow.IsEndAnimation() == false )
			{
				break;
			}

			// The arguments are set on the same component before Request, so the request carries
			// the set number, wear id and slot that were captured in eCHECK.
			m_CostumeMain.GetComponent< CCostumeNetwork >().SetWearSetArg( m_iWearSetNum, m_sUsrWearID, m_CosSceneType );
			m_CostumeMain.GetComponent< CCostumeNetwork >().Request( 2 );
			m_iSubProgress++;
			break;
		case eDECIDE_PROG.eNETWORK_WAIT:
			if( m_PopupWindow.IsEndAnimation() == false )
			{
				break;
			}

			// The step moves to eEND only after isRequest turns false. While the request is
			// pending, any status codes set the cancel flag and lift the mask.
			if( m_CostumeMain.GetComponent< CCostumeNetwork >().isRequest() == false )
			{
				m_iSubProgress++;
				break;
			}

			if( m_CostumeMain.GetComponent< CCostumeNetwork >().GetStatusCodes().Count > 0 )
			{
				m_bWearCancel = true;
				CMonoSingleton<CControlMask>.Instance.SetActive( false );
			}
			break;
		case eDECIDE_PROG.eEND:
			//選択画面に戻る
			if( m_bWearCancel == false )
			{
				// Leaves the screen only after a completed change, or when the item was already
				// equipped.
				m_CostumeMain.TouchBackButton();
			}

			CMonoSingleton<CControlMask>.Instance.SetActive( false );
			//Back
			m_iSubProgress	= 0;
			m_bDecideMode			= false;
			break;
		}
	}

	/// <summary>
	/// 本当に終了するときに呼ぶ
	/// </summary>
	public void Exit()
	{
		// Copies the current popup sort indices into the scene's saved array and writes user data
		// to storage. The array's length sets how many indices are read. Scene values outside 1 to
		// 4 write nothing but still save.
		CUserParameter		gUser	= CMonoSingleton<CSaveDataManager>.Instance.GetData<CUserParameter>( CSaveDataManager.eDATA_TYPE.eUSER_DATA );
		switch( m_CosSceneType )
		{
		case /*CCostume.eCOS_SCENE_ID.eCOS_TOPS_CHANGE 				*/ 1:
			for(int i = 0; i < gUser.cosChangeTopsSort.Length; i++ )
			{
				gUser.cosChangeTopsSort[ i ] = m_CostumeThumbList.m_PopupSort.GetPopupSortListIndex( i );
			}
			break;
		case /*CCostume.eCOS_SCENE_ID.eCOS_BOTTOMS_CHANGE 			*/ 2:
			for(int i = 0; i < gUser.cosChangeBottomsSort.Length; i++ )
			{
				gUser.cosChangeBottomsSort[ i ] = m_CostumeThumbList.m_PopupSort.GetPopupSortListIndex( i );
			}
			break;
		case /*CCostume.eCOS_SCENE_ID.eCOS_ACC_1_CHANGE 				*/ 3:
			for(int i = 0; i < gUser.cosChangeAcc1Sort.Length; i++ )
			{
				gUser.cosChangeAcc1Sort[ i ] = m_CostumeThumbList.m_PopupSort.GetPopupSortListIndex( i );
			}
			break;
		case /*CCostume.eCOS_SCENE_ID.eCOS_ACC_2_CHANGE 				*/ 4:
			for(int i = 0; i < gUser.cosChangeAcc2Sort.Length; i++ )
			{
				gUser.cosChangeAcc2Sort[ i ] = m_CostumeThumbList.m_PopupSort.GetPopupSortListIndex( i );
			}
			break;
		}
		CMonoSingleton<CSaveDataManager>.Instance.Save( CSaveDataManager.eDATA_TYPE.eUSER_DATA );
		//全オブジェクトを取得しループ
		foreach( GameObject Obj in gameObject.GetChildren(false) )
		{
			//名前に(Clone)を含む
			if( System.Text.RegularExpressions.Regex.IsMatch( Obj.name, "(Clone)" ) )
			{
				// Children without this component are skipped.
				CDragDropItemCosCustom		CS	= Obj.GetComponent< CDragDropItemCosCustom >();
				if( CS != null )
				{
					CS.Release();
				}
			}
		}
	}

	/// <summary>
	/// アニメーション再生
	/// </summary>
	/// <param name="a_bInAnim"></param>
	public void PlayAnimation( bool a_bInAnim, bool a_bAthor )
	{
		// 基底呼び出し
		PlayAnimation( a_bInAnim );
		// アチーブメント
		if( a_bInAnim ) {
			// After the base animation, the CAthorMenu singleton plays in the same direction, but
			// only when a_bAthor is true; its second argument is always false here.
			if( a_bAthor ) {
				CMonoSingleton<CAthorMenu>.Instance.PlayAnimation( true, false );
			}
		} else {
			if( a_bAthor ) {
				CMonoSingleton<CAthorMenu>.Instance.PlayAnimation( false, false );
			}
		}
	}
}
