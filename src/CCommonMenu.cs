/*
 * Runs the common navigation menu. On Start it restores the shown or hidden state from the shared
 * CommonMenuIn flag and plays the current scene's tab clip on Animator layer 1. A click maps the
 * clicked object's name to a scene ID and an optional creation parameter, exposes them through
 * m_SceneID and m_param, and hands this component to the registered EventDelegates. PlayAnimation
 * keeps CommonMenuIn in step with the clip it plays, so a later Start can restore it.
 */
using System.Collections.Generic;
using UnityEngine;

public class CCommonMenu : CMonoSingleton<CCommonMenu>
{
	public List<EventDelegate> m_Event = new List<EventDelegate>();

	private Animator m_Anim;

	private bool m_bClick = true;

	/// <summary>
	/// Indexed by scene ID, and each entry names the layer-1 clip for that scene. The array must
	/// keep 34 entries to match the bound that Start checks.
	/// </summary>
	private string[] m_ActiveAnimList = new string[34]
	{
		string.Empty,
		"Active_Home",
		"Active_Menu",
		string.Empty,
		"Active_Menu",
		"Active_Home",
		string.Empty,
		"Active_Manage",
		"Active_Home",
		"Active_Manage",
		"Active_Shop",
		"Active_Menu",
		"Active_Menu",
		"Active_Menu",
		"Active_Menu",
		"Active_Menu",
		"Active_Menu",
		"Active_Menu",
		"Active_Menu",
		"Active_Activity",
		"Active_Activity",
		string.Empty,
		"Active_Gacha",
		"Active_Manage",
		"Active_Manage",
		"Active_Manage",
		string.Empty,
		string.Empty,
		string.Empty,
		"Active_Home",
		string.Empty,
		string.Empty,
		string.Empty,
		"Active_Activity"
	};

	public int m_SceneID
	{
		get;
		private set;
	}

	public CSceneBase.CCreateSceneParameter m_param
	{
		get;
		private set;
	}

	private void Start()
	{
		m_Anim = GetComponent<Animator>();
		if (CMonoSingleton<CParamManager>.Instance.m_LocalParam.CommonMenuIn)
		{
			m_Anim.Play("MenuInWait");
		}
		int sceneID = CMonoSingleton<CSceneManager>.Instance.GetSceneID();
		if (sceneID < 34)
		{
			string text = m_ActiveAnimList[CMonoSingleton<CSceneManager>.Instance.GetSceneID()];
			if (text != null)
			{
				m_Anim.Play(text, 1);
			}
		}
	}

	public void SetClickActive(bool a_Active)
	{
		m_bClick = a_Active;
	}

	public void PlayAnimation(bool a_bIn)
	{
		if (!(m_Anim == null))
		{
			if (a_bIn)
			{
				// MenuIn is skipped when the flag says the menu is already in, so repeated calls
				// don't restart the clip; MenuOut always plays.
				if (!CMonoSingleton<CParamManager>.Instance.m_LocalParam.CommonMenuIn)
				{
					m_Anim.Play("MenuIn");
					CMonoSingleton<CParamManager>.Instance.m_LocalParam.CommonMenuIn = true;
				}
			}
			else
			{
				m_Anim.Play("MenuOut");
				CMonoSingleton<CParamManager>.Instance.m_LocalParam.CommonMenuIn = false;
			}
		}
	}

	public bool IsEndAnimation()
	{
		bool result = false;
		if (m_Anim.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f)
		{
			result = true;
		}
		return result;
	}

	public void OnClick(GameObject a_Obj)
	{
		if (m_bClick)
		{
			if (a_Obj == null)
			{
				Debug.LogError("Not Set Click Object");
				return;
			}
			// These are reset first, so a name that matches no case leaves the ID at -1 and the
			// parameter null, and the delegates still run.
			m_SceneID = -1;
			m_param = null;
			switch (a_Obj.name)
			{
			case "Home":
				m_SceneID = 1;
				break;
			case "Activity":
				m_SceneID = 19;
				break;
			case "Manage":
				m_SceneID = 7;
				break;
			case "Gacha":
				m_SceneID = 22;
				break;
			case "Shop":
				m_SceneID = 10;
				break;
			case "Menu":
				m_SceneID = 2;
				m_param = new CStoryMain.CStoryMainCreateParam();
				break;
			}
			if (m_Event.Count > 0)
			{
				EventDelegate.Parameter parameter = m_Event[0].parameters[0];
				parameter.obj = this;
				EventDelegate.Execute(m_Event);
			}
			else
			{
				Debug.LogError("Not Set CommonMenu EventDelegate!");
			}
		}
	}
}
