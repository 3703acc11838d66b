/*
 * Shows or hides a back button through its Animator and runs its EventDelegate list on a click or
 * an Escape key press. This happens only while the button is visible and the shared local
 * parameters do not set BackButtonStop. Visibility changes only through PlayViewAnimation.
 */
using System.Collections.Generic;
using UnityEngine;

public class CBackButtonView : CMonoSingleton<CBackButtonView>
{
	private Animator m_Anim;

	private bool m_bInit;

	public List<EventDelegate> m_Event = new List<EventDelegate>();

	[HideInInspector]
	public bool m_bVisible
	{
		get;
		private set;
	}

	private void Start()
	{
		m_Anim = GetComponent<Animator>();
		m_bInit = false;
	}

	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			OnClick();
		}
	}

	public void OnClick()
	{
		if (!m_bVisible)
		{
			return;
		}
		if (CMonoSingleton<CParamManager>.Instance.m_LocalParam.BackButtonStop)
		{
			return;
		}
		if (m_Event.Count > 0)
		{
			EventDelegate.Execute(m_Event);
		}
		else
		{
			Debug.LogError("Not Set BackButton EventDelegate!");
		}
	}

	public void PlayViewAnimation(bool a_bIn)
	{
		if (!(m_Anim == null))
		{
			if (a_bIn)
			{
				m_Anim.Play("BackButtonIn");
				m_bVisible = true;
			}
			else
			{
				m_Anim.Play("BackButtonOut");
				m_bVisible = false;
			}
			m_bInit = true;
		}
	}

	/// <summary>
	/// Reports finished when there is no Animator or no view animation has played yet, so a caller
	/// waiting on it does not block before the first PlayViewAnimation call.
	/// </summary>
	public bool IsEndAnimation()
	{
		if (m_Anim == null)
		{
			return true;
		}
		if (!m_bInit)
		{
			return true;
		}
		bool result = false;
		if (m_Anim.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f)
		{
			result = true;
		}
		return result;
	}
}
