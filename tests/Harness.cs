using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>
	/// The server stand-in in the test process on a free loopback port, and one player started through
	/// the game's own App and run frame by frame. The game keeps static state, so tests run one at a
	/// time; other players are the server's data, written as their phones would write it.
	/// </summary>
	public sealed class Harness : IDisposable
	{
		public readonly GameServer.Server Server;
		public readonly string DataDir;

		public Harness()
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			Server = new GameServer.Server(Path.Combine(AppContext.BaseDirectory, "Data", "static-data.sql"));
			Server.Start(port);
			string server = "http://127.0.0.1:" + port;
			Environment.SetEnvironmentVariable("GAME_HOSTS", string.Join(",", new[] { "game-database.example", "game-services.example", "data.example", "www.google.com" }.Select(host => host + "=" + server)));
			Environment.SetEnvironmentVariable("AWS_ENDPOINT_URL_S3", server);
			DataDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
			Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
		}

		/// <summary>Sends the host's requests to base instead of the server stand-in.</summary>
		public void MapHost(string host, string hostBase)
		{
			Environment.SetEnvironmentVariable("GAME_HOSTS", host + "=" + hostBase + "," + Environment.GetEnvironmentVariable("GAME_HOSTS"));
		}

		/// <summary>A fresh start of the player's app, as after a relaunch of the phone's app.</summary>
		public void Launch()
		{
			Player.Unload();
			EngineHost.Reset();
			new GameObject("App").AddComponent<App>();
		}

		/// <summary>Launches a player who has done the onboarding and has a name, and waits for the home screen.</summary>
		public void LaunchReturningPlayer(string name = "Ann")
		{
			Launch();
			RunUntil(() => Player.PlayerPrivateInstance != null && Player.PlayerPrivateInstance.CreatedTime > 0);
			Server.Database.Patch(UserPath, new JsonObject { ["OnboardingCompleted"] = "OnboardingComplete", ["Profile/Name"] = name });
			Launch();
			RunUntil(() => Top is HomeSet);
		}

		public string UserPath { get { return "Users/" + Player.PlayerID; } }

		public Set Top { get { return App.Inst.SetManager.CurrentSet; } }

		public T TopAs<T>() where T : Set
		{
			Assert.IsType<T>(Top);
			return (T)Top;
		}

		public void RunFrames(int frames)
		{
			for (int i = 0; i < frames; i++)
				Frame();
		}

		/// <summary>Runs frames of 1/20 s until the condition holds; fails after 20 seconds.</summary>
		public void RunUntil(Func<bool> condition)
		{
			Stopwatch clock = Stopwatch.StartNew();
			while (!condition())
			{
				Assert.True(clock.Elapsed < TimeSpan.FromSeconds(20), "Timed out; sets: " + string.Join(" > ", App.Inst.SetManager.SetStack.Select(s => s.GetType().Name)));
				Frame();
			}
		}

		private static void Frame()
		{
			EngineHost.RunFrame(0.05f);
			Thread.Sleep(2);
			Assert.True(EngineHost.Exceptions.Count == 0, string.Join("\n", EngineHost.Exceptions));
		}

		public void Dispose()
		{
			Player.Unload();
			EngineHost.Reset();
			Server.Dispose();
			try
			{
				Directory.Delete(DataDir, true);
			}
			catch (IOException)
			{
			}
		}
	}
}
