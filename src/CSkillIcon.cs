/*
 * Shows one skill's name and detail from its public fields, turning literal backslash-n into
 * newlines; SetNow is rerun after the fields are set.
 */
using UnityEngine;

public class CSkillIcon : MonoBehaviour
{

	[SerializeField] private UILabel m_SkillNameLabel;
	[SerializeField] private UILabel m_SkillInfoLabel;
	public string m_SkillName;
	public string m_SkillInfo;
	
	public string m_IdolSkillID;
	
	// Use this for initialization
	void Start ()
	{
		SetNow();
	}
	
	public void SetNow()
	{
		m_SkillInfoLabel.text = m_SkillInfo.Replace("\\n", "\n");
		m_SkillNameLabel.text = m_SkillName;
	}
}
