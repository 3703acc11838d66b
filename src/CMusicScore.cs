/*
 * Shows a score as one digit sprite per entry of m_ScoreUI, with element 0 holding the ones digit;
 * Start warns if the array is unassigned and shows zero.
 */
using UnityEngine;

public class CMusicScore : MonoBehaviour 
{
	[SerializeField]
	private UISprite[] m_ScoreUI = null;

	private string[] m_ScoreTexList = new string[]
	{
		"tex_10gmain_main_cnt_00",
		"tex_10gmain_main_cnt_01",
		"tex_10gmain_main_cnt_02",
		"tex_10gmain_main_cnt_03",
		"tex_10gmain_main_cnt_04",
		"tex_10gmain_main_cnt_05",
		"tex_10gmain_main_cnt_06",
		"tex_10gmain_main_cnt_07",
		"tex_10gmain_main_cnt_08",
		"tex_10gmain_main_cnt_09",
	};

	private void Start()
	{
		if( m_ScoreUI == null ){
			Debug.LogError("Not Set ScoreUI!!");
		}

		ScoreUpdate( 0 );
	}

	public void ScoreUpdate( int a_Score )
	{
		int l_Score = a_Score;

		// Example: 345 on four sprites shows 5, 4, 3, 0 from index 0 upward; digits beyond the
		// sprite count are dropped, so 12345 shows 2345.
		for( int i=0 ; i<m_ScoreUI.Length ; i++ ){
			int l_Value = l_Score % 10;
			ScoreUIChange( m_ScoreUI[i] , l_Value );
			l_Score /= 10;
		}
	}

	private void ScoreUIChange( UISprite a_Spr , int a_Value )
	{
		a_Spr.spriteName = m_ScoreTexList[ a_Value ];
	}
}
