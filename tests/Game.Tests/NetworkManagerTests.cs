/*
 * Checks how CNetworkManager resends, logs in again and cancels, against the in-process server
 * with forced answers, by counting the frames until a request ends. LoggedIn enables the resident
 * manager, runs one frame and logs a fresh server player in. Each test then sends its own requests
 * and steps frames with Player. Frame budgets come from the manager's own sleep and timeout
 * constants, so they follow any change to those.
 */
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>CNetworkManager's branches: the resend after a failed answer, the re-login on 30003, the cancel.</summary>
	public class NetworkManagerTests : GameTest
	{
		/// <summary>
		/// The manager's sleep and default timeout as frame counts, at 60 frames per unit: a sleep
		/// of 2 would give 120 frames.
		/// </summary>
		const int kSleepFrames = (int)(CNetworkManager.kSleepTime * 60);
		const int kTimeOutFrames = CNetworkManager.kDefaultTimeoutTime * 60;

		/// <summary>The resident network manager started, and a player logged in.</summary>
		static PlayerState LoggedIn()
		{
			CNetworkManager.Instance.enabled = true;
			Player.RunFrames(1);
			PlayerState p = Server.AddPlayer("ひかり");
			CParamManager.Instance.m_LoginParam.PlayerID = p.m_Id;
			CParamManager.Instance.m_LoginParam.Password = p.m_Password;
			TitleLoginTests.Send(new CExistingUserLoginRequest());
			return p;
		}

		[Theory]
		[InlineData(Outcome.Empty, -10010)]
		[InlineData(Outcome.Error, CNetworkError.REQUEST_ERROR)]
		[InlineData(Outcome.TimeOut, CNetworkError.TIME_OUT)]
		public void AFailedAnswerIsSentAgainAfterTheSleepAndAtTheLimitEndsTheRequest(Outcome outcome, int code)
		{
			LoggedIn();
			// Only a timeout spends the timeout's frames before the failure shows; empty and error
			// answers fail at once.
			int wait = outcome == Outcome.TimeOut ? kTimeOutFrames : 0;
			Server.ForceNext(outcome);
			CServerStatusRequest status = new CServerStatusRequest();
			CNetworkManager.Instance.Request(status);
			// Ten frames short of the sleep the resend has not gone out yet, so the request must
			// still be open.
			Player.RunFrames(wait + kSleepFrames - 10);
			Assert.False(status.IsRequestEnd());
			// ForceNext spoils only the next answer, so the resend gets a normal one and the
			// request ends with 10000.
			Assert.True(Player.RunUntil(() => status.IsRequestEnd(), wait + 60));
			Assert.Equal(10000, status.StatusCode);

			Server.ForceNext(outcome);
			CServerStatusRequest last = new CServerStatusRequest();
			// A limit of 0 leaves no resend, so the same forced failure ends the request with that
			// outcome's code.
			CNetworkManager.Instance.Request(last, 0);
			Assert.True(Player.RunUntil(() => last.IsRequestEnd(), wait + 10));
			Assert.Equal(code, last.StatusCode);
			Assert.Equal(code, last.GetStatusCode());
		}

		[Fact]
		public void AnExpiredSessionLogsInAgainAndTheRequestEndsOnceWithTheResentAnswer()
		{
			PlayerState p = LoggedIn();
			// The server no longer knows the client's session, so the first answer fails and the
			// manager logs in again before it resends.
			p.m_SessionId = "expired";
			int calls = 0, lastCode = 0;
			CGetNowPlayerStatusAllRequest status = new CGetNowPlayerStatusAllRequest();
			status.SetEndCallback((code, transaction, arg) => { calls++; lastCode = code; }, null);
			TitleLoginTests.Send(status);
			Player.RunFrames(10);

			Assert.Equal(1, calls);
			Assert.Equal(10000, lastCode);
			// After the re-login the client holds the session the server now has for the player.
			Assert.Equal(p.m_SessionId, CParamManager.Instance.m_LoginParam.SessionCode);
		}

		[Fact]
		public void ACancelledRequestEndsWithoutItsCallbacks()
		{
			LoggedIn();
			int calls = 0;
			CGetNowPlayerStatusAllRequest status = new CGetNowPlayerStatusAllRequest();
			status.SetEndCallback((code, transaction, arg) => calls++, null);
			CNetworkManager.Instance.Request(status);
			// The cancel comes before any frame runs, so the request is never answered.
			CNetworkManager.Instance.RequestCancel(status);
			Assert.True(Player.RunUntil(() => status.IsRequestEnd(), 10));
			Player.RunFrames(10);

			Assert.Equal(0, calls);
			Assert.Equal(CNetworkError.NO_ERROR, status.GetStatusCode());
			// No player parameters were stored, so the answer was never applied.
			Assert.Null(CParamManager.Instance.m_PlayerParam.GetPlayerParam());
		}
	}
}
