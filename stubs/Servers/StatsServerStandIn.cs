// Stand-in for the game's stats server (StatsManager posts to http://stats.example:60000/<handle>/).
// The server is not rebuilt: this one keeps each posted form under its handle and answers with an empty text.
using System.Collections.Generic;

public sealed class StatsServerStandIn : StandInHttpServer
{
	private readonly Dictionary<string, List<Dictionary<string, string>>> posts = new Dictionary<string, List<Dictionary<string, string>>>();

	public StatsServerStandIn(int port) : base(port)
	{
	}

	// The forms posted to a handle (such as "iaslogin"), oldest first.
	public List<Dictionary<string, string>> Posts(string handle)
	{
		lock (this)
		{
			List<Dictionary<string, string>> forms;
			return posts.TryGetValue(handle, out forms) ? new List<Dictionary<string, string>>(forms) : new List<Dictionary<string, string>>();
		}
	}

	protected override string Handle(string method, string handle, Dictionary<string, string> fields)
	{
		if (method != "POST")
		{
			return null;
		}
		List<Dictionary<string, string>> forms;
		if (!posts.TryGetValue(handle, out forms))
		{
			forms = new List<Dictionary<string, string>>();
			posts[handle] = forms;
		}
		forms.Add(fields);
		return string.Empty;
	}
}
