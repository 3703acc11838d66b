/*
 * Fills the main costume view for the selected idol: summed status values, skill names, the name
 * sprite, the set name and one icon per equip slot, then refreshes both character previews. A slot
 * button records which slot was pressed in m_ChangeType and hands control to
 * CCostume.CostumeChangeToSelect, which reads that value. PlayAnimation wraps the window animation
 * and, optionally, the CAthorMenu animation.
 */
using UnityEngine;
using System.Collections.Generic;

public class CCostumeChange : CWindowBase {
	[SerializeField]
	private CCostume m_CostumeMain;
	[SerializeField]
	private UILabel m_DanceLabel;	//ダンスステータス
	[SerializeField]
	private UILabel m_SongLabel;	//歌唱ステータス
	[SerializeField]
	private UILabel m_RhythmLabel;	//リズムステータス
	[SerializeField]
	private UILabel m_InfluenceLabel;	//影響力ステータス
	[SerializeField]
	private List<UILabel> m_SkillLabel;

	//アイドル名
	[SerializeField]
	private UISprite m_IdolName;

	//セット名
	[SerializeField]
	private UILabel m_SetNameLabel;

	//着用装備
	[SerializeField]
	private List<CCostumeIcon> m_CostumeIcon;

	//変更タイプ(1:トップス 2:ボトムス 3:アクセサリ1 4:アクセサリ2)
	public int m_ChangeType;


	//*****************************************
	//現在の状態へ設定
	//*****************************************
	public void SetNow() {
		//選択中のアイドル情報
		CAsGetMyCharacter	IdolChar	= CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetSelectIdolParam();

		//ステータス
		int		DanceStatus		= CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetSelectIdolStatusSumParam( CIdolParam.eSTATUS_PARAM.eDANCE );
		int		InfluenceStatus	= CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetSelectIdolStatusSumParam( CIdolParam.eSTATUS_PARAM.eINFLUENCE );
		int		RhythumStatus	= CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetSelectIdolStatusSumParam( CIdolParam.eSTATUS_PARAM.eRHYTHUM );
		int		VocalStatus		= CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetSelectIdolStatusSumParam( CIdolParam.eSTATUS_PARAM.eVOCAL );

		m_DanceLabel.text		= DanceStatus.ToString();			//ダンスステータス
		m_SongLabel.text			= VocalStatus.ToString();			//歌唱ステータス
		m_RhythmLabel.text			= RhythumStatus.ToString();			//リズムステータス
		m_InfluenceLabel.text		= InfluenceStatus.ToString();		//影響力ステータス

		//選択中のセット情報
		CAsWearSet	IdolWearSet	= CMonoSingleton<CParamManager>.Instance.m_CostumeParam.GetCostumeSetParamFromSetNum( IdolChar.wear_set_num );

		//スキル
		List<string>	SkillList	= CMonoSingleton<CParamManager>.Instance.m_CostumeParam.GetSkillNameSet( IdolChar.wear_set_num );
		// All labels are cleared first, so labels past the end of SkillList show empty. SkillList
		// must not have more entries than m_SkillLabel, or the second loop indexes past the end.
		for( int i = 0; i < m_SkillLabel.Count; ++i ) {
			m_SkillLabel[ i ].text	= string.Empty;
		}
		for( int i = 0; i < SkillList.Count; ++i ) {
			m_SkillLabel[ i ].text	= SkillList[ i ];
		}

		//アイドル名テクスチャ
		int			IdolIndex		= IdolChar.mst_character_id - 1;
		// Character ids start at 1: id 3 gives index 2, formatted "02", so the sprite is
		// "tex_07common_02_01".
		string		IdolIndexName	= string.Format( "{0:D2}", IdolIndex );
		m_IdolName.spriteName		= "tex_07common_" + IdolIndexName + "_01";
		m_IdolName.MakePixelPerfect();

		//セット名
		m_SetNameLabel.text = IdolWearSet.name;

		//着用装備
		for( int i = 0; i < m_CostumeIcon.Count; ++i ) {
			// Slot i maps to resource type i + 1, so the m_CostumeIcon order must follow the
			// eResourceType values starting at 1.
			CCharacterBase.CSetupParameter.eResourceType	Type	= ( CCharacterBase.CSetupParameter.eResourceType )( i + 1 );

			//設定
			CAsWear	CostumeIdol	= CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetSelectIdolCostume( Type );
			if( CostumeIdol != null ) {
				//マスタ
				CMstWearThumbnail.CMstWearThumbnailData	WearThumbMaster	= CMonoSingleton<CTableManager>.Instance.m_MstWearThumbnail.GetMstWearThumbnailData( CostumeIdol.mst_wear_id, IdolChar.mst_class_id );

				m_CostumeIcon[ i ].m_Wear	= CostumeIdol;
				// When the thumbnail master entry is null or empty, the icon keeps the resource id
				// and sprite name it already held.
				if( !CMonoSingleton<CTableManager>.Instance.m_MstWearThumbnail.IsNullOrEmpty( WearThumbMaster ) ) {
					m_CostumeIcon[ i ].m_iIconResourceID	= WearThumbMaster.resource_id;
					m_CostumeIcon[ i ].m_IconSpriteName	= WearThumbMaster.sprite_name;
				}
				m_CostumeIcon[ i ].m_ViewType	= CCostumeIcon.eVIEW_TYPE.eCOSTUME;
				m_CostumeIcon[ i ].SetNow();
			}
			else {
				m_CostumeIcon[ i ].m_Wear		= null;
				// An empty slot shows the shared placeholder from CCostume's constants with view
				// type eNONE, whatever the slot is.
				m_CostumeIcon[ i ].m_iIconResourceID	= CCostume.EQUIP_NONE_NUM;
				m_CostumeIcon[i].m_IconSpriteName = CCostume.EQUIP_NONE_TOP_NAME;
				m_CostumeIcon[ i ].m_ViewType	= CCostumeIcon.eVIEW_TYPE.eNONE;
				m_CostumeIcon[ i ].SetNow();
			}
		}

		//着せ替えプレビュー
		m_CostumeMain.m_IdolPreview.m_LookCursor.SetNow();
		// Only this preview gets a load request; the all-costume preview below is only set up.
		m_CostumeMain.m_IdolPreview.Setup( null, CCharacterBase.eACCESSORY_DATA.eMAX );
		m_CostumeMain.m_IdolPreview.LoadRequest( false );

		//着用プレビュー
		m_CostumeMain.m_IdolPreviewAll.Setup( null, CCharacterBase.eACCESSORY_DATA.eMAX );
	}

	//*****************************************
	//アニメーション再生
	//*****************************************
	public void PlayAnimation( bool a_bInAnim, bool a_bAthor ) {
		// a_bAthor decides whether CAthorMenu animates in the same direction as the window.
		// CCostume passes true on scene entry and exit, and false for view swaps inside the scene.
		base.PlayAnimation( a_bInAnim );

		if( a_bInAnim ) {
			if( a_bAthor ) {
				CMonoSingleton<CAthorMenu>.Instance.PlayAnimation( true, false, false );
			}
		}
		else {
			if( a_bAthor ) {
				CMonoSingleton<CAthorMenu>.Instance.PlayAnimation( false, false, false );
			}
		}
	}

	//*****************************************
	//クリック時の処理
	//*****************************************
	public void OnButtonClick( GameObject a_Obj ) {
		// The sound effect plays for any clicked object, including one whose name matches no case.
		CMonoSingleton<CSoundManager>.Instance.Play( CSoundManager.eSoundType.eST_SE, 8, 2, false, 0, false, 0 );

		// An unmatched name leaves m_ChangeType at its previous value, and the select view still
		// opens with that value.
		switch( a_Obj.name ) {
			//トップス
		case "Top" :		m_ChangeType	= 1;	break;

			//ボトムス
		case "Bottom" :		m_ChangeType	= 2;	break;

			//アクセサリ1
		case "Accessory1" :	m_ChangeType	= 3;	break;

			//アクセサリ2
		case "Accessory2" :	m_ChangeType	= 4;	break;
		}

		//着替えシーンへ移動
		m_CostumeMain.CostumeChangeToSelect();

	}
}
