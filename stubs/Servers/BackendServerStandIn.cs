// Stand-in for the game's backend (DatabaseManager talks to http://stats-server.example:13889/<handle>/).
// The server is not rebuilt: this one keeps what the Save handles post, per FBID, and answers the Load
// handles with the ';'-separated text DatabaseManager parses, built from what was saved (empty when nothing was):
//   LoadSelfData?FBID=       UID;GEMS;COINS;PRE_EXTRA_MOVE;PRE_STRIPE_BOMB;PRE_SUPER_COLOR;BOOSTER_FOX;BOOSTER_BIRD;
//                            BOOSTER_OCTOPUS;BOOSTER_SUPER_COLOR;HIGHEST_LEVEL;UNLOCKED_BIRDS;SAVED_TIME (the last SaveSelfData)
//   LoadLevelScore?FBID=     LEVEL;SCORE;STARS for each level saved by SaveLevelScore (the last save of each), by level
//   LoadServerCommands?UID=  ID;LABEL;ARGUMENT for each command queued for that UID and not yet deleted
//   DeleteServerCommand      (form ID) removes that command.
using System.Collections.Generic;
using System.Linq;

public sealed class BackendServerStandIn : StandInHttpServer
{
	private static readonly string[] SelfDataFields =
	{
		"UID", "GEMS", "COINS", "PRE_EXTRA_MOVE", "PRE_STRIPE_BOMB", "PRE_SUPER_COLOR", "BOOSTER_FOX", "BOOSTER_BIRD",
		"BOOSTER_OCTOPUS", "BOOSTER_SUPER_COLOR", "HIGHEST_LEVEL", "UNLOCKED_BIRDS", "SAVED_TIME"
	};

	private readonly Dictionary<string, Dictionary<string, string>> selfData = new Dictionary<string, Dictionary<string, string>>();
	private readonly Dictionary<string, SortedDictionary<int, string>> levelScores = new Dictionary<string, SortedDictionary<int, string>>();
	private readonly List<(string id, string uid, string label, string argument)> commands = new List<(string, string, string, string)>();
	private int lastCommandId;

	public BackendServerStandIn(int port) : base(port)
	{
	}

	// Stand-in only, for a test's own call: queues a command for the player with that UID (as the game's
	// operators would, e.g. label "addfunds" with a gem amount) and returns its id.
	public string AddServerCommand(string uid, string label, string argument)
	{
		lock (this)
		{
			lastCommandId++;
			string id = lastCommandId.ToString();
			commands.Add((id, uid, label, argument));
			return id;
		}
	}

	protected override string Handle(string method, string handle, Dictionary<string, string> fields)
	{
		switch (method + " " + handle)
		{
			case "POST SaveSelfData":
				selfData[fields["FBID"]] = fields;
				return string.Empty;
			case "POST SaveLevelScore":
				SortedDictionary<int, string> scores;
				if (!levelScores.TryGetValue(fields["FBID"], out scores))
				{
					scores = new SortedDictionary<int, string>();
					levelScores[fields["FBID"]] = scores;
				}
				scores[int.Parse(fields["LEVEL"])] = fields["LEVEL"] + ";" + fields["SCORE"] + ";" + fields["STARS"];
				return string.Empty;
			case "GET LoadSelfData":
				Dictionary<string, string> saved;
				if (!selfData.TryGetValue(fields["FBID"], out saved))
				{
					return string.Empty;
				}
				return string.Join(";", SelfDataFields.Select(f => saved.TryGetValue(f, out string value) ? value : string.Empty));
			case "GET LoadLevelScore":
				SortedDictionary<int, string> savedScores;
				return levelScores.TryGetValue(fields["FBID"], out savedScores) ? string.Join(";", savedScores.Values) : string.Empty;
			case "GET LoadServerCommands":
				string uid = fields["UID"];
				return string.Join(";", commands.Where(c => c.uid == uid).Select(c => c.id + ";" + c.label + ";" + c.argument));
			case "POST DeleteServerCommand":
				string commandId = fields["ID"];
				commands.RemoveAll(c => c.id == commandId);
				return string.Empty;
			default:
				return null;
		}
	}
}
