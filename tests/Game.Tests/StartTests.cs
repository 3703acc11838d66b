/*
 * Runs the game's main entry with a three-frame launch, then checks the exit code, the Partytrack
 * settings and the launch object.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class StartTests : GameTest
	{
		[Fact]
		public void LaunchRunsInThePlayerLoopAndStartsPartytrack()
		{
			int code = Player.Main(new[] { "launch", "--frames", "3" });

			Assert.Equal(0, code);
			Assert.Equal(1, Partytrack.AppId);
			Assert.Equal("sample", Partytrack.AppKey);
			Assert.NotNull(Object.FindObjectOfType<launch>());
		}
	}
}
