using UnityEngine;

/// <summary>
/// Level-experience table; rows are assumed to be in level order.
/// </summary>
public class CMstCharacterExperience
{
	public class CMstCharacterExperienceData
	{
		public int id;
		public int level;
		public int experience;
		public int max_stamina;
	}

	public CMstCharacterExperienceData[] mst_character_experience = null;

	/**
	 * @brief	ő厨畜计疭介Α
	 *
	 * @retrun	int	ő厨畜计
	 */
	public int GetMaxLevel()
	{
		int last = mst_character_experience.Length - 1;
		return mst_character_experience[last].level;
	}

	/**
	 * @brief	UХ篙lべ娲wg飓唷
	 *
	 * @param	a_Lv	0笆溃 虫e疭
	 *
	 * @return	int | 0笆犖
	 *					0			  : p叫毖出
	 *					pos			  : 才Xw飓烦j
	 */
	public int GetNextExpValue( int a_Lv )
	{
		CMstCharacterExperienceData data = null;

		//才戤U@圭gJ菜ボ
		for( int i = 0; i < mst_character_experience.Length; ++i )
		{
			//ボ卿〃沮wべ
			if( mst_character_experience[i].level == a_Lv + 1 )
			{
				data = mst_character_experience[i];
				break;
			}
		}

		return (data != null) ? data.experience : 0;
	}
}
