/*
 * Slides a side menu in or out with its Animator and can animate the CPlayerStatus, CIdoleStatus
 * and CGenki singletons with it. The two click handlers call PlayAnimation. The two scene-change
 * handlers store a scene ID in m_SceneID, pass this component as the first parameter of the first
 * EventDelegate, and then run every delegate so a listener can read the ID. Start must have cached
 * the Animator: PlayAnimation does nothing without it, and IsEndAnimation has no null check.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CAthorMenu : CMonoSingleton<CAthorMenu>
{
	[SerializeField]
	public int m_SceneID;

	public List<EventDelegate> m_Event = new List<EventDelegate>();

	private Animator m_Anim;

	[SerializeField]
	private GameObject m_LookCursor;

	[SerializeField]
	private GameObject m_MenuButton;

	private void Start()
	{
		m_Anim = GetComponent<Animator>();
	}

	public void OnInClick()
	{
		PlayAnimation(a_bIn: true, a_bView: true);
	}

	public void OnOutClick()
	{
		PlayAnimation(a_bIn: false, a_bView: true);
	}

	/// <summary>
	/// a_bIn picks the in or out clip, and a_bView picks the View variant and also drives the three
	/// status singletons. a_bStatusOnly skips the menu's own clip, so only the singletons animate.
	/// For example, (false, true, true) plays no menu clip but sends all three singletons out. The
	/// menu button is hidden first and shown again only when a menu clip plays.
	/// </summary>
	public void PlayAnimation(bool a_bIn, bool a_bView = false, bool a_bStatusOnly = false)
	{
		if (!(m_Anim == null))
		{
			if (m_MenuButton != null)
			{
				m_MenuButton.SetActive(false);
			}
			if (a_bIn)
			{
				if (!a_bStatusOnly)
				{
					if (a_bView)
					{
						m_Anim.Play("AthorMenuViewIn");
					}
					else
					{
						m_Anim.Play("AthorMenuIn");
					}
					if (m_MenuButton != null)
					{
						m_MenuButton.SetActive(true);
					}
				}
				if (a_bView)
				{
					CMonoSingleton<CPlayerStatus>.Instance.PlayAnimation(true);
					CMonoSingleton<CIdoleStatus>.Instance.PlayAnimation(true);
					CMonoSingleton<CGenki>.Instance.PlayAnimation(true);
				}
			}
			else
			{
				if (!a_bStatusOnly)
				{
					if (a_bView)
					{
						m_Anim.Play("AthorMenuViewOut");
					}
					else
					{
						m_Anim.Play("AthorMenuOut");
					}
					if (m_MenuButton != null)
					{
						m_MenuButton.SetActive(true);
					}
				}
				if (a_bView)
				{
					CMonoSingleton<CPlayerStatus>.Instance.PlayAnimation(false);
					CMonoSingleton<CIdoleStatus>.Instance.PlayAnimation(false);
					CMonoSingleton<CGenki>.Instance.PlayAnimation(false);
				}
			}
		}
	}

	/// <summary>
	/// Returns true once layer 0's current clip has reached its end.
	/// </summary>
	public bool IsEndAnimation()
	{
		bool result = false;
		if (m_Anim.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f)
		{
			result = true;
		}
		return result;
	}

	public void ChangeIdolScene(CIdoleStatus a_Obj)
	{
		m_SceneID = 8;
		if (m_Event.Count > 0)
		{
			// The first delegate must declare at least one parameter; it receives this component
			// so the handler can read m_SceneID.
			EventDelegate.Parameter parameter = m_Event[0].parameters[0];
			parameter.obj = this;
			EventDelegate.Execute(m_Event);
		}
		else
		{
			Debug.LogError("Not Set IdolStatus EventDelegate!");
		}
	}

	public void ChangeProfileScene(CPlayerStatus a_Obj)
	{
		m_SceneID = 15;
		if (m_Event.Count > 0)
		{
			EventDelegate.Parameter parameter = m_Event[0].parameters[0];
			parameter.obj = this;
			EventDelegate.Execute(m_Event);
		}
		else
		{
			Debug.LogError("Not Set IdolStatus EventDelegate!");
		}
	}
}
