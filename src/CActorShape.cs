/*
 * Loads each positive model id of the setup list from one category in a coroutine, waits until all
 * are loaded, then instantiates them. The first model becomes m_Object and the rest are parented
 * under it. The model is placed under this component's object or a named scene node, hidden, and
 * given its motion. m_bCreate is set only after that, so IsLoadEnd stays false for the whole load.
 */
using UnityEngine;
using System.Collections;
//----------------------------------------------
//	CActorShape.cs
//      形状(背景・エフェクトなど)アクター
//----------------------------------------------

/// <summary>
/// An actor made of one loaded model (background, effect, prop): loads m_iModelIDList[0] from
/// m_iCategory, builds it hidden under its own object (or the node m_sAttachNodeName), then loads
/// the motion if one is given.
/// </summary>
public class CActorShape : CActorBase
{
	public class CSetupParameter : CActorBase.CSetupParameter
	{
		public CSetupParameter()
			: base()
		{
			m_sAttachNodeName = null;
		}

		/// <summary>
		/// 付けるノード名(空なら自分のオブジェクトの下)
		/// </summary>
		public string m_sAttachNodeName
		{
			get;
			set;
		}
	}

	/// <summary>
	/// 生成(ロード開始)
	/// </summary>
	public override bool Create(CActorBase.CSetupParameter a_SetupParam)
	{
		if (a_SetupParam == null || a_SetupParam.m_iModelIDList == null)
		{
			return false;
		}
		m_SetupParam = a_SetupParam;

		// Slots are reset before the category check, so a failed Create still leaves an array that
		// Release can walk.
		m_iLoadIndex = new int[m_SetupParam.m_iModelIDList.Length];
		for (int i = 0; i < m_iLoadIndex.Length; i++)
		{
			m_iLoadIndex[i] = kINVALID_RESOURCE_INDEX;
		}

		if (m_SetupParam.m_iCategory == kINVALID_RESOURCE_CATEGORY)
		{
			return false;
		}

		m_bCreate = false;
		StartCoroutine(EnumLoad());
		return true;
	}

	/// <summary>
	/// ロード
	/// </summary>
	private IEnumerator EnumLoad()
	{
		CResourceManager res = CResourceManager.Instance;

		for (int i = 0; i < m_iLoadIndex.Length; i++)
		{
			// Ids of 0 or below keep kINVALID_RESOURCE_INDEX and are skipped in the wait and the
			// build.
			if (m_SetupParam.m_iModelIDList[i] > kINVALID_RESOURCE_ID)
			{
				m_iLoadIndex[i] = res.Load(m_SetupParam.m_iCategory, m_SetupParam.m_iModelIDList[i]);
			}
		}

		// ロード待ち
		for (int i = 0; i < m_iLoadIndex.Length; i++)
		{
			if (m_iLoadIndex[i] == kINVALID_RESOURCE_INDEX)
			{
				continue;
			}
			// All loads are requested first and then waited on one after another, checking once
			// per frame.
			while (!res.IsLoadEnd(m_iLoadIndex[i]))
			{
				yield return 0;
			}
		}

		SetUpObject();
	}

	/// <summary>
	/// 初期化(ロード済みリソースから組み直す)
	/// </summary>
	public override void Setup(CActorBase.CSetupParameter a_SetupParam)
	{
		// Rebuilds only when no model exists, reusing the load indexes from an earlier Create.
		if (m_Object != null)
		{
			return;
		}
		m_Motion.Release();
		m_SetupParam = a_SetupParam;
		SetUpObject();
	}

	/// <summary>
	/// ターゲットオブジェクトの生成
	/// </summary>
	private void SetUpObject()
	{
		CResourceManager res = CResourceManager.Instance;

		// 先頭のモデルが本体、残りは本体の子にする
		for (int i = 0; i < m_iLoadIndex.Length; i++)
		{
			if (m_iLoadIndex[i] == kINVALID_RESOURCE_INDEX)
			{
				continue;
			}
			GameObject src = res.GetData(m_iLoadIndex[i]) as GameObject;
			if (src == null)
			{
				continue;
			}
			GameObject obj = Object.Instantiate(src) as GameObject;
			obj.name = src.name;
			if (m_Object == null)
			{
				m_Object = obj;
			}
			else
			{
				obj.transform.SetParent(m_Object.transform, false);
			}
		}

		if (m_Object == null)
		{
			// モデルが無くても空のオブジェクトで進める
			m_Object = new GameObject("shape");
		}

		// 自分の下に付けてから、指定ノードがあればそちらへ
		Attach(gameObject, gameObject.name);
		CSetupParameter param = m_SetupParam as CSetupParameter;
		if (param != null && !string.IsNullOrEmpty(param.m_sAttachNodeName))
		{
			Attach(null, param.m_sAttachNodeName);
		}

		// とりあえず表示しない
		SetActive(false);

		// Only motion ids above 0 start a load, so both 0 and -1 mean no motion.
		if (m_SetupParam.m_iMotionID > kINVALID_RESOURCE_ID)
		{
			LoadMotion(m_SetupParam.m_iMotionID);
		}

		m_bCreate = true;
	}
}
