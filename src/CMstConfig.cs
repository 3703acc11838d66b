/*
 * Holds named config entries, each with an int and a string value. Setup copies three of the int
 * values into the shared parameter manager.
 */
using UnityEngine;

public class CMstConfig
{
	public class CConfigKey
	{
		public string	config_key;
		public int		int_value;
		public string	string_value;
	};

	public class CMstConfigData
	{
		public CConfigKey STAMINA_HEAL_INTERVAL;
		public CConfigKey COIN_MAX;
		public CConfigKey PRESENTBOX_COUNT_MAX;
		public CConfigKey URL_ANDROID;
		public CConfigKey URL_IOS;
		public CConfigKey STONE_MAX_NUM;
		public CConfigKey STAR_CRYSTAL_CRUMB_NUM;
	};

	public CMstConfigData mst_config = null;

	/// <summary>
	/// Requires mst_config and its STAMINA_HEAL_INTERVAL, PRESENTBOX_COUNT_MAX and COIN_MAX entries
	/// to be non-null; the URL, stone and crumb keys are not applied here.
	/// </summary>
	public void Setup()
	{
		//スタミナの回復1個にかかる時間(アイドル用)
		CMonoSingleton<CParamManager>.Instance.m_IdolParam.MaxGenkiTime = mst_config.STAMINA_HEAL_INTERVAL.int_value;
		//プレゼントBoxに入る最大数
		CMonoSingleton<CParamManager>.Instance.m_PlayerParam.MaxPresent = mst_config.PRESENTBOX_COUNT_MAX.int_value;
		//スカウトコイン所持の上限
		CMonoSingleton<CParamManager>.Instance.m_PlayerParam.MaxCoin = mst_config.COIN_MAX.int_value;
	}
}
