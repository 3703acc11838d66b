// Stand-in for the game server's CharacterService, its stamina part: an idol's stamina regained over time, or filled with a stamina drink or a star crystal.
using System;

namespace GameServer
{
	static class CharacterStaminaService
	{
		/// <summary>What one heal takes (CShop's kGENKI_ITEM_USE, kGENKI_STONE_USE).</summary>
		const int kDrinks = 1, kStones = 1;

		/// <summary>The idol's stamina comes back one point every STAMINA_HEAL_INTERVAL seconds (mst_config) up to her maximum, counted from when she
		/// began to wait; next_heal_seconds is the time to her next point (0 at the maximum), as CGenkiCount counts it down.</summary>
		public static void Regain(PlayerState p, CAsGetMyCharacter chara)
		{
			int interval = MasterData.Table<CMstConfig>("mst_config").mst_config.STAMINA_HEAL_INTERVAL.int_value;
			DateTime now = Server.Now, from;
			if (chara.stamina >= chara.max_stamina || !p.m_StaminaFrom.TryGetValue(chara.usr_character_id, out from)) from = now;
			int points = Math.Max(0, Math.Min((int)((now - from).TotalSeconds / interval), chara.max_stamina - chara.stamina));
			chara.stamina += points;
			from = from.AddSeconds(points * interval);
			p.m_StaminaFrom[chara.usr_character_id] = from;
			chara.next_heal_seconds = chara.stamina < chara.max_stamina ? interval - (int)(now - from).TotalSeconds : 0;
		}

		/// <summary>(session, usr_character_id, use stone 0/1) → CAsHealStamina: the idol's stamina is filled for a drink (0) or a star crystal (1).
		/// 30200 when it is full already, 30700 without a drink, 30100 without a crystal, 30004 for an idol the player does not have.</summary>
		[Target("CharacterService.healStamina")]
		static CAsResult healStamina(Call c)
		{
			PlayerState p = c.m_Player;
			CAsGetMyCharacter chara = p.FindCharacter(c.Str(1));
			if (chara == null) return c.Fail(StatusCodes.kStatusConsistencyError);
			Regain(p, chara);
			if (chara.stamina >= chara.max_stamina) return c.Fail(StatusCodes.kStatusStaminaMax, chara.last_name + chara.first_name + CDefine.kSTAMINA_HEAL_SELECT);
			if (c.Int(2) == 1)
			{
				if (!p.SpendStones(kStones)) return c.Fail(StatusCodes.kStatusGemShortage, "スタークリスタルが足りません。");
			}
			else
			{
				if (p.m_Status.drink_num < kDrinks) return c.Fail(StatusCodes.kStatusMaterialErrorCode, CDefine.kSTAMINA_ITEM_NAME + "が足りません。");
				p.m_Status.drink_num -= kDrinks;
			}
			chara.stamina = chara.max_stamina;
			return c.Ok(new CAsHealStamina { stone_num = p.m_Status.stone_num, free_stone_num = p.m_Status.free_stone_num, drink_num = p.m_Status.drink_num, stamina = chara.stamina });
		}
	}
}
