using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	/// <summary>The engine's state is static: each test resets it and gets a save folder of its own.</summary>
	[Collection("engine")]
	public abstract class GameTest : IDisposable
	{
		protected readonly string m_DataDir;

		protected GameTest()
		{
			m_DataDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
			Environment.SetEnvironmentVariable("GAME_DATA_DIR", m_DataDir);
			Player.Reset();
			GameServer.Server.Reset();
		}

		/// <summary>A fresh engine on the same save folder, as a phone starting the app again.</summary>
		protected void Restart()
		{
			Player.Reset();
		}

		public void Dispose()
		{
			Player.Reset();
			Environment.SetEnvironmentVariable("GAME_DATA_DIR", null);
			if (Directory.Exists(m_DataDir)) Directory.Delete(m_DataDir, true);
		}
	}
}
