/*
 * Sets up the costume list used to pick a base costume and hands the chosen costume to the
 * strengthening screen. SetNow configures the thumb list in a fixed order: view type, excluded
 * costumes, lock setting, restored sort indices and sort type, then Setup, and finally the shelf
 * counter. The sort indices are read from saved user data on entry and written back to it by Exit,
 * so both loops share the length of cosBaseSelectSort. OnEnterClick passes the first selected icon
 * to m_CostumeStrengMain.
 */
using UnityEngine;

/// <summary>
/// とりあえず素材選択は分割。共通で作成する場合はこの処理を入れてからこちらにも。
/// </summary>
public class CCostumeBaseSelect : CWindowBase
{
	[SerializeField]
	CCostumeStrengtheningMain	m_CostumeStrengMain;
	[SerializeField]
	CCostumeThumbList			m_CostumeThumbList;

	//シェルフ表示用
	[SerializeField]
	GameObject					m_ShelfInfo;


	//----------------------------------------
	//!
	//----------------------------------------
	public void SetNow()
	{
		//■素材選択UI用の設定
		m_CostumeThumbList.SetIconViewType( CCostumeIcon.eVIEW_TYPE.eCOSTUME );

		//■エラーが制御不可能なアクセサリーは除外する
		m_CostumeThumbList.ClearExceptionID();

		// Walks every costume in the parameter table; each one whose mst_wear_part_id is 1 is
		// added to the exception list, so it is left out of the selectable list.
		for( int i = 0; i<CMonoSingleton<CParamManager>.Instance.m_CostumeParam.GetCostumeMax(); ++i )
		{
			//全身服のみ
			if( CMonoSingleton<CParamManager>.Instance.m_CostumeParam.GetCostumeParameter( i ).mst_wear_part_id == 1/*強化素材*/ )
			{
				// The exclusion key is the user-owned wear ID, not the loop index.
				m_CostumeThumbList.AddExceptionID( CMonoSingleton<CParamManager>.Instance.m_CostumeParam.GetCostumeParameter( i ).usr_wear_id );
			}
		}

		//ロック設定はしない（まだ見たことがない場合には反映）
		m_CostumeThumbList.SetLockAndSetError( false );

		//素材選択では選択肢＆レアリティ固定
		m_CostumeThumbList.ClearDefaultIdx();

		// Loads user data from storage before reading it, so the sort order saved by the last Exit
		// is the one restored here.
		CMonoSingleton<CSaveDataManager>.Instance.Load<CUserParameter>( CSaveDataManager.eDATA_TYPE.eUSER_DATA );
		CUserParameter userParam = CMonoSingleton<CSaveDataManager>.Instance.GetData<CUserParameter>( CSaveDataManager.eDATA_TYPE.eUSER_DATA );

		// Each saved entry becomes a default popup index in order; these must be added before
		// Setup so the list starts with them.
		for( int i = 0; i < userParam.cosBaseSelectSort.Length; ++i )
		{
			m_CostumeThumbList.AddDefaultIdx( userParam.cosBaseSelectSort[i] );
		}

		//ソート種別が変わったらセットしなおす
		m_CostumeThumbList.SetSortType( CCostumeThumbList.eSORT_TYPE.eLIST );

		//グレードアップした衣装のパラメーターも加算するか
		m_CostumeThumbList.SetUseWearSetAllParam( true );

		// Runs after every setting above is in place; UpdateShelfNum then reads its shelf key from
		// the list that was just set up.
		m_CostumeThumbList.Setup();

		//シェルフ数値表示
		UpdateShelfNum();
	}


	//----------------------------------------
	//! シェルフ数表示
	//----------------------------------------
	public void UpdateShelfNum()
	{
		//ここでユーザー情報から
		string sKey = m_CostumeThumbList.GetShelfUser();
		// Fills the ShelfNum label as "count/max". For example, 12 costumes in a shelf whose max
		// is 50 gives "12/50".
		GameObject	targetObject = m_ShelfInfo;
		string		setText = string.Empty;
		string		setMaxText = string.Empty;

		setText		= CMonoSingleton<CParamManager>.Instance.m_CostumeParam.GetShelfCount( sKey ).ToString();

		// Key "0" takes its maximum from the player's max_common_closet; any other key is treated
		// as an idol's character ID and takes that idol's max_closet.
		if( sKey == "0" )
		{
			setMaxText	= CMonoSingleton<CParamManager>.Instance.m_PlayerParam.GetPlayerParam().max_common_closet.ToString();

			//アイコンに色を付ける
			targetObject.FindDeep( "ShelfIcon", true ).GetComponent<UISprite>().spriteName = "tex_03mana_boxctn_001";
			//文字にも色をつける
			targetObject.FindDeep( "ShelfNum", true ).GetComponent<UILabel>().effectColor = new Color( 0.32156864f, 0.56078434f, 1 );
			//先頭に「/」が入っているので「+」を抜いて強制書き換え
			targetObject.FindDeep( "ShelfNum", true ).GetComponent<UILabel>().text = setText + "/" + setMaxText;
		}
		else
		{
			setMaxText	= CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetIdolParam( sKey ).max_closet.ToString();

			//アイコンに色を付ける
			targetObject.FindDeep( "ShelfIcon", true ).GetComponent<UISprite>().spriteName = "tex_03mana_boxctn_002";
			//文字にも色をつける
			targetObject.FindDeep( "ShelfNum", true ).GetComponent<UILabel>().effectColor = new Color( 1, 0.45490196f, 0.7137255f );
			//先頭に「/」が入っているので「+」を抜いて強制書き換え
			targetObject.FindDeep( "ShelfNum", true ).GetComponent<UILabel>().text = setText + "/" + setMaxText;
		}
	}


	//----------------------------------------
	//! 衣装を決定するボタン
	//----------------------------------------
	public void OnEnterClick()
	{
		// Scans the current icons and keeps only the first one whose SelectState is set.
		CCostumeIcon	costumeIcon		= null;
		CCostumeIcon[]	tempCosIcon		= null;

		tempCosIcon = m_CostumeThumbList.GetCostumeIconList().ToArray();
		foreach( CCostumeIcon cos in tempCosIcon )
		{
			if( cos.SelectState )
			{
				costumeIcon = cos;
				break;
			}
		}

		// With nothing selected the click does nothing, and the strengthening screen is not
		// touched.
		if( costumeIcon == null )
		{
			return;
		}

		// The selection is assigned before CostumeBaseToStr is called, so it is already in place
		// when that call runs.
		m_CostumeStrengMain.m_sSelectCostume = costumeIcon;
		m_CostumeStrengMain.CostumeBaseToStr();
	}


	//----------------------------------------
	//! 終了処理周りの保存
	//----------------------------------------
	public new void PlayAnimation( bool a_bInAnim, bool a_bAthor )
	{
		// Passes only the first flag to the CWindowBase overload.
		base.PlayAnimation( a_bInAnim );
	}


	//----------------------------------------
	//! 終了処理周りの保存
	//----------------------------------------
	public void Exit()
	{
		// 現在のソート設定を保存、次回起動時は当画面を開く際にこの設定を利用する
		{
			// Copies the popup's current index for each slot back into the saved array, then saves
			// it; the next SetNow restores these values.
			CUserParameter userParam = CMonoSingleton<CSaveDataManager>.Instance.GetData<CUserParameter>( CSaveDataManager.eDATA_TYPE.eUSER_DATA );
			for( int i = 0; i < userParam.cosBaseSelectSort.Length; ++i )
			{
				userParam.cosBaseSelectSort[i] = m_CostumeThumbList.m_PopupSort.GetPopupSortListIndex( i );
			}
			CMonoSingleton<CSaveDataManager>.Instance.Save( CSaveDataManager.eDATA_TYPE.eUSER_DATA );
		}
	}
}
