/*
 * Starts the shared menu and status animations when the scene starts, and calls TutorialStart(1)
 * and hides the touch object when the screen is tapped.
 */
using UnityEngine;

public class CLoginBonusTest : CSceneBase
{
	public GameObject m_TouchScreen = null;
	public CLoginBonus m_LoginBonus = null;

	void Start()
	{
		CMonoSingleton<CCommonMenu>.Instance.PlayAnimation(true);
		CMonoSingleton<CGenki>.Instance.PlayAnimation(true);
		CMonoSingleton<CIdoleStatus>.Instance.PlayAnimation(true);
		CMonoSingleton<CPlayerStatus>.Instance.PlayAnimation(true);
	}

	void Update()
	{

	}

	public void OnTapScreen()
	{
		CMonoSingleton<CTutorialMain>.Instance.TutorialStart(1);

		m_TouchScreen.SetActive(false);
	}
}
