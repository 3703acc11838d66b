/*
 * Holds event reward rows and offers three lookups: by event, reward type and object within a
 * point range, by event and reward ID, or as the row just before a given reward in the same event.
 * All three scan the array in stored order, so "before" means earlier in the array.
 */
using UnityEngine;

public class CMstEventReward
{
	public class CMstEventRewardData
	{
		public int id;
		public int mst_event_id;
		public string name;
		public int point;
		public int mst_reward_type_id;
		public int obj_id;
		public int obj_num;
	}

	public CMstEventRewardData[] mst_event_reward = null;

	/**
	 * @brief	nU@圭ユ0f计～2
	 */
	public CMstEventRewardData GetData(int a_mst_event_id, int a_mst_reward_type_id, int a_obj_id, int a_point_start, int a_point_end )
	{
		CMstEventRewardData data = null;
		for( int i = 0; i < mst_event_reward.Length; ++i )
		{
			// A bound of -1 turns that bound off; the bounds are inclusive, so a range of 100 to
			// 200 accepts rows at both 100 and 200.
			if( a_point_start != -1 )
			{
				if( mst_event_reward[i].point < a_point_start )
				{
					continue;
				}
			}
			if( a_point_end != -1 )
			{
				if( mst_event_reward[i].point > a_point_end )
				{
					continue;
				}
			}

			// The first in-range row matching all three keys wins; null is returned if none does.
			if( mst_event_reward[i].mst_event_id == a_mst_event_id &&
				mst_event_reward[i].mst_reward_type_id == a_mst_reward_type_id &&
				mst_event_reward[i].obj_id == a_obj_id )
			{
				data = mst_event_reward[i];
				break;
			}
		}

		return data;
	}

	/**
	 * @brief	nU@土ID氮@so计
	 */
	public CMstEventRewardData GetData(int a_mst_event_id, int a_mst_event_reward_id )
	{
		CMstEventRewardData data = null;
		for( int i = 0; i < mst_event_reward.Length; ++i )
		{
			if( mst_event_reward[i].mst_event_id == a_mst_event_id &&
				mst_event_reward[i].id == a_mst_event_reward_id )
			{
				data = mst_event_reward[i];
				break;
			}
		}

		return data;
	}

	/**
	 * @brief	nU氮@土幛@so计
	 */
	public CMstEventRewardData GetDataPrev(int a_mst_event_id, int a_mst_event_reward_id )
	{
		CMstEventRewardData data = null;
		CMstEventRewardData bef = null;
		for( int i = 0; i < mst_event_reward.Length; ++i )
		{
			if( mst_event_reward[i].mst_event_id == a_mst_event_id )
			{
				if( mst_event_reward[i].id == a_mst_event_reward_id )
				{
					// bef is the previous row of the same event, skipping rows of other events;
					// the first row of an event gives null, and so does an ID that is not found.
					data = bef;
					break;
				}
				bef = mst_event_reward[i];
			}
		}

		return data;
	}
}
