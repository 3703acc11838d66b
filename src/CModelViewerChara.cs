/**
 * CModelViewerChara.cs
 * キャラクター表示管理
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/**
 * [CModelViewerChara]
 * キャラクター管理クラス
 */
[AddComponentMenu("ModelViewer/ModelViewerChara")]
public class CModelViewerChara : CCharacterBase {

    /** 表示名称 */
    private string m_ObjName = "root_hip";

    /** パーツ数 */
    private int m_iPartsMax;

	/** モーションID */
	private int m_iMotionID;

	/** モーフ */
	private int m_iMorph;

	/**
	 * [Create]
	 * 生成
	 */
    public bool Create(CActorBase.CSetupParameter a_SetupParam, string a_ObjName, string a_HeadPath, string a_TopsPath, string a_BottomsPath) {
        // Create returns false in every case; callers learn that loading finished from m_bCreate,
        // set at the end of EnumLoad.
        bool bResult = false;
        m_ObjName = a_ObjName;

        m_iPartsMax = (int)CCharaDefine.ePARTS.EP_MAX;
        m_SetupParam = a_SetupParam as CCharacterBase.CSetupParameter;
        // One load handle slot per part, indexed by CCharaDefine.ePARTS.
        m_iLoadIndex = new int[m_iPartsMax];

        // コルーチンの起動
        StartCoroutine(EnumLoad(a_HeadPath, a_TopsPath, a_BottomsPath));
        
		return bResult;
	}

	/**
	 * [EnumLoad]
	 * ロードコールチン
     * モデル読み込み作成
     * a_HeadPath    ... 頭パス
     * a_TopsPath    ... 体上パス
     * a_BottomsPath ... 体下パス
	 */
    private IEnumerator EnumLoad(string a_HeadPath, string a_TopsPath, string a_BottomsPath)
    {
        int loadIndex = 0;
        CResourceManager res = CMonoSingleton<CResourceManager>.Instance;
        GameObject body = null;

        // 体のモデル作成
        if ( a_TopsPath != string.Empty ) {
            // The tops model is optional: an empty path skips it and leaves body null.
            loadIndex = res.Load(a_TopsPath);
            // Each load is polled once per frame until the resource manager reports it finished.
            while (!res.IsLoadEnd(loadIndex)) {
                yield return 0;
            }

            body = Instantiate(res.GetData(loadIndex)) as GameObject;
            m_iLoadIndex[(int)CCharaDefine.ePARTS.EP_HAIR] = loadIndex;
            // The loaded parts stay inactive because they only supply pieces to AttachHip and are
            // destroyed afterwards.
            body.SetActive(false);
        }

        // 頭のモデル作成
        loadIndex = res.Load(a_HeadPath);
        while (!res.IsLoadEnd(loadIndex))
        {
            yield return 0;
        }

        GameObject head = Instantiate(res.GetData(loadIndex)) as GameObject;
        m_iLoadIndex[(int)CCharaDefine.ePARTS.EP_HEAD] = loadIndex;
        head.SetActive(false);

        // 下部モデル作成
        loadIndex = res.Load(a_BottomsPath);
        while (!res.IsLoadEnd(loadIndex)) {
            yield return 0;
        }

        // The bottoms model becomes m_Object, the instance that is kept, and is renamed to
        // m_ObjName.
        m_Object = Instantiate(res.GetData(loadIndex)) as GameObject;
        m_iLoadIndex[(int)CCharaDefine.ePARTS.EP_CHARA] = loadIndex;
        m_Object.name = m_ObjName;

        // Body and head are merged into the character here, before those temporary instances are
        // destroyed below.
        AttachHip(body, head);

        /** 付け替え */
        Attach(this.gameObject, this.gameObject.name);

        // 余りは破棄
        if ( body != null ) {
            Destroy(body);
        }
        Destroy(head);

        // 非表示
        SetActive(false);

        // モデルの読み込み完了
        LoadEndProc();

        // Set last, so it only becomes true once the model is assembled, hidden and its renderers
        // configured.
        m_bCreate = true;
    }

	/// <summary>
	/// 読み込み完了時の処理
	/// </summary>
    protected override void LoadEndProc()
    {
        foreach (GameObject idol in m_Object.GetChildren(true))
        {
            SkinnedMeshRenderer[] renderers = idol.GetComponentsInChildren<SkinnedMeshRenderer>(true);
            foreach (SkinnedMeshRenderer renderer in renderers)
            {
                // Skinned meshes keep updating while off screen, so their bounds follow the
                // animation even when they are not visible.
                renderer.updateWhenOffscreen = true;
            }
        }
    }
    

}
