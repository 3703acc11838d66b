using UnityEngine;

//ハッシュと文字列間の受け渡しを行うEnumクラス
//CSceneBase継承クラスを完全にJsonによって作りそうなら不要
public class CSceneList
{
	/// <summary>
	/// Pairs a Unity scene name with the name of the component class made for that scene.
	/// </summary>
	public struct stSceneInfo
	{
		public string m_sceneName;// シーン名
		public string m_className;// 生成するクラス名

		public stSceneInfo(string a_scene, string a_class)
		{
			m_sceneName = a_scene;
			m_className = a_class;
		}
	}

	// 各シーンの名前とコンポーネントの名前
	public static stSceneInfo[] m_SceneInfo = new stSceneInfo[]
	{
		new stSceneInfo("Title",				"CTitle"),		// TITLE
		new stSceneInfo("Home",					"CHome"),		// HOME
		new stSceneInfo("Menu",					"CMenu"),		// MENU
		new stSceneInfo("Adventure",			"CAdventure"),	// ADVENTURE
		new stSceneInfo("Story",				"CStoryMain"),	// STORY
		new stSceneInfo("Present",				"CPresent"),	// PRESENT
		new stSceneInfo("Music",				"CMusicMain"),	// MUSIC
		new stSceneInfo("Manage",				"CManageMain"),	// MANAGE
		new stSceneInfo("IdolSelect",			"CIdolSelect"),	// IDOL_SELECT
		new stSceneInfo("Costume",				"CCostume"),	// COSTUME
		new stSceneInfo("Shop",					"CShop"),		// SHOP
		new stSceneInfo("Setting",				"CSetting"),	// SETTING
		new stSceneInfo("Challenge",			"CChallenge"),	// CHALLENGE
		new stSceneInfo("Help",					"CHelp"),		// HELP
		new stSceneInfo("Support",				"CSupportMain"),// SUPPORT
		new stSceneInfo("Profile",				"CProfile"),	// PROFILE
		new stSceneInfo("CosCatalog",			"CCosCatalog"),	// COS_CATALOG
		new stSceneInfo("ItemList",				"CItemList"),	// ITEM_LIST
		new stSceneInfo("DataChange",			"CDataChange"),	// DATE_CHANGE
		new stSceneInfo("Activity",				"CActivityMain"),// ACTIVITY
		new stSceneInfo("StreetLive",			"CStreetLive"),	// STREET_LIVE
		new stSceneInfo("MusicSelect",			"CMusicSelectMain"),	// MUSIC_SELECT
		new stSceneInfo("Gacha",				"CGachaMain"),	// GACHA
		new stSceneInfo("CostumeIdolStatus",	"CCostumeIdolStatusMain"),	// COSTUME_IDOL_STATUS
		new stSceneInfo("CostumeList",			"CCostumeListMain"),	// COSTUME_LIST
		new stSceneInfo("CostumeStrengthening",	"CCostumeStrengtheningMain"),	// COSTUME_STRENGTHENING
		new stSceneInfo("GachaProduction",		"CGachaProduction"),	// GACHA_PRODUCTION
		new stSceneInfo("MusicResult",			"CResultMain"),	// MUSIC_RESULT
		new stSceneInfo("GachaWait",			"CGachaWait"),	// GACHA_WAIT
		new stSceneInfo("Friend",				"CFriend"),	// FRIEND
		new stSceneInfo("ResourceDownload",		"CResourceDownloadScene"),	// RESOURCE_DOWNLOAD
		new stSceneInfo("AfterTitle",			"CAfterTitle"),	// AFTER_TITLE
		new stSceneInfo("AddIdolSelect",		"CAddIdolSelect"),	// ADD_IDOL_SELECT
		new stSceneInfo("EventTop",				"CEventMain"),	// EVENT_TOP
	};

	// 各シーンで読み込むテーブルの種類
	public static int[] m_SceneJsonID = new int[]
	{
		0,		// 0 : TITLE
		31,		// 1 : HOME
		35,		// 2 : MENU
		16,		// 3 : ADVENTURE
		43,		// 4 : STORY
		39,		// 5 : PRESENT
		38,		// 6 : MUSIC
		34,		// 7 : MANAGE
		32,		// 8 : IDOL_SELECT
		23,		// 9 : COSTUME
		42,		// 10 : SHOP
		41,		// 11 : SETTING
		18,		// 12 : CHALLENGE
		30,		// 13 : HELP
		45,		// 14 : SUPPORT
		40,		// 15 : PROFILE
		19,		// 16 : COS_CATALOG
		33,		// 17 : ITEM_LIST
		24,		// 18 : DATA_CHANGE
		14,		// 19 : ACTIVITY
		44,		// 20 : STREET_LIVE
		37,		// 21 : MUSIC_SELECT
		29,		// 22 : GACHA
		20,		// 23 : COSTUME_IDOL_STATUS
		21,		// 24 : COSTUME_LIST
		22,		// 25 : COSTUME_STRENGTHENING
		27,		// 26 : GACHA_PRODUCTION
		36,		// 27 : MUSIC_RESULT
		28,		// 28 : GACHA_WAIT
		26,		// 29 : FRIEND
		0,		// 30 : RESOURCE_DOWNLOAD
		17,		// 31 : AFTER_TITLE
		15,		// 32 : ADD_IDOL_SELECT
		25,		// 33 : EVENT_TOP
	};

	/// <summary>
	/// The values are used as indices into m_SceneInfo and m_SceneJsonID. eMAX is the count, 34,
	/// and both arrays must have that many entries.
	/// </summary>
	public enum eSCENE
	{
		eTITLE,
		eHOME,
		eMENU,
		eADVENTURE,
		eSTORY,
		ePRESENT,
		eMUSIC,
		eMANAGE,
		eIDOL_SELECT,
		eCOSTUME,
		eSHOP,
		eSETTING,
		eCHALLENGE,
		eHELP,
		eSUPPORT,
		ePROFILE,
		eCOS_CATALOG,
		eITEM_LIST,
		eDATA_CHANGE,
		eACTIVITY,
		eSTREET_LIVE,
		eMUSIC_SELECT,
		eGACHA,
		eCOSTUME_IDOL_STATUS,
		eCOSTUME_LIST,
		eCOSTUME_STRENGTHENING,
		eGACHA_PRODUCTION,
		eMUSIC_RESULT,
		eGACHA_WAIT,
		eFRIEND,
		eRESOURCE_DOWNLOAD,
		eAFTER_TITLE,
		eADD_IDOL_SELECT,
		eEVENT_TOP,

		eMAX
	}
}
