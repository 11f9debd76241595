// Stand-in for the game's score server, on this machine: `dotnet run --project stubs/ScoreServer -- PORT LINK`.
// Answers BRequest's two requests (matched by the last path segment, so any link prefix works):
// get_send_score_new keeps each player's best score per game and mode (the player is the imei if
// given, else the name) and answers with the ranking of the held scores; get_link_app answers LINK.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;

public static class ScoreServer
{
	public static void Main(string[] args)
	{
		var best = new Dictionary<(string player, string game, string mode), (string name, int score)>();
		var listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + args[0] + "/");
		listener.Start();
		Console.WriteLine("listening on 127.0.0.1:" + args[0]);
		while (true) {
			var context = listener.GetContext();
			var q = context.Request.QueryString;
			string answer = null;
			switch (context.Request.Url.Segments.Last()) {
			case "get_send_score_new":
				string name = q["name"] ?? "", game = q["name_game"] ?? "", mode = q["id_game"] ?? "";
				var key = (string.IsNullOrEmpty(q["imei"]) ? name : q["imei"], game, mode);
				int.TryParse(q["score"], out int score);
				if (!best.TryGetValue(key, out var held) || held.score <= score) best[key] = (name, score);
				var ranking = best.Where(e => e.Key.game == game && e.Key.mode == mode).OrderByDescending(e => e.Value.score).ToList();
				answer = "rank " + (ranking.FindIndex(e => e.Key.Equals(key)) + 1) + " of " + ranking.Count
					+ string.Concat(ranking.Select((e, i) => "\n" + (i + 1) + ". " + e.Value.name + " " + e.Value.score));
				break;
			case "get_link_app":
				answer = args.Length > 1 ? args[1] : "";
				break;
			}
			context.Response.StatusCode = answer == null ? 404 : 200;
			var body = Encoding.UTF8.GetBytes(answer ?? "not found");
			context.Response.OutputStream.Write(body, 0, body.Length);
			context.Response.Close();
		}
	}
}
