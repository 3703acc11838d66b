/*
 * Fills the lower result panel with one icon for each item the live granted, reading the list from
 * the shared music parameters. For each item, Setup picks an icon template by reward production
 * type and clones it. It fills a create-data struct from the item and passes it to the clone's
 * Create. It then parents the clone under the icon root and places it in a single horizontal row.
 */
using UnityEngine;


public class CResultDownWindow : MonoBehaviour
{
	[SerializeField]
	private GameObject m_GetIcon			= null;		//	[	GetIcon ROOT		]
	[SerializeField]
	private GameObject m_IconRoot		= null;		//	[	Icon ROOT		]
	[SerializeField]
	private CIconCoin  m_CoinBase		= null;		//	[ 	Coin Icon BASE		]
	[SerializeField]
	private CIconCostume m_CostumeBase	= null;		//	[ 	Costume Icon BASE	]
	[SerializeField]
	private CIconItem  m_ItemBase		= null;		//	[ 	Item Icon BASE		]

	[SerializeField]
	private CIconCostumeExpItem m_CosStrengtheningBase	= null;		//	[ 	CostumeStrengthening Icon BASE	]

	/// <summary>
	/// Needs the end-of-live data to be stored in CParamManager first. Each call clones new icons
	/// and never removes earlier ones, so a second call adds a second set under the root.
	/// </summary>
	public void Setup()
	{
		//	ライブデータ取得
		CMusicParam l_MusicParam = CParamManager.Instance.m_MusicParam;
		//	もらったアイテムが無かったら終わる
		if( l_MusicParam.m_EndLive.get_item_list == null )
		{
			// Only a null list hides the group. An empty array skips the loop and leaves the group
			// shown with no icons.
			m_GetIcon.SetActive( false );
			return;
		}
		//	もらったアイテムたち
		for( int i = 0 ; i < l_MusicParam.m_EndLive.get_item_list.Length ; i++ )
		{
			//	インスタンス格納用
			GameObject l_g = null;

			//	GetItem
			CAsLiveGetItem l_AsItem = l_MusicParam.m_EndLive.get_item_list[i];

			//	どれか判定
			switch( l_MusicParam.m_EndLive.get_item_list[ i ].mst_reward_production_type_id )
			{
				// Each case clones the inspector template instead of using it directly, so the
				// template itself is never filled or moved.
				case 3:		//	COIN判定

					//	BaseReSet
					l_g = GameObject.Instantiate( m_CoinBase.gameObject ) as GameObject;
					CIconCoin l_CoinIcon = l_g.GetComponent<CIconCoin>();

					//	CreateData
					CIconBase.stCreateIconData l_CoinData = new CIconBase.stCreateIconData();
					l_CoinData.mst_reward_type_id	= l_AsItem.mst_reward_type_id;
					l_CoinData.num					= l_AsItem.num;
					l_CoinData.resource_id			= l_AsItem.resource_id;
					l_CoinData.sprite_name			= l_AsItem.sprite_name;
					l_CoinData.obj_id				= l_AsItem.obj_id;

					l_CoinIcon.Create( l_CoinData );

					break;

				case 2:	//	Costume判定

					//	BaseReSet
					l_g = GameObject.Instantiate( m_CostumeBase.gameObject ) as GameObject;
					CIconCostume l_CostumeIcon = l_g.GetComponent<CIconCostume>();
					
					//	CreateData
					CIconBase.stCreateIconData l_ConData = new CIconBase.stCreateIconData();
					l_ConData.mst_reward_type_id	= l_AsItem.mst_reward_type_id;
					l_ConData.num					= l_AsItem.num;
					l_ConData.resource_id			= l_AsItem.resource_id;
					l_ConData.sprite_name			= l_AsItem.sprite_name;
					l_ConData.obj_id				= l_AsItem.obj_id;
					// Only the costume and costume-strengthening cases look up the wear master
					// record by obj_id, and only the costume case passes the wear color.
					l_ConData.mst_wear_color_id		= l_AsItem.mst_wear_color_id;
					l_ConData.mst_wear_data			= CTableManager.Instance.m_MstWear.GetMstWearData( l_AsItem.obj_id );
					
					l_CostumeIcon.Create( l_ConData );
					break;
	
				case 9:		//	アイテム判定

					//	BaseReSet
					l_g = GameObject.Instantiate( m_ItemBase.gameObject ) as GameObject;
					CIconItem l_ItemIcon = l_g.GetComponent<CIconItem>();
	
					//	CreateData
					CIconBase.stCreateIconData l_ItemData = new CIconBase.stCreateIconData();
					l_ItemData.mst_reward_type_id	= l_AsItem.mst_reward_type_id;
					l_ItemData.num					= l_AsItem.num;
					l_ItemData.resource_id			= l_AsItem.resource_id;
					l_ItemData.sprite_name			= l_AsItem.sprite_name;
					l_ItemData.obj_id				= l_AsItem.obj_id;

					l_ItemIcon.Create( l_ItemData );
					break;

				case 1:	//	CostumeStrengthening

					//	BaseReSet
					l_g = GameObject.Instantiate( m_CosStrengtheningBase.gameObject ) as GameObject;
					CIconCostumeExpItem l_CostumeExpItemIcon = l_g.GetComponent<CIconCostumeExpItem>();
	
					//	CreateData
					CIconBase.stCreateIconData l_costumexpData = new CIconBase.stCreateIconData();
					l_costumexpData.mst_wear_data			= CTableManager.Instance.m_MstWear.GetMstWearData( l_AsItem.obj_id );
					l_costumexpData.mst_reward_type_id		= l_AsItem.mst_reward_type_id;
					l_costumexpData.num						= l_AsItem.num;
					l_costumexpData.resource_id				= l_AsItem.resource_id;
					l_costumexpData.sprite_name				= l_AsItem.sprite_name;
					l_costumexpData.obj_id					= l_AsItem.obj_id;
					
					l_CostumeExpItemIcon.Create( l_costumexpData );
					break;

				default:
					// An unknown production type logs and returns. Items after it in the list get
					// no icon, while icons already made stay in place.
					Debug.LogError( "not Result Icon Pattern:" + l_MusicParam.m_EndLive.get_item_list[i].mst_reward_production_type_id );
					return;
			}

			///	---------------------------	Root設定	---------------------------	///

			Transform l_tr = l_g.GetComponent<Transform>();

			//	生成
			l_tr.parent				= m_IconRoot.transform;
			// Resetting the local transform puts the clone in the root's space at unit scale.
			// localPosition is then replaced just below by the row layout.
			l_tr.localPosition		= Vector3.zero;
			l_tr.localRotation		= Quaternion.identity;
			l_tr.localScale			= Vector3.one;

			l_g.SetActive( true );

			//	アイコン位置設定
			//	今は横並びのみ
			const int l_IconWidth = 120;
			// Icons are spaced 120 units apart by list index, so item 0 sits at x=0 and item 2 at
			// x=240.
			Vector3   l_IconRottX	= new Vector3( ( 0 + l_IconWidth * i ), 0.0f, 0.0f );
			l_tr.localPosition		= l_IconRottX;


		}
	}
}
