/*
 * Fills the first result window from the finished live in CParamManager: score, new-record badge,
 * max combo, the four judgement counts and the rank sprite. Setup also sets up the upper and lower
 * sub-windows around this data, and must run after the end-live data is stored.
 */
using UnityEngine;

public class CResult1 : CWindowBase
{
	[SerializeField]
	private CResultUpWindow m_ResultUpWindow;

	[SerializeField]
	private CMusicHiScore m_Score;

	[SerializeField]
	private GameObject m_NewRecord;

	[SerializeField]
	private GameObject m_FullCombo;

	[SerializeField]
	private UILabel m_MaxComboNum;

	[SerializeField]
	private UILabel[] m_JudgeNum;

	[SerializeField]
	private UISprite m_Rank;

	[SerializeField]
	private CResultDownWindow m_ResultDownWindow;

	public void Setup()
	{
		CMusicParam musicParam = CMonoSingleton<CParamManager>.Instance.m_MusicParam;
		this.m_ResultUpWindow.Setup();
		this.m_Score.SetScore(musicParam.m_EndLive.score);
		// Any nonzero new_record shows the badge.
		if (musicParam.m_EndLive.new_record == 0)
		{
			this.m_NewRecord.SetActive(false);
		}
		else
		{
			this.m_NewRecord.SetActive(true);
		}
		this.m_MaxComboNum.text = musicParam.m_EndLive.max_combo.ToString();
		// The labels must be ordered perfect, great, good, miss, so m_JudgeNum needs at least four
		// entries.
		this.m_JudgeNum[0].text = musicParam.m_EndLive.perfect_count.ToString();
		this.m_JudgeNum[1].text = musicParam.m_EndLive.great_count.ToString();
		this.m_JudgeNum[2].text = musicParam.m_EndLive.good_count.ToString();
		this.m_JudgeNum[3].text = musicParam.m_EndLive.miss_count.ToString();
		string[] array = new string[]
		{
			string.Empty,
			"tex_11gr_rank_01",
			"tex_11gr_rank_02",
			"tex_11gr_rank_03",
			"tex_11gr_rank_04",
			"tex_11gr_rank_05",
			"tex_11gr_rank_06"
		};
		// play_rank indexes the table directly: 1 to 6 pick a sprite, 0 gives an empty name, and
		// values above 6 throw.
		this.m_Rank.spriteName = array[musicParam.m_EndLive.play_rank];
		this.m_Rank.MakePixelPerfect();
		// The full-combo badge is hidden in every case here.
		this.m_FullCombo.SetActive(false);
		this.m_ResultDownWindow.Setup();
	}
}
