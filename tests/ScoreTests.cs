// Tests of the top score panel and rename and of BRequest, each starting the score
// server stand-in (stubs/ScoreServer) on a free port, or leaving the port closed.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ScoreTests : IDisposable
{
	/// <summary>
	/// This holds the current test's server process. xUnit makes a new instance per test and calls
	/// Dispose after it, which kills the process; the field is null after start(false).
	/// </summary>
	Process server;

	/// <summary>Points the scenes' BRequest at a free port, with the stand-in listening there or not, and starts the game.</summary>
	void start(bool with_server)
	{
		int port = free_port();
		if (with_server) {
			server = Process.Start(new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "ScoreServer.dll") + "\" " + port + " http://app.test/get") { RedirectStandardOutput = true });
			// The test blocks until the server writes its first line, so no request is sent before
			// that.
			server.StandardOutput.ReadLine();
		}
		// This is set before Play.Fresh so the scene's BRequest points at this port.
		Host.score_server = "http://127.0.0.1:" + port + "/game/";
		Play.Fresh();
	}

	static int free_port()
	{
		// Port 0 lets the system choose a free loopback port, which is read and then released.
		var l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return port;
	}

	public void Dispose() { server?.Kill(); server?.Dispose(); }

	static string text(string name) { return Host.find(name).GetComponent<Text>().text; }

	[Fact]
	public void TopScoreShowsNameHighScoreAndRankingAndRenameKeepsName()
	{
		start(true);
		Utilities.PlayerPrefs.SetInt(Data.key_high_score, 700);
		string first = Data.name;
		Play.Do("tap topscore", "wait 0.1");
		Assert.StartsWith("Player", first);
		Assert.Equal(first, text("txt_name"));
		Assert.Equal("700", text("txt_high_score"));
		// The rank text gives the position and the count, then one line per name and score.
		Assert.Equal("rank 1 of 1\n1. " + first + " 700", text("txt_rank"));

		Play.Do("tap rename", "type name_input Neo", "tap rename_ok", "wait 0.1");
		Assert.Equal("Neo", text("txt_name"));
		Assert.Equal("Neo", Utilities.PlayerPrefs.GetString(Data.key_name));
		Assert.Contains("of 2", text("txt_rank"));
		Assert.Contains("Neo 700", text("txt_rank"));

		// An empty name leaves the name as Neo.
		Play.Do("tap rename", "type name_input", "tap rename_ok", "wait 0.1");
		Assert.Equal("Neo", text("txt_name"));
		Assert.Equal("Neo", Utilities.PlayerPrefs.GetString(Data.key_name));
	}

	[Fact]
	public void TopScoreShowsTheErrorWithoutServer()
	{
		start(false);
		Play.Do("tap topscore", "wait 0.1");
		Assert.Equal(Data.name, text("txt_name"));
		// With nothing listening, txt_rank shows the connection error, which contains refused.
		Assert.Contains("refused", text("txt_rank"));
	}

	[Fact]
	public void BRequestAnswersThroughItsEvents()
	{
		start(true);
		var request = Host.find("brequest").GetComponent<BRequest>();
		var success = new List<string>();
		var error = new List<string>();
		request.RequestSuccess += success.Add;
		request.RequestError += error.Add;
		request.SendRequest("id1", "Ann", 300, "fight", "story");
		request.SendRequest("id2", "Bob & Co", 500, "fight", "story");
		request.SendRequestLink();
		// One frame is enough for all three answers, which arrive in the order sent; the link
		// request returns the link given to the server.
		Engine.Frame();
		Assert.Equal(new[] { "rank 1 of 1\n1. Ann 300", "rank 1 of 2\n1. Bob & Co 500\n2. Ann 300", "http://app.test/get" }, success);
		Assert.Empty(error);

		// This is a fresh port with nothing on it, so both requests go to RequestError and success
		// stays at 3.
		request.link = "http://127.0.0.1:" + free_port() + "/game/";
		request.SendRequest("id1", "Ann", 300, "fight", "story");
		request.SendRequestLink();
		Engine.Frame();
		Assert.Equal(3, success.Count);
		Assert.Equal(2, error.Count);
	}
}
