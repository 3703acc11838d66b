// Stand-in for the game server's CharacterService.setSkill: an idol takes one of the skills she has learnt as the one she uses in a live.
namespace GameServer
{
	static class CharacterSkillService
	{
		/// <summary>(session, usr_character_id, usr_character_skill_id): the idol must be the player's and the skill one of her skill_list (10001 otherwise); her skill level becomes that skill's.</summary>
		[Target("CharacterService.setSkill")]
		static CAsResult setSkill(Call c)
		{
			CAsGetMyCharacter idol = c.m_Player.m_Characters.Find(ch => ch.usr_character_id == c.Str(1));
			CAsCharacterSkill skill = idol == null || idol.skill_list == null ? null : System.Array.Find(idol.skill_list, s => s.usr_character_skill_id == c.Str(2));
			if (skill == null) return c.Fail(StatusCodes.kStatusNoData, "スキルがありません。");
			idol.usr_character_skill_id = skill.usr_character_skill_id;
			idol.skill_level = skill.level;
			return c.Ok(null);
		}
	}
}
