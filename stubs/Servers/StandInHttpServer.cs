// Stand-in support for the game's two servers (see StatsServerStandIn, BackendServerStandIn): a plain
// HTTP server on 127.0.0.1 at the port given, which hands each request's handle (its path without
// slashes) and fields (query string and url-encoded form) to the server, and answers with its text.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Web;

public abstract class StandInHttpServer : IDisposable
{
	private readonly HttpListener listener = new HttpListener();

	protected StandInHttpServer(int port)
	{
		Port = port;
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		Task.Run(Serve);
	}

	public int Port { get; private set; }

	// The answer's text, or null when the server has no such handle (404). Called under a lock on the server.
	protected abstract string Handle(string method, string handle, Dictionary<string, string> fields);

	public void Stop()
	{
		if (listener.IsListening)
		{
			listener.Close();
		}
	}

	public void Dispose()
	{
		Stop();
	}

	private async Task Serve()
	{
		while (true)
		{
			HttpListenerContext context;
			try
			{
				context = await listener.GetContextAsync();
			}
			catch (Exception) when (!listener.IsListening)
			{
				return;
			}
			Answer(context);
		}
	}

	private void Answer(HttpListenerContext context)
	{
		HttpListenerRequest request = context.Request;
		var fields = new Dictionary<string, string>();
		AddFields(fields, request.Url.Query.TrimStart('?'));
		if (request.HasEntityBody)
		{
			using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
			{
				AddFields(fields, reader.ReadToEnd());
			}
		}

		string text;
		try
		{
			lock (this)
			{
				text = Handle(request.HttpMethod, request.Url.AbsolutePath.Trim('/'), fields);
			}
			context.Response.StatusCode = text == null ? 404 : 200;
		}
		catch (Exception e) when (e is KeyNotFoundException || e is ArgumentNullException || e is FormatException)
		{
			// A request without the fields that handle needs.
			text = null;
			context.Response.StatusCode = 400;
		}
		byte[] body = Encoding.UTF8.GetBytes(text ?? string.Empty);
		context.Response.ContentType = "text/plain; charset=utf-8";
		context.Response.ContentLength64 = body.Length;
		context.Response.OutputStream.Write(body, 0, body.Length);
		context.Response.Close();
	}

	private static void AddFields(Dictionary<string, string> fields, string encoded)
	{
		var pairs = HttpUtility.ParseQueryString(encoded);
		foreach (string key in pairs.AllKeys)
		{
			if (key != null)
			{
				fields[key] = pairs[key];
			}
		}
	}
}
