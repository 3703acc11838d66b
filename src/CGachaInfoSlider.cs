/*
 * Runs the auto-scrolling gacha banner carousel. Callers add entries with SetBannerData and then
 * call Create, which starts loading each banner's atlas and sets Update to step 1. Update polls
 * WaitCreate until every load ends; WaitCreate then clones one banner object per entry into the
 * grid, centers the chosen one and moves to step 2, where the center advances every five seconds.
 * The onCenter callback keeps the center index up to date, and the getters translate it back into
 * the entry list, which differs from the object list when there are exactly two entries.
 */
using UnityEngine;
using System.Collections.Generic;

public class CGachaInfoSlider : MonoBehaviour
{
	// ガチャ種別 (CAsGacha.gacha_type)
	public enum eGACHA_TYPE
	{
		GACHA_NORMAL = 1,	// 通常
		GACHA_PREMIUM,		// プレミアム
		GACHA_ACCE,			// アクセサリ
	};

	public struct stBannerParam
	{
		public int m_mstGachaID;
		public int m_GachaType;
		public int m_GachaEventFlag;
		public int m_ResourceID;
		public string m_SpriteName;
	};
	/// <summary>
	/// Seconds between automatic moves. A drag or an arrow click restarts the full wait.
	/// </summary>
	const float m_fBannerTimeMax = 5.0f;

	public CGachaWait			m_GachaWait;

	public UIGrid				m_Grid;					// グリッド
	public GameObject			m_RightArrow;				// 右矢印
	public GameObject			m_LeftArrow;				// 左矢印
	public GameObject			m_OriginalList;	// オリジナルのリストデータ

	private float				m_fBannerTimer;			// バナー移動時間
	private UIScrollView		m_ScrollView;			// スクロールビュー
	private UICenterOnChild		m_CenterOnChild;		// 中心位置検知クラス

	//リソース配列
	private List<stBannerParam>		m_BannerList = new List<stBannerParam>();		// バナーリスト情報
	/// <summary>
	/// Holds one load handle per entry in m_BannerList, while m_BannerListObj may hold more objects
	/// than there are entries.
	/// </summary>
	private int[]					m_BannerListResourceIndex;						// バナーリソースリスト
	private GameObject[]			m_BannerListObj;								// バナーオブジェクトリスト
	/// <summary>
	/// Holds the slot number of the centered object, so it counts objects, not entries. With two
	/// entries it can reach 3.
	/// </summary>
	private int					m_iCenterIndex;			// 中心に位置しているバナーのインデックス
	/// <summary>
	/// Step 0 means nothing has been created, step 1 means loads are pending, and step 2 means the
	/// carousel is running; IsCreateEnd reads this value.
	/// </summary>
	private int				m_iStep;				// 進行ステップ
	
	/* ---------- プロセスメソッド ---------- */
	// Use this for initialization
	void Start ()
	{
		m_fBannerTimer = m_fBannerTimeMax;
		m_ScrollView = gameObject.FindDeep( "Scroll View").GetComponent<UIScrollView>();
		m_CenterOnChild = m_ScrollView.gameObject.FindDeep( "Grid").GetComponent<UICenterOnChild>();
	}

	public void Release()
	{
		int i;
		// Reads the handle array that Create allocates, so Create must have run first. Handles
		// equal to -1 are skipped.
		for( i = 0; i < m_BannerListResourceIndex.Length; i++)
		{
			if (m_BannerListResourceIndex[i] != -1 )
			{
				CMonoSingleton<CResourceManager>.Instance.Unload( m_BannerListResourceIndex[i]);
			}
		}
	}

	// ドラッグはマニュアルで行われるため、バナーの移動を初期化
	public void OnDragOver()
	{
		m_fBannerTimer = m_fBannerTimeMax;
	}

	public void OnClick()
	{
		CMonoSingleton<CSoundManager>.Instance.Play( CSoundManager.eSoundType.eST_SE, 8, 2, false, 0, false, 0 );

		// Reads the entry under the centered banner, so at least one entry must exist.
		m_GachaWait.OnClickBanner( GetCenterGachaMstID(), GetCenterGachaType(), GetCenterGachaEventFlag() );
	}

	// Update is called once per frame
	void Update ()
	{
		// Step 0 and any value above 2 do nothing each frame.
		switch ( m_iStep)
		{
			// 生成開始
			case 0:
			// 生成完了
			default:
			break;

			// リソース確認
			case 1:
				if ( WaitCreate())
				{
					m_iStep++;
				}
			break;

			// 有効
			case 2:
				if ( m_BannerList.Count <= 0)
				{
					// バナーがないので動かさない
					break;
				}

				// タイマー経過
				m_fBannerTimer -= Time.deltaTime;
				// Subtracts frame time from the timer. At 60 fps, about 300 frames pass before one
				// move, and then the timer is refilled.
				if( m_fBannerTimer <= 0)
				{
					MoveBanner( true);
					m_fBannerTimer = m_fBannerTimeMax;
				}

			break;
		}
	}

	/*
	 * @brief バナーの移動
	 * @param a_bNext 次へ移動するか
	 */
	private void MoveBanner( bool a_bNext)
	{
		if( m_BannerListObj.Length <= 0)
		{
			return;
		}

		// Wraps at both ends of the object list. With three objects, moving next from 2 gives 0,
		// and moving back from 0 gives 2. With one object, both directions recenter the same
		// banner.
		int index = m_iCenterIndex;
		if( a_bNext)
		{
			index++;
			if( m_BannerListObj.Length <= index)
			{
				index = 0;
			}
		}
		else
		{
			index--;
			if( index < 0)
			{
				index = m_BannerListObj.Length-1;
			}
		}

		// 中央に移動
		m_CenterOnChild.CenterOn( m_BannerListObj[index].transform);
	}

	/*
	 * @brief バナーの情報を入力
	 * @param a_param パラメータ詳細
	 */
	public void SetBannerData( stBannerParam a_param)
	{
		// 子リストに追加
		m_BannerList.Add( a_param);
	}

	/*
	 * @brief クリエイト処理
	 */
	public void Create( int a_defaultCenterIndex = 0)
	{
		int i;

		m_BannerListResourceIndex = new int[ m_BannerList.Count];

		int listCnt = m_BannerList.Count;
		// Two entries become four objects. WaitCreate fills slots 2 and 3 with copies of entries 0
		// and 1.
		if ( m_BannerList.Count == 2)
		{
			// 2つの時は、表示を安定させるため4つにする
			listCnt += 2;
		}

		m_BannerListObj = new GameObject[listCnt];
		for( i = 0; i < m_BannerList.Count; i++)
		{
			m_BannerListResourceIndex[i] = CMonoSingleton<CResourceManager>.Instance.Load( (int)CDefine.FILE_CATEGORY.k2D, m_BannerList[i].m_ResourceID);
		}

		// Must be below the object count, because WaitCreate centers the object at this index.
		m_iCenterIndex = a_defaultCenterIndex;

		// 次に
		m_iStep = 1;
	}

	/*
	 * @brief リソース読み込みのチェック
	 * @return bool false:wait true:終了
	 */
	private	bool WaitCreate()
	{
		int i;

		// 待機
		for( i = 0; i < m_BannerListResourceIndex.Length; i++)
		{
			// 読み込み完了チェック
			if (CMonoSingleton<CResourceManager>.Instance.IsLoadEnd( m_BannerListResourceIndex[i]) == false)
			{
				// Returns at the first unfinished load, so Update tries again on the next frame.
				return false;
			}
		}

		// リストが0なら生成しない
		if( m_BannerList.Count == 0)
		{
			// With no entries the step still advances, which leaves an empty carousel that Update
			// never moves.
			return true;
		}

		// バナー生成
		for( i = 0; i < m_BannerList.Count; i++)
		{
			AddBanner( i, i);
		}

		// 2つの時はダミーを作る
		if( m_BannerList.Count == 2)
		{
			// The copies reuse the loaded atlas and data of entries 0 and 1, so the slots show the
			// entries in the order 0, 1, 0, 1.
			AddBanner( 0, 2);
			AddBanner( 1, 3);
		}
		
		// 表示を整える
		UIWrapContent wrap = m_Grid.GetComponent<UIWrapContent>();
		// Arranges the new children in the grid before the code centers on one of them.
		m_Grid.Reposition();
		wrap.SortBasedOnScrollMovement();
		wrap.WrapContent();

		m_CenterOnChild.CenterOn( m_BannerListObj[m_iCenterIndex].transform);
		// Each object's name is its slot number as a string, so parsing the name of the centered
		// object gives its slot. This keeps m_iCenterIndex correct after drags as well as after
		// MoveBanner.
		m_CenterOnChild.onCenter = (GameObject a_obj) => {
			m_iCenterIndex = int.Parse( a_obj.name);
		};

		return true;
	}

	// バナーの追加
	private void AddBanner( int a_infoIndex, int a_manageIndex)
	{
		GameObject obj = Instantiate( m_OriginalList) as GameObject;
		obj.transform.parent	= m_Grid.gameObject.transform;
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localScale = Vector3.one;
		obj.transform.localRotation  = Quaternion.identity;
		obj.name = a_manageIndex.ToString();

		// The sprite is set only when the loaded data is a GameObject with a UIAtlas and the clone
		// has a UISprite; otherwise the clone keeps the template's look.
		GameObject atlasObj = CMonoSingleton<CResourceManager>.Instance.GetData( m_BannerListResourceIndex[a_infoIndex]) as GameObject;
		UISprite	sprite = obj.GetComponent<UISprite>();
		if ((atlasObj != null)&&(sprite != null))
		{
			// テクスチャ設定
			UIAtlas manager = atlasObj.GetComponent<UIAtlas>();
			if ( manager != null)
			{
				sprite.atlas = manager;
				sprite.spriteName = m_BannerList[a_infoIndex].m_SpriteName;
			}
		}

		// リストに登録
		m_BannerListObj[a_manageIndex] = obj;
	}

	/*
	 * @brief 矢印クリック
	 * @param a_Obj クリックされたオブジェクト
	 */
	public void ArrowClick( GameObject a_Obj)
	{
		// SE再生
		CMonoSingleton<CSoundManager>.Instance.Play( CSoundManager.eSoundType.eST_SE, 7, 1, false, 0, false, 0 );

		m_fBannerTimer = m_fBannerTimeMax;
		// Only the two named arrow objects move the banners. Any other name just plays the sound
		// and resets the timer.
		switch( a_Obj.name)
		{
			case "Info_Arrow_Left":
				MoveBanner( false);
			break;
			case "Info_Arrow_Right":
				MoveBanner( true);
			break;
		}
	}

	/*
	 * @brief クリック可能にする
	 * @param a_Active 可能にするか
	 */
	public void SetClickActive(bool a_Active)
	{
		// Covers every child of the grid, including the copies.
		foreach ( Transform ts in m_Grid.transform)
		{
			BoxCollider2D box = ts.gameObject.GetComponent<BoxCollider2D>();
			if (box != null)
			{
				box.enabled = a_Active;
			}
		}

		BoxCollider2D leftBox = m_LeftArrow.GetComponent<BoxCollider2D>();
		if (leftBox != null)
		{
			leftBox.enabled = a_Active;
		}

		BoxCollider2D rightBox = m_RightArrow.GetComponent<BoxCollider2D>();
		if (rightBox != null)
		{
			rightBox.enabled = a_Active;
		}
	}

	/*
	 * @brief 生成完了していれば
	 * @return bool true:完了
	 */
	public bool IsCreateEnd()
	{
		bool ret = false;

		// Step 1 is the only state reported as not finished.
		if(( m_iStep == 0)||
			( m_iStep == 2))
		{
			ret = true;
		}

		return ret;
	}

	/*
	 * @brief 中央に配置してあるバナーのガチャマスタIDをとってくる
	 * @return int ガチャマスタID
	 */
	public int GetCenterGachaMstID()
	{
		int iIndex;
		iIndex = m_iCenterIndex;
		// With two entries, this maps object slots back to entries: slot 2 gives entry 0 and slot
		// 3 gives entry 1. With any other count, slots and entries match one to one.
		if ( m_BannerList.Count == 2)
		{
			if ( iIndex >= 2)
			{
				iIndex %= 2;
			}
		}

		return m_BannerList[iIndex].m_mstGachaID;
	}

	/*
	 * @brief 中央に配置してあるバナーのガチャタイプをとってくる
	 * @return int ガチャタイプ
	 */
	public int GetCenterGachaType()
	{
		int iIndex;
		iIndex = m_iCenterIndex;
		if ( m_BannerList.Count == 2)
		{
			if ( iIndex >= 2)
			{
				iIndex %= 2;
			}
		}

		return m_BannerList[iIndex].m_GachaType;
	}

	/*
	 * @brief 中央に配置してあるバナーのイベントフラグをとってくる
	 * @return int イベントフラグ
	 */
	public int GetCenterGachaEventFlag()
	{
		int iIndex;
		iIndex = m_iCenterIndex;
		if ( m_BannerList.Count == 2)
		{
			if ( iIndex >= 2)
			{
				iIndex %= 2;
			}
		}

		return m_BannerList[iIndex].m_GachaEventFlag;
	}
}
