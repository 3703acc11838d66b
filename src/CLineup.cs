/*
 * Window that shows a server page for one lineup id. Opening starts loading the page, and Update
 * shows the web view once the in-animation ends; closing hides it at once. SetLineupID must come
 * before PlayAnimation(true) for the id to be used.
 */
using UnityEngine;

public class CLineup : CWindowBase {

	public CWebView m_Webview;
	public UILabel m_TitleLabel;
	private bool m_bInTrigger = false;
	private int	m_LineupID = 0;
	private string m_LineupUrl = "php/gacha/?template=index&id=";

	public override void PlayAnimation(bool a_bIn )
	{
		base.PlayAnimation( a_bIn );
		// Set on open and cleared by Update when the animation ends, so the web view is shown once
		// per opening.
		m_bInTrigger = a_bIn;

		if (!a_bIn)
			m_Webview.SetVisible(false);
		else
			{
				m_Webview.m_IsServerHTML = true;
				// The id is appended as text to m_LineupUrl.
				m_Webview.LoadUrl(m_LineupUrl+m_LineupID.ToString());
			}
	}

	public void SetLineupID(int a_iID)
	{
		m_LineupID = a_iID;

	}

	public void SetTitleString(string a_title)
	{
		m_TitleLabel.text = a_title;
	}

	// Update is called once per frame	
	void Update () 
	{
		if(m_bInTrigger)
			if(IsEndAnimation())
		{
			m_Webview.SetVisible(true);
			m_bInTrigger = false;
		}

	}
}
