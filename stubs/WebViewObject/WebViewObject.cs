// Stand-in for the web view plug-in: keeps the URL it loads, its margins and visibility and the scripts it runs; a page's Unity.call('message') comes back through the Init callback on a later frame.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	Action<string> m_Callback;
	List<string> m_Messages = new List<string>();

	public string Url { get; private set; }
	public bool Visible { get; private set; }
	/// <summary>Left, top, right, bottom, in pixels.</summary>
	public int[] Margins { get; private set; }
	public readonly List<string> Scripts = new List<string>();

	public void Init(Action<string> a_Callback) { m_Callback = a_Callback; }

	public void LoadURL(string a_Url) { Url = a_Url; }

	public void SetMargins(int a_Left, int a_Top, int a_Right, int a_Bottom) { Margins = new[] { a_Left, a_Top, a_Right, a_Bottom }; }

	public void SetVisibility(bool a_bVisible) { Visible = a_bVisible; }

	/// <summary>Keeps the script; each Unity.call('...') in it is a message the page sends back.</summary>
	public void EvaluateJS(string a_Js)
	{
		Scripts.Add(a_Js);
		foreach (Match m in Regex.Matches(a_Js, @"Unity\.call\(\s*(['""])(.*?)\1\s*\)")) m_Messages.Add(m.Groups[2].Value);
	}

	void Update()
	{
		if (m_Messages.Count == 0) return;
		string[] msgs = m_Messages.ToArray();
		m_Messages.Clear();
		foreach (string msg in msgs) m_Callback?.Invoke(msg);
	}
}
