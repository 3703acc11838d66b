/*
 * Drives a CCharacterPreview from outside. One of three Setup overloads records what to show: a
 * single garment, a wear set, or raw resource and part arrays. StartPreview later shows the view,
 * picks the class, forwards that data, places the character from the preview action list and
 * requests a load. The action list JSON loads in a coroutine started on the first Update after
 * Start, so StartPreview needs it finished. EndPreview hides the view and releases the character.
 */
using UnityEngine;
using System.Collections;
using JsonFx.Json;

public class CCharacterPreviewAll : MonoBehaviour
{
	public GameObject m_View;
	public GameObject m_Preview;
	public GameObject m_Camera;
	public CLookCursor m_LookCursor;

	private enum eMODE
	{
		eWEAR,
		eSET,
		eDIRECT,

		eMAX
	}

	private bool m_bLoadRequest;
	private CPreviewActionList m_ActionList;
	private int m_iLoadID;

	private eMODE m_eMode;
	private CAsWear m_Wear;
	private CAsWearSet m_WearSet;
	private CCharacterBase.eACCESSORY_DATA m_AccData = CCharacterBase.eACCESSORY_DATA.eMAX;
	private int[] m_DirectRes;
	private int[] m_DirectPart;
	/// <summary>
	/// -1 in set and garment modes makes the preview use the selected idol.
	/// </summary>
	private int m_iMstCharacterID = -1;

	// Use this for initialization
	void Start()
	{
		// Start only raises the flag; the coroutine starts on the next Update.
		m_bLoadRequest = true;
	}

	// Update is called once per frame
	void Update()
	{
		// JSON読込
		if(m_bLoadRequest)
		{
			StartCoroutine(LoadTable());
			m_bLoadRequest = false;
		}
	}

	// 編成された衣装を設定
	public void Setup(CAsWearSet a_WearSet)
	{
		m_eMode = eMODE.eSET;
		m_iMstCharacterID = -1;
		m_WearSet = a_WearSet;
	}

	// プレビュー用に衣装を設定
	public void Setup(CAsWear a_Wear, CCharacterBase.eACCESSORY_DATA a_AccData)
	{
		m_eMode = eMODE.eWEAR;
		m_iMstCharacterID = -1;
		m_Wear = a_Wear;
		m_AccData = a_AccData;
	}

	// プレビュー用に衣装を設定
	public void Setup(int a_mst_character_id, int[] a_Res, int[] a_Part)
	{
		m_eMode = eMODE.eDIRECT;
		m_iMstCharacterID = a_mst_character_id;
		m_DirectRes = a_Res;
		m_DirectPart = a_Part;
	}

	// プレビューを開始
	public void StartPreview()
	{
		m_View.SetActive(true);

		// クラス取得
		int class_num = 1;
		if(m_LookCursor != null)
		{
			class_num = m_LookCursor.m_Class;
		}else
		{
			// Without a cursor, the idol's 1-based class ID becomes the 0-based request index.
			class_num = CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetSelectIdolParam().mst_class_id - 1;
		}

		switch(m_eMode)
		{
		case eMODE.eWEAR:
			m_Preview.GetComponent<CCharacterPreview>().Setup(m_Wear, m_AccData);
			break;

		case eMODE.eSET:
			m_Preview.GetComponent<CCharacterPreview>().Setup(m_WearSet);
			break;

		case eMODE.eDIRECT:
			// Direct mode writes only the current class's request, and accessory part IDs are read
			// from m_DirectPart starting at index 3.
			for(int i=0; i<(int)CCharacterBase.CSetupParameter.eResourceType.eRT_MAX; ++i)
			{
				m_Preview.GetComponent<CCharacterPreview>().m_RequestParam[class_num].m_iPartID[i] = m_DirectRes[i];
			}
			for(int i=0; i<m_Preview.GetComponent<CCharacterPreview>().m_RequestParam[class_num].m_iAccPartsID.Length; ++i)
			{
				m_Preview.GetComponent<CCharacterPreview>().m_RequestParam[class_num].m_iAccPartsID[i] = m_DirectPart[3+i];
			}
			break;
		}

		int idol_id = 0;
		if(m_iMstCharacterID == -1)
		{
			idol_id = CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetSelectIdolParam().mst_character_id;
		}else
		{
			idol_id = m_iMstCharacterID;
		}

		// Json情報に合わせる
		CPreviewActionList.CClassData d_ListInfo = GetListInfo( idol_id, class_num+1 );

		// class_num+1 went to GetListInfo above because it takes a 1-based class.
		m_Preview.GetComponent<BoxCollider2D>().enabled = true;
		m_Preview.GetComponent<CCharacterPreview>().SetPos( d_ListInfo.CharaPos[0], d_ListInfo.CharaPos[1], d_ListInfo.CharaPos[2] );
		m_Preview.GetComponent<CCharacterPreview>().SetRot( d_ListInfo.CharaRot[0], d_ListInfo.CharaRot[1], d_ListInfo.CharaRot[2] );

		// In set and garment modes this passes -1, so the preview falls back to the selected idol.
		m_Preview.GetComponent<CCharacterPreview>().SetCharaID(m_iMstCharacterID);
		m_Preview.GetComponent<CCharacterPreview>().SetClassID(class_num);

		// 衣装・アクセの装着
		m_Preview.GetComponent<CCharacterPreview>().LoadRequest(false);
	}

	// プレビューを終了
	public void EndPreview()
	{
		m_View.SetActive(false);
		m_Preview.GetComponent<BoxCollider2D>().enabled = false;

		m_Preview.GetComponent<CCharacterPreview>().Release();
	}

	// 選択中のアイドルの情報取得
	CPreviewActionList.CClassData GetListInfo()
	{
		CAsGetMyCharacter Info = CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetSelectIdolParam();

		return GetListInfo(Info.mst_character_id, Info.mst_class_id);
	}

	// Jsonデータから選択されているアイドル・クラス情報を取得
	CPreviewActionList.CClassData GetListInfo(int a_mst_character_id, int a_mst_class_id)
	{
		for(int i=0; i<m_ActionList.preview_action_list.Length; ++i)
		{
			// MstIDから検索
			if(m_ActionList.preview_action_list[i].IdolID == a_mst_character_id)
			{
				// Returns data for the first matching idol; a class ID of 1 reads ClassData[0].
				return m_ActionList.preview_action_list[i].ClassData[a_mst_class_id-1];
			}
		}

		Debug.LogError("IDOL_ERROR");
		return null;
	}

	// Json読込
	IEnumerator LoadTable()
	{
		CResourceManager d_ResourceManegaer = CMonoSingleton<CResourceManager>.Instance;

		// 読込開始
		m_iLoadID = d_ResourceManegaer.Load( (int)CDefine.FILE_CATEGORY.kJSON, (int)CResourcePathManager.FILE_APACK_JSON.preview_action_list );

		// 読込終了待ち
		while (d_ResourceManegaer.IsLoadEnd(m_iLoadID) != true)
		{
			yield return null;
		}

		// Jsonデータ取得
		string d_TableData = CMonoSingleton<CResourceManager>.Instance.GetTableData(m_iLoadID);
		m_ActionList = JsonReader.Deserialize<CPreviewActionList>(d_TableData);
	}
}
