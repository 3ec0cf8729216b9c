// The program's start: what Unity does when it loads the first scene, level-map. Its root GameObject
// "Context View" carries LevelMapRoot and a child "Canvas"; the frame loop then runs for the seconds
// given on the command line. The stats server and the game backend are stand-ins on this machine.
// It exits 1 when a script threw inside the loop.
using System;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 5f;
		using (StatsServerStandIn stats = new StatsServerStandIn(FreePort()))
		using (BackendServerStandIn backend = new BackendServerStandIn(FreePort()))
		{
			Environment.SetEnvironmentVariable("MATCHGAME_HOSTS",
				"stats.example:60000=127.0.0.1:" + stats.Port + ";stats-server.example:13889=127.0.0.1:" + backend.Port);

			GameObject contextView = new GameObject("Context View");
			contextView.SetActive(false);
			new GameObject("Canvas").transform.SetParent(contextView.transform);
			contextView.AddComponent<LevelMapRoot>();
			contextView.SetActive(true);

			EngineLoop.Run(seconds);
			PlayerPrefs.Save();
			Console.WriteLine("Ran " + Time.frameCount + " frames (" + Time.time.ToString("0.0", CultureInfo.InvariantCulture) + " s); "
				+ EngineLoop.Exceptions.Count + " script exceptions; active scene " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
			return EngineLoop.Exceptions.Count == 0 ? 0 : 1;
		}
	}

	private static int FreePort()
	{
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		return port;
	}
}
