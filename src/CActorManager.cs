using UnityEngine;
using System.Collections.Generic;
//----------------------------------------------
//	CActorManager.cs
//      アクター管理
//----------------------------------------------

/// <summary>
/// Holds every actor by handle. CreateActorComponent makes the actor's object under the manager
/// (kept across scenes), Attach starts its load and returns the handle, Detach releases and
/// destroys it. One actor may be registered as the main character.
/// </summary>
public class CActorManager : CMonoSingleton<CActorManager>
{
	public const int kINVALID_HANDLE = -1;

	/// <summary>
	/// アクターの標準リソースカテゴリ
	/// </summary>
	public enum DefaultCharacterCategory
	{
		eIDLE = (int)CDefine.FILE_CATEGORY.kCHARA,		// キャラクター
		eEFFECT = (int)CDefine.FILE_CATEGORY.kEFFECT,	// エフェクト
		eBG = (int)CDefine.FILE_CATEGORY.kBG,			// 背景
	};

	// ハンドル = リストのインデックス(空きはnull)
	private List<CActorBase> m_ActorList = new List<CActorBase>();
	private int m_iMainCharacterHandle = kINVALID_HANDLE;

	/// <summary>
	/// アクターのコンポーネントを生成(自分の子オブジェクトに付ける)
	/// </summary>
	public T CreateActorComponent<T>() where T : CActorBase
	{
		GameObject obj = new GameObject(typeof(T).Name);
		obj.transform.SetParent(transform, false);
		return obj.AddComponent<T>();
	}

	/// <summary>
	/// 登録してロード開始。ハンドルを返す(失敗は-1)
	/// </summary>
	public int Attach(CActorBase a_Actor, CActorBase.CSetupParameter a_SetupParam)
	{
		if (a_Actor == null)
		{
			return kINVALID_HANDLE;
		}

		int iHandle = m_ActorList.IndexOf(null);
		if (iHandle < 0)
		{
			iHandle = m_ActorList.Count;
			m_ActorList.Add(null);
		}
		m_ActorList[iHandle] = a_Actor;

		if (!a_Actor.Create(a_SetupParam))
		{
			Debug.LogWarning("CActorManager::Attach Create failed : " + a_Actor.name);
		}
		return iHandle;
	}

	/// <summary>
	/// 登録解除。リソースを解放してオブジェクトを破棄
	/// </summary>
	public void Detach(int a_iHandle)
	{
		CActorBase actor = GetActor(a_iHandle);
		if (actor == null)
		{
			return;
		}
		m_ActorList[a_iHandle] = null;
		if (a_iHandle == m_iMainCharacterHandle)
		{
			m_iMainCharacterHandle = kINVALID_HANDLE;
		}

		actor.Release();
		Object.Destroy(actor.gameObject);
	}

	/// <summary>
	/// 全解除
	/// </summary>
	public void DetachAll()
	{
		for (int i = 0; i < m_ActorList.Count; i++)
		{
			Detach(i);
		}
		m_ActorList.Clear();
		m_iMainCharacterHandle = kINVALID_HANDLE;
	}

	/// <summary>
	/// ハンドルからアクター取得(無ければnull)
	/// </summary>
	public CActorBase GetActor(int a_iHandle)
	{
		if (a_iHandle < 0 || a_iHandle >= m_ActorList.Count)
		{
			return null;
		}
		CActorBase actor = m_ActorList[a_iHandle];
		// 外から破棄されていたら空き扱い
		if (actor == null)
		{
			m_ActorList[a_iHandle] = null;
			return null;
		}
		return actor;
	}

	/// <summary>
	/// ロード終了したか(無いハンドルは終了扱い)
	/// </summary>
	public bool IsLoadEnd(int a_iHandle)
	{
		CActorBase actor = GetActor(a_iHandle);
		if (actor == null)
		{
			return true;
		}
		return actor.IsLoadEnd();
	}

	#region MainCharacter
	/// <summary>
	/// メインキャラとして登録(前のメインキャラは解除)
	/// </summary>
	public int AttachMainCharacter(CActorBase a_Actor, CActorBase.CSetupParameter a_SetupParam)
	{
		DetachMainCharacter();
		m_iMainCharacterHandle = Attach(a_Actor, a_SetupParam);
		return m_iMainCharacterHandle;
	}

	public T GetMainCharacter<T>() where T : CActorBase
	{
		return GetActor(m_iMainCharacterHandle) as T;
	}

	public void DetachMainCharacter()
	{
		if (m_iMainCharacterHandle != kINVALID_HANDLE)
		{
			Detach(m_iMainCharacterHandle);
		}
		m_iMainCharacterHandle = kINVALID_HANDLE;
	}
	#endregion
}
