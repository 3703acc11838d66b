/*
 * Fills the right-hand information panel for the selected idol and class, and drives its two-page
 * layout. DispDataSetup, called from the left panel after a class change, looks up the idol's
 * new-character entry and takes thumbnails and the class icon from an atlas loaded through
 * CAddIdolSelect. It sets the name and background sprites, and fills the catch copy, four star
 * ratings and the voice actor label from the character master table. It then enables or disables
 * the enter button from the unlock state. PageChangeButton moves between page 0 and page 1 with
 * animator clips, and DispDataSetup re-applies the collider states of page 1 while it is showing.
 */
using UnityEngine;
using System.Text.RegularExpressions;

/*===========================================================================*/
/*!
 *	@class	CAddIdolSelectRight
 */
/*===========================================================================*/
public class CAddIdolSelectRight : MonoBehaviour {
	//=========================================================================
	//	ステータスの種類
	//=========================================================================
	private enum eSTATUS_TYPE{
		eDANCE	= 0,
		eSONG	,
		eRHYTHUM,
		eINFLUENCE,

		eMAX	,
	}
	
	//	★の最大
	const	int		kSTAR_MAX	= 5;
	
	//=========================================================================
	//=========================================================================
	//!	CAddIdolSelectクラスへの参照を貼っておく
	public	CAddIdolSelect	m_AddIdolSelect		= null;
	//!	このクラスのアニメーション貼っておく
	public	Animator		m_Anim				= null;
	//!	下向きのカーソル
	public	GameObject	m_ButtomArrow		= null;
	//!	キャッチコピー
	public	UILabel			m_CatchCopy			= null;
	//!	クラスのサムネイル
	public	UISprite[]		m_Thumb				= null;
	//!	キャラクター名
	public	UISprite		m_CharaName			= null;
	//!	クラスアイコン
	public	UISprite		m_Class				= null;
	//!	開放アイコン
	public	UISprite		m_OpendIcon			= null;
	//!	声優名
	public	UILabel			m_CVLabel			= null;
	//!	右側のキャラクター
	public	UISprite		m_BackIcon			= null;
	//!	アイドル選択ボタン
	public	GameObject		m_EnterButton		= null;
	//!	ステータスの点数
	public	UILabel[]		m_StatusStar		= null;
	
	//!	現在表示しているページ数
	private int				m_iPageNum			= 0;
	//!	解放済みかどうか
	private bool			m_bOpendFlag		= false;

	/*-------------------------------------------------------------------------*/
	//=========================================================================
	//=========================================================================
	/*-------------------------------------------------------------------------*/
	/*!
	 *	@brief		開始
	 */
	/*-------------------------------------------------------------------------*/
	void Start(){}

	/*-------------------------------------------------------------------------*/
	/*!
	 *	@brief		更新
	 */
	/*-------------------------------------------------------------------------*/
	void	Update(){}
	
	/*-------------------------------------------------------------------------*/
	/*!
	 *	@brief		表示データのセットアップ
	 *	@param		a_iClass	表示したい職業
	 *	@return		void
	 */
	/*-------------------------------------------------------------------------*/
	public	void	DispDataSetup( int	a_iClass	){
		//---------------------
		//	情報を選択しているキャラのものにする
		//---------------------
		CAsGetNewCharacter	pNewCharaData	= null;
		int					iNewCharaNum	= CParamManager.Instance.m_IdolParam.GetNewIdolMax();
		int					iCharaDataNum	= 0;
		
		//	配列を検索し、該当キャラを探す
		for( int i = 0; i < iNewCharaNum; ++i ){
			//	新アイドルの情報収集
			pNewCharaData = CParamManager.Instance.m_IdolParam.GetNewIdolParam( i );
			
			//ヌルはじき
			if( pNewCharaData == null )continue;

			//	キャラＩＤが違ったら
			if( pNewCharaData.new_character.mst_character_id != m_AddIdolSelect.GetSelectIdolMstID() ){
				// Mismatches are reset to null, so after the loop pNewCharaData is non-null only
				// for a match. iCharaDataNum stays 0 when none is found, which selects the first
				// thumbnail atlas below.
				pNewCharaData = null;
				continue;
			}else{
				//	発見
				iCharaDataNum = i;
				break;
			}
		}

		//---------------------
		//	キャラクター描画に当たってデータを取ってくる
		//---------------------
		int				iResourceID		= m_AddIdolSelect.GetLoadThumbIdx( iCharaDataNum );
		GameObject		pAtlasLoadObj	= CResourceManager.Instance.GetData(iResourceID) as GameObject;

		//	アトラスから持ってくる
		UIAtlas			pAtlas			= pAtlasLoadObj.GetComponent<UIAtlas>();
		//	最大の数
		int				iThumbNum		= m_Thumb.Length;
		
		//---------------------
		//	クラス表示
		//---------------------
		for( int i = 0; i < iThumbNum; ++i ){
			UISprite	pThumb	= m_Thumb[i].GetComponent<UISprite>();
			pThumb.atlas		= pAtlas;
			//	表示を入れる
			pThumb.spriteName	= pAtlas.spriteList[a_iClass].name;
			pThumb.MakePixelPerfect();
		}
		m_Class.atlas			= pAtlas;
		//	表示するクラス情報を入れる
		m_Class.spriteName		= pAtlas.spriteList[ a_iClass + 12 ].name;
		m_Class.MakePixelPerfect();
		
		//	背景スプライト
		int		iCharaNum	= m_AddIdolSelect.GetSelectIdolMstID() - 1;
		//	キャラクター
		m_BackIcon.spriteName	= "tex_14csel_staricn_" + string.Format( "{0:D2}", iCharaNum );
		// The sprite suffix is the master id minus one, zero-padded to two digits, so id 1 gives
		// 00 and id 12 gives 11; the name sprite below uses the same suffix.
		m_BackIcon.MakePixelPerfect();
		
		//	キャラの名前のスプライト
		m_CharaName.spriteName = "tex_14csel_name_" + string.Format( "{0:D2}", iCharaNum );
		m_CharaName.MakePixelPerfect();
		
		//	CMstCharacter	キャラクターのマスターパラメータ
		CMstCharacter	pCaharacter			= CTableManager.Instance.m_MstCharacter;
		//	キャッチコピーとステータスの点数を設定する
		foreach( CMstCharacter.CMstCharacterData ele in pCaharacter.mst_character ){
			// Linear scan of the master table for the selected id. In the voice actor text, each
			// literal backslash-n pair is replaced by a real newline.
			if( ele.id == m_AddIdolSelect.GetSelectIdolMstID() ){
				//	キャッチコピー
				m_CatchCopy.text			= ele.catch_copy;
				//	ステータスの点数
				m_StatusStar[0].text		= ChangeNumToStart( ele.dance_property );
				// Labels 0 to 3 are dance, vocal, rhythm and influence. ChangeNumToStart builds
				// five characters, filled for each position below the value, so 3 gives ★★★☆☆, 0
				// or less gives five empty stars, and values above 5 still give five filled stars.
				m_StatusStar[1].text		= ChangeNumToStart( ele.vocal_property );
				m_StatusStar[2].text		= ChangeNumToStart( ele.rhythm_property );
				m_StatusStar[3].text		= ChangeNumToStart( ele.influence_property );
				//	声優名
				m_CVLabel.text				= Regex.Replace( ele.cv, @"\\n", "\n" );
				break;
			}
		}

		//---------------------
		//	解放関係
		//---------------------
		if( pNewCharaData != null && pNewCharaData.new_character.open_mst_class_id == 0 ){
			//	ボタンを有効
			m_EnterButton.GetComponent<UIButton>().SetState( UIButtonColor.State.Normal, true );
			// Open class id 0 enables the enter button and clears the flag. Any other value, or no
			// matching entry, disables the button, shows the icon and sets the flag that
			// GetOpendFlag returns.
			m_EnterButton.GetComponent<BoxCollider2D>().enabled		= true;
			m_OpendIcon.enabled		= false;
			m_bOpendFlag			= false;
		}else{
			//	ボタンを無効
			m_EnterButton.GetComponent<UIButton>().SetState( UIButtonColor.State.Disabled, true );
			m_EnterButton.GetComponent<BoxCollider2D>().enabled		= false;
			m_OpendIcon.enabled		= true;
			//	解放している情報
			m_bOpendFlag			= true;
		}
		
		//	ページが２番目なら
		if( m_iPageNum == 1 ){
			//	インタラクティブ効果は無効にしておく
			m_ButtomArrow.GetComponent<BoxCollider2D>().enabled		= false;
			// On page 1 both colliders are forced off again, overriding the enable above, to match
			// the state PageChangeButton set when entering that page.
			m_EnterButton.GetComponent<BoxCollider2D>().enabled		= false;
		}
	}

	/*-------------------------------------------------------------------------*/
	/*!
	 *	@brief		開放済みかどうか
	 *	@param		なし
	 *	@return		キャラクターは開放済みか
	 */
	/*-------------------------------------------------------------------------*/
	public	bool	GetOpendFlag(){	return m_bOpendFlag;	}

	/*-------------------------------------------------------------------------*/
	/*!
	 *	@brief		星の数を星の文字列に変換する関数
	 *	@param		a_iNum	星の数
	 *	@return		星の文字列
	 */
	/*-------------------------------------------------------------------------*/
	private	string		ChangeNumToStart( int	a_iNum		){
		//	操作する文字
		string		strArray	= string.Empty;
		//	最大数分の星を並べる
		for( int i = 0; i < kSTAR_MAX; ++i ){
			//	候補より少なかったら
			if( i < a_iNum ){
				//	塗りつぶされた星
				strArray += "★";
			}else{
				//	抜いた星
				strArray += "☆";
			}
		}
		//	文字を返す
		return strArray;
	}
	
	/*-------------------------------------------------------------------------*/
	/*!
	 *	@brief		次のページ選択の処理
	 *	@param		a_Obj	オブジェクトの自身
	 *	@return		void
	 */
	/*-------------------------------------------------------------------------*/
	public	void	PageChangeButton( GameObject	a_Obj	){
		//----------------------
		//	矢印の種類で動作を決める
		//----------------------
		switch( a_Obj.name ){
		// PageFeed_1 only moves from page 0 to page 1; it disables the arrow and enter colliders
		// before playing the in clip.
		case "PageFeed_1":
			//----------------------
			//	ページ数が２ならば戻る
			//----------------------
			if( m_iPageNum == 1 ){
				return;
			}
			
			//------------------
			//	矢印無効
			//------------------
			m_ButtomArrow.GetComponent<BoxCollider2D>().enabled = false;
			
			//選択ボタン
			m_EnterButton.GetComponent<BoxCollider2D>().enabled = false;
			
			//------------------
			//	Animationを利用する
			//------------------
			m_iPageNum += 1;
			m_Anim.Play( "RightCategory2In" );
			break;
		// PageFeed_2 returns from page 1 to page 0. It re-enables the arrow and re-derives the
		// enter collider from the idol's open class id, since page 1 had switched it off; if no
		// entry matches, the collider stays off.
		case "PageFeed_2":
			//----------------------
			//	ページ数が１ならば戻る
			//----------------------
			if( m_iPageNum == 0 ){
				return;
			}
			
			//------------------
			//	矢印有効
			//------------------
			m_ButtomArrow.GetComponent<BoxCollider2D>().enabled = true;
			
			//--------------------
			//	選ばれているキャラのデータを検索する
			//--------------------
			int					iNewCharaNum	= CParamManager.Instance.m_IdolParam.GetNewIdolMax();
			CAsGetNewCharacter	pNewCharaData	= null;
			for( int i = 0; i < iNewCharaNum; ++i ){
				//	新アイドルの情報収集
				pNewCharaData = CParamManager.Instance.m_IdolParam.GetNewIdolParam( i );

				//	キャラＩＤが一致したら
				if( pNewCharaData != null && pNewCharaData.new_character.mst_character_id == m_AddIdolSelect.GetSelectIdolMstID() ){
					if( pNewCharaData.new_character.open_mst_class_id == 0 ){
						m_EnterButton.GetComponent<BoxCollider2D>().enabled = true;
					}else{
						m_EnterButton.GetComponent<BoxCollider2D>().enabled = false;
					}
					break;
				}
			}
			
			//------------------
			//	Animationを利用する
			//------------------
			m_iPageNum -= 1;
			m_Anim.Play( "RightCategory2Out" );
			break;
		}
	}
}
