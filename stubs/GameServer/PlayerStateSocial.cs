// Stand-in for the game server's player record, its social part: friends and friend requests, and the challenge rewards taken.
using System.Collections.Generic;

namespace GameServer
{
	public partial class PlayerState
	{
		/// <summary>The players this one is friends with (both hold each other).</summary>
		public HashSet<string> m_Friends = new HashSet<string>();
		/// <summary>The players this one has sent a friend request to, not yet answered.</summary>
		public HashSet<string> m_FriendRequests = new HashSet<string>();
		/// <summary>The challenges (mst_challenge_id) whose reward the player has taken.</summary>
		public HashSet<int> m_ChallengeRewards = new HashSet<int>();
	}
}
