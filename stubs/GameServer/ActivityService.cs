// Stand-in for the game server's ActivityService: the open songs with the player's best results, the events running, and a live from its start (stamina spent) to its end (score, rank and combo taken from the client's input, experience, fans, coins, event points and the event rewards reached given, the best result kept).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GameServer
{
	/// <summary>One live the player started: what startLive answered and what it was started with; open until endLive or setLastLive.</summary>
	public class LiveLog
	{
		public CAsLastLive m_Live;
		public int m_Seed;
		public bool m_Open = true;
	}

	/// <summary>An event of the server's own table (data/Server/event.json).</summary>
	public class EventData
	{
		public int mst_event_id;
		public string name;
		public DateTime start_datetime;
		public DateTime close_datetime;
		public int move_scene;
		public int resource_id;
		public string sprite_name;
		public int point_resource_id;
		public string point_sprite_name;
		public int decoration_resource_id;
		public string decoration_sprite_name;
	}

	public class EventTable
	{
		public EventData[] event_list;
	}

	static class ActivityService
	{
		/// <summary>The twinkle gauge of every live: its range and what a perfect (x1.2), great, good (x0.1) and miss (x-0.5) move it by, as CJudge counts it.</summary>
		public const int kGaugeMin = -100;
		public const int kGaugeMax = 100;
		public const int kGaugeChange = 10;
		public const int kGaugeMagnify = 100;
		/// <summary>The SS style's placement (data ID of the note category) every live is given.</summary>
		public const int kSSPlaceId = 31;
		/// <summary>Experience an idol gets for each point of stamina the live cost; fans for every 100 points of score; coins for every 10.</summary>
		public const int kExpPerStamina = 10;
		public const int kScorePerFan = 100;
		public const int kScorePerCoin = 10;
		/// <summary>Event points for every 100 points of score.</summary>
		public const int kScorePerEventPoint = 100;
		/// <summary>Reward types of mst_event_reward: a wear, an accessory (a wear too) and coins.</summary>
		public const int kRewardWear = 1;
		public const int kRewardAccessory = 2;
		public const int kRewardCoin = 3;
		/// <summary>The atlas of the coin icon (TextureList 104: item_coin).</summary>
		const int kCoinIcon = 104;
		/// <summary>Ranks 1 (D) to 6 (SS) of mst_play_rank: the least score, as a share in percent of every note judged perfect (100 points each), for ranks 2 to 6.</summary>
		static readonly int[] kRankPercent = { 30, 50, 70, 85, 95 };

		/// <summary>The player's main idol (usr_character_id_main), or null.</summary>
		public static CAsGetMyCharacter MainCharacter(PlayerState p)
		{
			return p.m_Characters.Find(ch => ch.usr_character_id == p.m_Status.usr_character_id_main);
		}

		static CAsGetOpenMusicList Record(PlayerState p, int music, int style, int difficulty)
		{
			return p.m_MusicRecords.Find(r => r.mst_music_id == music && r.mst_style_id == style && r.mst_rhythm_difficulty_id == difficulty);
		}

		/// <summary>(session) → object[] of CAsGetOpenMusicList: every chart of mst_music_note, with its stamina and the player's best result.</summary>
		[Target("ActivityService.getOpenMusicList")]
		static CAsResult getOpenMusicList(Call c)
		{
			CMstMusicStamina stamina = MasterData.Table<CMstMusicStamina>("mst_music_stamina");
			List<object> list = new List<object>();
			foreach (CMstMusicNote.CMstMusicNoteData note in MasterData.Table<CMstMusicNote>("mst_music_note").mst_music_notes)
			{
				CAsGetOpenMusicList best = Record(c.m_Player, note.mst_music_id, note.mst_style_id, note.mst_rhythm_difficulty_id);
				CAsGetOpenMusicList open = best == null ? new CAsGetOpenMusicList() : Server.Copy(best);
				open.mst_music_id = note.mst_music_id;
				open.mst_style_id = note.mst_style_id;
				open.mst_rhythm_difficulty_id = note.mst_rhythm_difficulty_id;
				open.stamina = stamina.GetStamina(note.mst_music_id, note.mst_style_id, note.mst_rhythm_difficulty_id);
				list.Add(open);
			}
			return c.Ok(list.ToArray());
		}

		/// <summary>(session, event ID or 0, music, style, difficulty) → CAsStartLive: the main idol's stamina, regained until now, is spent (30201 when short) and a live is opened with a new ID and seed.</summary>
		[Target("ActivityService.startLive")]
		static CAsResult startLive(Call c)
		{
			PlayerState p = c.m_Player;
			int eventId = c.Int(1), music = c.Int(2), style = c.Int(3), difficulty = c.Int(4);
			if (MasterData.Table<CMstMusicNote>("mst_music_note").GetNoteData(music, style, difficulty) == null) return c.Fail(StatusCodes.kStatusNoData, "楽曲がありません。");
			if (eventId != 0 && OpenEvent(eventId) == null) return c.Fail(StatusCodes.kStatusNoData, "イベントは終了しました。");
			CAsGetMyCharacter idol = MainCharacter(p);
			if (idol == null) return c.Fail(StatusCodes.kStatusNoData, "アイドルがいません。");
			CharacterStaminaService.Regain(p, idol);
			int cost = MasterData.Table<CMstMusicStamina>("mst_music_stamina").GetStamina(music, style, difficulty);
			if (idol.stamina < cost) return c.Fail(StatusCodes.kStatusStaminaShortage, "ゲンキ！が不足しています。");
			idol.stamina -= cost;
			LiveLog log = new LiveLog { m_Seed = Server.RandomInt() };
			log.m_Live = new CAsLastLive
			{
				usr_character_id = idol.usr_character_id,
				mst_music_id = music,
				mst_style_id = style,
				mst_rhythm_difficulty_id = difficulty,
				twinkle_gauge_magnify = kGaugeMagnify,
				twinkle_gauge_min = kGaugeMin,
				twinkle_gauge_max = kGaugeMax,
				twinkle_gauge_change = kGaugeChange,
				ss_place_id = kSSPlaceId,
				mst_event_id = eventId,
			};
			string id = (++p.m_LastLiveId).ToString();
			p.m_Lives[id] = log;
			return c.Ok(new CAsStartLive
			{
				log_live_id = id,
				twinkle_gauge_magnify = kGaugeMagnify,
				twinkle_gauge_min = kGaugeMin,
				twinkle_gauge_max = kGaugeMax,
				twinkle_gauge_change = kGaugeChange,
				seed = log.m_Seed,
				ss_place_id = kSSPlaceId,
			});
		}

		/// <summary>(session, log_live_id, input bytes, tap timing) → CAsEndLive. The input ends with six ints, each offset by the live's seed
		/// (CMusicParameter.GetInputByte): score, max combo, perfect, great, good and miss counts. The live closes (32001 when it already has);
		/// the rank comes from the score, the idol gets experience (levels and max stamina from mst_character_experience) and fans, the player
		/// coins and, in an event, points and the event's rewards reached (coins, wears); a better score is kept as the chart's best.</summary>
		[Target("ActivityService.endLive")]
		static CAsResult endLive(Call c)
		{
			PlayerState p = c.m_Player;
			LiveLog log;
			if (!p.m_Lives.TryGetValue(c.Str(1) ?? "", out log)) return c.Fail(StatusCodes.kStatusNoData, "ライブがありません。");
			if (!log.m_Open) return c.Fail(StatusCodes.kStatusAlreadyEndedLive, "終了済みのライブです。");
			byte[] input = c.m_Params[2] as byte[];
			if (input == null || input.Length < 24) return c.Fail(StatusCodes.kStatusConsistencyError);
			int offset = log.m_Seed & 0x3FFFFFFF;
			int[] v = new int[6];
			for (int i = 0; i < 6; i++) v[i] = BitConverter.ToInt32(input, input.Length - 24 + i * 4) - offset;
			int score = v[0], maxCombo = v[1], perfect = v[2], great = v[3], good = v[4], miss = v[5];
			if (score < 0 || maxCombo < 0 || perfect < 0 || great < 0 || good < 0 || miss < 0) return c.Fail(StatusCodes.kStatusConsistencyError);
			log.m_Open = false;

			CAsLastLive live = log.m_Live;
			int notes = MasterData.Table<CMstMusicNote>("mst_music_note").GetNoteData(live.mst_music_id, live.mst_style_id, live.mst_rhythm_difficulty_id).total_notes;
			int rank = 1;
			while (rank <= kRankPercent.Length && (long)score * 100 >= (long)notes * 100 * kRankPercent[rank - 1]) rank++;
			bool fullCombo = miss == 0 && maxCombo >= notes;
			float gauge = kGaugeChange * (perfect * 1.2f + great * 1.0f + good * 0.1f - miss * 0.5f);

			CAsEndLive end = new CAsEndLive
			{
				log_live_id = c.Str(1),
				score = score,
				max_combo = maxCombo,
				perfect_count = perfect,
				great_count = great,
				good_count = good,
				miss_count = miss,
				play_rank = rank,
				twinkle_gauge = (int)Math.Round(Mathf.Clamp(gauge, kGaugeMin, kGaugeMax)),
				twinkle_gauge_min = kGaugeMin,
				twinkle_gauge_max = kGaugeMax,
				full_combo = fullCombo ? 1 : 0,
				mst_story_ids = new int[0],
				mst_wear_ids = new int[0],
				mst_event_id = live.mst_event_id,
				event_get_item = new CAsLiveGetItem[0],
				event_next_item = new CAsLiveGetItem[0],
			};

			// 最高記録
			CAsGetOpenMusicList best = Record(p, live.mst_music_id, live.mst_style_id, live.mst_rhythm_difficulty_id);
			if (best == null)
			{
				best = new CAsGetOpenMusicList { mst_music_id = live.mst_music_id, mst_style_id = live.mst_style_id, mst_rhythm_difficulty_id = live.mst_rhythm_difficulty_id };
				p.m_MusicRecords.Add(best);
			}
			if (score > best.best_score)
			{
				end.new_record = 1;
				best.best_score = score;
			}
			best.best_mst_play_rank_id = Math.Max(best.best_mst_play_rank_id, rank);
			if (fullCombo) best.full_combo_flag = 1;

			// アイドルの経験値とファン
			CAsGetMyCharacter idol = p.m_Characters.Find(ch => ch.usr_character_id == live.usr_character_id);
			if (idol != null)
			{
				end.before_experience = idol.experience;
				end.before_fan_num = idol.fan_num;
				idol.experience += kExpPerStamina * MasterData.Table<CMstMusicStamina>("mst_music_stamina").GetStamina(live.mst_music_id, live.mst_style_id, live.mst_rhythm_difficulty_id);
				idol.fan_num += score / kScorePerFan;
				foreach (CMstCharacterExperience.CMstCharacterExperienceData row in MasterData.Table<CMstCharacterExperience>("mst_character_experience").mst_character_experience)
				{
					if (row.experience > idol.experience) continue;
					if (row.level > idol.level) idol.stamina += row.max_stamina - idol.max_stamina;
					idol.level = Math.Max(idol.level, row.level);
					idol.max_stamina = Math.Max(idol.max_stamina, row.max_stamina);
				}
				idol.next_level_experience = MasterData.Table<CMstCharacterExperience>("mst_character_experience").GetNextExpValue(idol.level);
				end.after_experience = idol.experience;
				end.after_fan_num = idol.fan_num;
				end.level = idol.level;
			}

			// 報酬 (コイン)
			List<CAsLiveGetItem> items = new List<CAsLiveGetItem>();
			int coin = score / kScorePerCoin;
			if (coin > 0)
			{
				p.m_Status.coin_num += coin;
				items.Add(LiveItem(kRewardCoin, 0, 0, coin));
			}
			end.get_item_list = items.ToArray();

			// イベントポイントと到達した報酬
			if (live.mst_event_id != 0)
			{
				int before;
				p.m_EventPoints.TryGetValue(live.mst_event_id, out before);
				end.event_get_point = score / kScorePerEventPoint;
				end.event_point = before + end.event_get_point;
				p.m_EventPoints[live.mst_event_id] = end.event_point;
				List<CAsLiveGetItem> got = new List<CAsLiveGetItem>();
				foreach (CMstEventReward.CMstEventRewardData reward in MasterData.Table<CMstEventReward>("mst_event_reward").mst_event_reward)
				{
					if (reward.mst_event_id != live.mst_event_id) continue;
					CAsLiveGetItem item = LiveItem(reward.mst_reward_type_id, reward.obj_id, 1, reward.obj_num);
					if (reward.point > before && reward.point <= end.event_point)
					{
						got.Add(item);
						if (reward.mst_reward_type_id == kRewardCoin) p.m_Status.coin_num += reward.obj_num;
						else if (reward.mst_reward_type_id == kRewardWear || reward.mst_reward_type_id == kRewardAccessory)
							for (int n = 0; n < reward.obj_num; n++) WearService.AddWear(p, reward.obj_id, item.mst_wear_color_id, string.Empty);
					}
					else if (reward.point > end.event_point && end.event_next_item.Length == 0) end.event_next_item = new CAsLiveGetItem[] { item };
				}
				end.event_get_item = got.ToArray();
			}
			return c.Ok(end);
		}

		/// <summary>A live's reward as the result shows it (mst_reward_production_type_id, resource_id, sprite_name), as data/Server/login_bonus.json
		/// shows the same reward types: coins as item_coin, a wear or an accessory as its thumbnail in its colour, an item as its sprite of data/Server/item.json.</summary>
		static CAsLiveGetItem LiveItem(int type, int objId, int colorId, int num)
		{
			CAsLiveGetItem item = new CAsLiveGetItem { mst_reward_type_id = type, obj_id = objId, mst_wear_color_id = colorId, num = num };
			switch ((CDefine.eITEM_TYPE)type)
			{
			case CDefine.eITEM_TYPE.eCOIN:
				item.mst_reward_production_type_id = (int)CDefine.eITEM_ICON_TYPE.eCOIN;
				item.resource_id = kCoinIcon;
				item.sprite_name = "item_coin";
				break;
			case CDefine.eITEM_TYPE.eCOSTUME:
			case CDefine.eITEM_TYPE.eACCESSORY:
				item.mst_reward_production_type_id = (int)CDefine.eITEM_ICON_TYPE.eCOSTUME;
				item.resource_id = PresentboxService.kWearThumbnails;
				item.sprite_name = PresentboxService.WearThumbnail(objId, colorId);
				break;
			case CDefine.eITEM_TYPE.eITEM:
				CAsGetItemList row = PlayerItemService.Item(objId);
				item.mst_reward_production_type_id = (int)CDefine.eITEM_ICON_TYPE.eITEM;
				item.resource_id = row.resource_id;
				item.sprite_name = row.sprite_name;
				break;
			}
			return item;
		}

		/// <summary>(session, log_live_id) → CAsLastLive of that live while it is open, for a live taken up again (32001 once it has closed).</summary>
		[Target("ActivityService.getLastLive")]
		static CAsResult getLastLive(Call c)
		{
			LiveLog log;
			if (!c.m_Player.m_Lives.TryGetValue(c.Str(1) ?? "", out log)) return c.Fail(StatusCodes.kStatusNoData, "ライブがありません。");
			if (!log.m_Open) return c.Fail(StatusCodes.kStatusAlreadyEndedLive, "終了済みのライブです。");
			return c.Ok(Server.Copy(log.m_Live));
		}

		/// <summary>(session, log_live_id): the live is given up and closes without a result (its stamina stays spent).</summary>
		[Target("ActivityService.setLastLive")]
		static CAsResult setLastLive(Call c)
		{
			LiveLog log;
			if (c.m_Player.m_Lives.TryGetValue(c.Str(1) ?? "", out log)) log.m_Open = false;
			return c.Ok(null);
		}

		/// <summary>The event of that ID while it runs, or null.</summary>
		public static EventData OpenEvent(int eventId)
		{
			DateTime now = Server.Now;
			foreach (EventData e in MasterData.Server<EventTable>("event").event_list)
				if (e.mst_event_id == eventId && now >= e.start_datetime && now <= e.close_datetime) return e;
			return null;
		}

		/// <summary>(session) → object[] of CAsGetEventList: the events running now.</summary>
		[Target("ActivityService.getEventList")]
		static CAsResult getEventList(Call c)
		{
			List<object> list = new List<object>();
			foreach (EventData e in MasterData.Server<EventTable>("event").event_list)
			{
				if (OpenEvent(e.mst_event_id) == null) continue;
				list.Add(new CAsGetEventList
				{
					mst_event_id = e.mst_event_id,
					name = e.name,
					move_scene = e.move_scene,
					resource_id = e.resource_id,
					sprite_name = e.sprite_name,
					point_resource_id = e.point_resource_id,
					point_sprite_name = e.point_sprite_name,
					decoration_resource_id = e.decoration_resource_id,
					decoration_sprite_name = e.decoration_sprite_name,
				});
			}
			return c.Ok(list.ToArray());
		}
	}
}
