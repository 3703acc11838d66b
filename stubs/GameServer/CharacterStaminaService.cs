// Stand-in for the game server's CharacterService, its stamina part: an idol's stamina filled with a stamina drink or a star crystal.
namespace GameServer
{
	static class CharacterStaminaService
	{
		/// <summary>What one heal takes (CShop's kGENKI_ITEM_USE, kGENKI_STONE_USE).</summary>
		const int kDrinks = 1, kStones = 1;

		/// <summary>(session, usr_character_id, use stone 0/1) → CAsHealStamina: the idol's stamina is filled for a drink (0) or a star crystal (1).
		/// 30700 without a drink, 30100 without a crystal, 30004 for an idol the player does not have.</summary>
		[Target("CharacterService.healStamina")]
		static CAsResult healStamina(Call c)
		{
			PlayerState p = c.m_Player;
			CAsGetMyCharacter chara = p.FindCharacter(c.Str(1));
			if (chara == null) return c.Fail(StatusCodes.kStatusConsistencyError);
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
