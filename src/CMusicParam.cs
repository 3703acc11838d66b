//--------------------------------------------------
//
// CMusicParam.cs
// 楽曲画面のパラメータークラス
// 
//--------------------------------------------------

using UnityEngine;


/// <summary>
/// Holds the live results for the music screen: the start, last and end live responses and a live
/// spot bonus value. SetParameter replaces only the end result.
/// </summary>
public class CMusicParam
{
	public long m_LiveSpotBonus;
	public CAsStartLive 	m_StartLive;
	public CAsLastLive 		m_LastLive;
	public CAsEndLive 		m_EndLive;

	/// <summary>
	/// Fills all three responses with fixed sample values so the screen can run without server
	/// data. The start and last responses get identical gauge settings.
	/// </summary>
	public void DummyInit()
	{
		m_StartLive									= new CAsStartLive();
		m_StartLive.log_live_id						= "0";
		m_StartLive.twinkle_gauge_change			= 5;
		m_StartLive.twinkle_gauge_magnify			= 7;
		m_StartLive.twinkle_gauge_max				= 200;
		m_StartLive.twinkle_gauge_min				= -50;
		m_StartLive.ss_place_id						= 51;

		m_LastLive									= new CAsLastLive();
		m_LastLive.twinkle_gauge_change				= 5;
		m_LastLive.twinkle_gauge_magnify			= 7;
		m_LastLive.twinkle_gauge_max				= 200;
		m_LastLive.twinkle_gauge_min				= -50;
		m_LastLive.ss_place_id						= 51;

		m_EndLive									= new CAsEndLive();
		m_EndLive.before_fan_num					= 0;
		m_EndLive.after_fan_num						= 100;
		m_EndLive.before_experience					= 0;
		m_EndLive.before_experience					= 1000;
		m_EndLive.event_get_item					= null;
		m_EndLive.event_get_point					= 0;
		m_EndLive.event_next_item					= null;
		m_EndLive.event_open_flag					= 0;
		m_EndLive.event_point						= 0;
		m_EndLive.event_wear_bonus					= 0;
		m_EndLive.mst_event_id						= 0;
		m_EndLive.full_combo						= 100;
		m_EndLive.max_combo							= 100;
		m_EndLive.perfect_count						= 0;
		m_EndLive.great_count						= 0;
		m_EndLive.good_count						= 0;
		m_EndLive.miss_count						= 0;
		m_EndLive.new_record						= 0;
		m_EndLive.score								= 1000;
		m_EndLive.play_rank							= 1;
		// These lists are set to empty arrays rather than null, so code that reads them can loop
		// over them without a null check.
		m_EndLive.mst_story_ids						= new int[0];
		m_EndLive.get_item_list						= new CAsLiveGetItem[0];
		m_EndLive.mst_wear_ids						= new int[0];
		m_EndLive.wear_move							= 0;
		m_EndLive.twinkle_gauge						= 0;
		m_EndLive.twinkle_gauge_max					= 10;
		m_EndLive.twinkle_gauge_min					= 0;
		m_EndLive.level								= 1;
		m_EndLive.log_live_id						= "0";
		m_EndLive.live_spot_bonus					= 10;
	}

	/// <summary>
	/// Replaces only the end result. m_StartLive, m_LastLive and m_LiveSpotBonus keep whatever they
	/// held before.
	/// </summary>
	public void SetParameter( CAsEndLive a_Data )
	{
		m_EndLive = a_Data;
	}
}
