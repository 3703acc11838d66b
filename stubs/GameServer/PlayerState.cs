// Stand-in for the game server's player record: account, session, take-over password, tutorials and the status the client is sent.
using System;
using System.Collections.Generic;

namespace GameServer
{
	public partial class PlayerState
	{
		public string m_Id;
		public string m_Password;
		/// <summary>The session the last login issued; null before any (or after a take-over).</summary>
		public string m_SessionId;
		/// <summary>Requests answered for this player.</summary>
		public int m_Sequence;
		/// <summary>1: the client should recover its game data at the next login.</summary>
		public int m_RecoveryFlag;
		public string m_OS;
		public string m_Model;
		public DateTime m_LastLogin;

		/// <summary>The take-over password and its end; empty when none is issued.</summary>
		public string m_TransitionPassword = string.Empty;
		public DateTime m_TransitionExpire;
		/// <summary>When this account was last taken over onto a device (default: never).</summary>
		public DateTime m_TakenOver;

		/// <summary>The tutorial IDs the player has seen.</summary>
		public HashSet<int> m_Tutorials = new HashSet<int>();

		/// <summary>The idols the player owns, her wears and wear sets (CharacterService, WearService).</summary>
		public List<CAsGetMyCharacter> m_Characters = new List<CAsGetMyCharacter>();
		public List<CAsWear> m_Wears = new List<CAsWear>();
		public List<CAsWearSet> m_WearSets = new List<CAsWearSet>();
		/// <summary>When each idol (usr_character_id) below her maximum stamina began waiting for her next point (CharacterStaminaService.Regain).</summary>
		public Dictionary<string, DateTime> m_StaminaFrom = new Dictionary<string, DateTime>();
		/// <summary>Last numbers given to the player's wears, wear sets, idols and presents.</summary>
		public int m_LastWearId;
		public int m_LastWearSetNum;
		public int m_LastCharacterId;
		public int m_LastPresentId;

		/// <summary>The present box: what was given and not yet accepted.</summary>
		public List<CAsGetPresentBox> m_Presents = new List<CAsGetPresentBox>();

		/// <summary>Login bonuses: the day each campaign (mst_login_bonus_id) has reached, and the date the last bonus was given.</summary>
		public Dictionary<int, int> m_LoginBonusDays = new Dictionary<int, int>();
		public DateTime m_LoginBonusDate;

		/// <summary>The newest announcement the player has read (PlayerService.checkAnnouncement).</summary>
		public int m_ReadAnnouncementId;

		/// <summary>The stories (mst_story id) the player has read to the end.</summary>
		public HashSet<int> m_ReadStories = new HashSet<int>();

		/// <summary>The push flag (1: pushes on, as a new install's notices are), the device's push registration id and how many times one was sent.</summary>
		public int m_PushFlag = 1;
		public string m_RemotePushId;
		public int m_RemotePushIdSent;

		/// <summary>Lives (ActivityService): each started one by log_live_id and the last ID given; the best result of each chart played; event points by mst_event_id.</summary>
		public Dictionary<string, LiveLog> m_Lives = new Dictionary<string, LiveLog>();
		public int m_LastLiveId;
		public List<CAsGetOpenMusicList> m_MusicRecords = new List<CAsGetOpenMusicList>();
		public Dictionary<int, int> m_EventPoints = new Dictionary<int, int>();

		/// <summary>What PlayerService.getNowPlayerStatusAll answers (a copy of it).</summary>
		public CAsGetNowPlayerStatusAll m_Status = new CAsGetNowPlayerStatusAll();

		public const int kFriendMax = 10;
		public const int kCommonClosetMax = 5;
		/// <summary>Days a present waits in the box.</summary>
		public const int kPresentDays = 30;

		public PlayerState(string id, string password, string name, string invitationCode)
		{
			m_Id = id;
			m_Password = password;
			m_Status.name = name;
			m_Status.invitation_code = invitationCode;
			m_Status.max_friend = kFriendMax;
			m_Status.max_common_closet = kCommonClosetMax;
			m_Status.nickname_first_list = new CAsNickname[0];
			m_Status.nickname_last_list = new CAsNickname[0];
			m_Status.mst_prefecture_id = new int[0];
			m_Status.mst_landmark_id = new int[0];
		}

		/// <summary>Puts a present in the box under the next present ID.</summary>
		public void AddPresent(CAsGetPresentBox present)
		{
			present.usr_present_id = (++m_LastPresentId).ToString();
			m_Presents.Add(present);
		}
	}
}
