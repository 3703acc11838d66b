// Stand-in for the game server's AccountService: new players, login and sessions, names, the recovery flag and the take-over password.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace GameServer
{
	static class AccountService
	{
		/// <summary>A name is 1 to 8 characters, as the name input says.</summary>
		public const int kNameMax = 8;
		/// <summary>A take-over password lasts two weeks; a taken-over account issues none for 30 days.</summary>
		public const int kTransitionDays = 14;
		public const int kTakeOverLockDays = 30;

		static bool NameOk(string name)
		{
			if (string.IsNullOrEmpty(name) || name.Trim().Length == 0) return false;
			return new StringInfo(name).LengthInTextElements <= kNameMax;
		}

		static CAsResult BadName(Call c) { return c.Fail(StatusCodes.kStatusInputInvalidLength, "名前は１～" + kNameMax + "文字で入力してください。"); }

		/// <summary>(session, name, OS kind, OS, model, "") → CAsCreateNewPlayerID with the new ID and password.</summary>
		[Target("AccountService.createNewPlayerID", Session = false)]
		static CAsResult createNewPlayerID(Call c)
		{
			string name = c.Str(1);
			if (!NameOk(name)) return BadName(c);
			PlayerState p = Server.AddPlayer(name);
			p.m_OS = c.Str(3);
			p.m_Model = c.Str(4);
			c.m_Player = p;
			return c.Ok(new CAsCreateNewPlayerID { playerid = p.m_Id, password = p.m_Password, max_length = kNameMax });
		}

		/// <summary>(session with the player ID and resource version, password, OS kind, OS, model) → CAsExistingUserLogin with a new session.</summary>
		[Target("AccountService.existingUserLogin", Session = false)]
		static CAsResult existingUserLogin(Call c)
		{
			CAsSession session = c.Session;
			PlayerState p = Server.Find(session == null ? null : session.usr_player_id);
			if (p == null || p.m_Password != c.Str(1)) return c.Fail(StatusCodes.kStatusAuthError, "ログインできませんでした。");
			c.m_Player = p;
			if (session.res_version != 0 && session.res_version < Server.ResourceVersion) return c.Fail(StatusCodes.kStatusResourceDLNeed);
			p.m_SessionId = Server.RandomString(32, Server.kHex);
			p.m_OS = c.Str(3);
			p.m_Model = c.Str(4);
			p.m_LastLogin = Server.Now;
			return c.Ok(new CAsExistingUserLogin { session_id = p.m_SessionId, recovery_flag = p.m_RecoveryFlag, res_version = Server.ResourceVersion });
		}

		/// <summary>(session, name) → CAsChangeUserName.</summary>
		[Target("AccountService.changeUserName")]
		static CAsResult changeUserName(Call c)
		{
			string name = c.Str(1);
			if (!NameOk(name)) return BadName(c);
			c.m_Player.m_Status.name = name;
			return c.Ok(new CAsChangeUserName { max_length = kNameMax });
		}

		[Target("AccountService.resetRecoveryFlag")]
		static CAsResult resetRecoveryFlag(Call c)
		{
			c.m_Player.m_RecoveryFlag = 0;
			return c.Ok(null);
		}

		/// <summary>(session) → CAsCreateTransitionPassword: a new take-over password for two weeks.</summary>
		[Target("AccountService.createTransitionPassword")]
		static CAsResult createTransitionPassword(Call c)
		{
			PlayerState p = c.m_Player;
			DateTime now = Server.Now;
			if (p.m_TakenOver != default(DateTime) && now < p.m_TakenOver.AddDays(kTakeOverLockDays))
				return c.Fail(StatusCodes.kStatusIssuePassWordError, "データ移行後" + kTakeOverLockDays + "日間は、新たなパスワードを発行できません。");
			p.m_TransitionPassword = Server.RandomString(8, Server.kLower);
			p.m_TransitionExpire = now.AddDays(kTransitionDays);
			return c.Ok(new CAsCreateTransitionPassword { transition_password = p.m_TransitionPassword, transition_expire = p.m_TransitionExpire });
		}

		[Target("AccountService.removeTransitionPassword")]
		static CAsResult removeTransitionPassword(Call c)
		{
			c.m_Player.m_TransitionPassword = string.Empty;
			c.m_Player.m_TransitionExpire = default(DateTime);
			return c.Ok(null);
		}

		/// <summary>(session with the take-over ID, take-over password, 0) → CAsTransitionPassword: the account's new login password; other devices lose it.</summary>
		[Target("AccountService.transitionPassword", Session = false)]
		static CAsResult transitionPassword(Call c)
		{
			CAsSession session = c.Session;
			PlayerState p = Server.Find(session == null ? null : session.usr_player_id);
			string pass = c.Str(1);
			if (p == null || string.IsNullOrEmpty(pass) || p.m_TransitionPassword != pass)
				return c.Fail(StatusCodes.kStatusDataTransAuthError, "IDまたはパスワードが正しくありません。");
			c.m_Player = p;
			DateTime now = Server.Now;
			if (now > p.m_TransitionExpire) return c.Fail(StatusCodes.kStatusDataTransPriodError, "パスワードの有効期限が切れています。");
			p.m_Password = Server.RandomString(16, Server.kAlnum);
			p.m_SessionId = null;
			p.m_TakenOver = now;
			return c.Ok(new CAsTransitionPassword { password = p.m_Password });
		}

		class LoginBonusTable
		{
			public CAsLoginBonusData[] login_bonus;
		}

		static void GivePresent(PlayerState p, CAsGetBonusItem item, string message, DateTime now)
		{
			p.AddPresent(new CAsGetPresentBox
			{
				name = item.name,
				mst_reward_type_id = item.mst_reward_type_id,
				obj_id = item.obj_id,
				num = item.num,
				mst_wear_color_id = item.mst_wear_color_id,
				message = message,
				resource_id = item.resource_id,
				sprite_name = item.sprite_name,
				receive_limit_datetime = now.AddDays(PlayerState.kPresentDays),
			});
		}

		/// <summary>(session) → object[] of CAsLoginBonusData: on the first check of a day, each running campaign moves the player on one day
		/// (after its last day, back to the first) and that day's item (and, on the last day, the complete item) goes to the present box.
		/// A second check that day answers none.</summary>
		[Target("AccountService.checkLoginBonus")]
		static CAsResult checkLoginBonus(Call c)
		{
			PlayerState p = c.m_Player;
			DateTime now = Server.Now;
			List<object> given = new List<object>();
			if (p.m_LoginBonusDate.Date == now.Date) return c.Ok(given.ToArray());
			p.m_LoginBonusDate = now;
			foreach (CAsLoginBonusData bonus in MasterData.Server<LoginBonusTable>("login_bonus").login_bonus)
			{
				if (now < bonus.start_datetime || now > bonus.finish_datetime) continue;
				int day;
				p.m_LoginBonusDays.TryGetValue(bonus.mst_login_bonus_id, out day);
				day = day % bonus.login_bonus_item.Length + 1;
				p.m_LoginBonusDays[bonus.mst_login_bonus_id] = day;
				bonus.login_day = day;
				GivePresent(p, bonus.login_bonus_item[day - 1], "ログインボーナス", now);
				if (day == bonus.login_bonus_item.Length && bonus.complete_item != null) GivePresent(p, bonus.complete_item, "コンプリートボーナス", now);
				given.Add(bonus);
			}
			return c.Ok(given.ToArray());
		}
	}
}
