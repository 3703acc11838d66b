/*
 * Shows the current combo count as digit sprites and hides the whole object when the count is
 * zero. Start draws the initial value, and ComboUpdate redraws it with each sprite taking one
 * decimal digit, lowest digit first.
 */
using UnityEngine;


public class CCombo : MonoBehaviour
{
	/// <summary>
	/// コンボUI
	/// </summary>
	[SerializeField]
	private UISprite[] m_ComboUI;

	/// <summary>
	/// 現在のコンボ値
	/// </summary>
	private int m_Combo;
	/// <summary>
	/// コンボHUDテクスチャ文字列配列
	/// </summary>
	private string[] m_ComboTexList = {
		"tex_10gmain_cmb_cnt_00",
		"tex_10gmain_cmb_cnt_01",
		"tex_10gmain_cmb_cnt_02",
		"tex_10gmain_cmb_cnt_03",
		"tex_10gmain_cmb_cnt_04",
		"tex_10gmain_cmb_cnt_05",
		"tex_10gmain_cmb_cnt_06",
		"tex_10gmain_cmb_cnt_07",
		"tex_10gmain_cmb_cnt_08",
		"tex_10gmain_cmb_cnt_09",
	};

	// Use this for initialization
	void Start ()
	{
		if (m_ComboUI == null)
		{
			Debug.LogError("Not Set ComboUI!!");
		}

		ComboUpdate(m_Combo);
	}

	/// <summary>
	/// コンボUIのアップデート値
	/// </summary>
	public void ComboUpdate(int a_Combo)
	{
		m_Combo = a_Combo;

		// コンボ数が０の場合非表示に
		if (a_Combo == 0)
		{
			gameObject.SetActive(false);
		}
		// そうじゃなければ表示してコンボ数を反映させる
		else
		{
			gameObject.SetActive(true);

			int Value = a_Combo;
			// Sprite i shows the i-th digit from the right, so 47 on three sprites gives 7, 4, 0,
			// and 1234 on three sprites shows only 234.
			for (int i = 0; i < m_ComboUI.Length; ++i)
			{
				int UINum = Value % 10;

				// コンボのUI切り替え
				ComboUIChange(m_ComboUI[i], UINum);

				Value /= 10;
			}
		}
	}

	/// <summary>
	/// コンボUIの切り替え
	/// </summary>
	private void ComboUIChange(UISprite a_Spr, int a_Value)
	{
		a_Spr.spriteName = m_ComboTexList[a_Value];
	}
}
