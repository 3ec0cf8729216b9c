// Stand-in for the Facebook SDK for Unity (Facebook.Unity.FB). No sign-in service is rebuilt: the SDK is
// ready at once and logged out, and a login is cancelled unless a test's own call has put an account on
// this device. Once logged in, the Graph queries that the game sends are answered from that account.
// Every result is delivered on the main loop at the start of the next frame, as the SDK's dialogs and requests answer later.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Facebook.Unity
{
	public static class FB
	{
		private sealed class Account
		{
			public string id;
			public string firstName;
			public List<(string id, string firstName)> friends;
			public List<(string requestId, string fromId, string data)> appRequests;
		}

		private static Account account;
		private static bool loggedIn;
		private static int lastRequestId;
		private static readonly List<IDictionary<string, object>> sentAppRequests = new List<IDictionary<string, object>>();

		static FB()
		{
			EngineLoop.Resetting += () => { account = null; loggedIn = false; lastRequestId = 0; sentAppRequests.Clear(); };
		}

		// Stand-in only, for a test's own reading: the app requests sent from this device, as their results describe them.
		public static IReadOnlyList<IDictionary<string, object>> SentAppRequests
		{
			get { return sentAppRequests; }
		}

		// Stand-in only, for a test's own call: the Facebook account on this device, which accepts the next login prompts.
		public static void SetAccountForTest(string id, string firstName,
			IEnumerable<(string id, string firstName)> friends = null,
			IEnumerable<(string requestId, string fromId, string data)> appRequests = null)
		{
			account = new Account
			{
				id = id,
				firstName = firstName,
				friends = new List<(string, string)>(friends ?? Enumerable.Empty<(string, string)>()),
				appRequests = new List<(string, string, string)>(appRequests ?? Enumerable.Empty<(string, string, string)>())
			};
		}

		public static bool IsLoggedIn
		{
			get { return loggedIn; }
		}

		public static void LogOut()
		{
			loggedIn = false;
		}

		// The login dialog: accepted by the account on this device, cancelled without one.
		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			loggedIn = account != null;
			FacebookResult result = loggedIn
				? Answer(new Dictionary<string, object> { { "user_id", account.id } })
				: new FacebookResult { Cancelled = true, ResultDictionary = new Dictionary<string, object> { { "cancelled", true } } };
			Deliver(callback, result);
		}

		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
		{
			Deliver(callback, loggedIn ? Graph(query, method) : Failure("No user is logged in."));
		}

		public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null,
			string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
		{
			FacebookResult result = Failure("No user is logged in.");
			if (loggedIn)
			{
				result = Answer(new Dictionary<string, object>
				{
					{ "request", NewRequestId() },
					{ "to", (to ?? Enumerable.Empty<string>()).Cast<object>().ToList() },
					{ "filters", (filters ?? Enumerable.Empty<object>()).ToList() },
					{ "message", message },
					{ "data", data },
					{ "title", title }
				});
				sentAppRequests.Add(result.ResultDictionary);
			}
			Deliver(callback, result);
		}

		// The share dialog: with nobody logged in there is nobody to post, so it is cancelled.
		public static void ShareLink(Uri contentURL, string contentTitle = "", string contentDescription = "",
			Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
		{
			FacebookResult result = new FacebookResult { Cancelled = true, ResultDictionary = new Dictionary<string, object> { { "cancelled", true } } };
			if (loggedIn)
			{
				result = Answer(new Dictionary<string, object>
				{
					{ "contentURL", contentURL == null ? null : contentURL.ToString() },
					{ "contentTitle", contentTitle },
					{ "contentDescription", contentDescription },
					{ "photoURL", photoURL == null ? null : photoURL.ToString() }
				});
			}
			Deliver(callback, result);
		}

		// The Graph API as far as the game queries it: /me, /me/friends, /me/apprequests, /{id}/picture,
		// and DELETE of an app request by its id.
		private static FacebookResult Graph(string query, HttpMethod method)
		{
			string path = query;
			string queryString = string.Empty;
			int mark = query.IndexOf('?');
			if (mark >= 0)
			{
				path = query.Substring(0, mark);
				queryString = query.Substring(mark + 1);
			}
			var args = System.Web.HttpUtility.ParseQueryString(queryString);
			string[] parts = path.Trim('/').Split('/');
			string node = parts[0] == "me" ? account.id : parts[0];
			string edge = parts.Length > 1 ? parts[1] : null;
			string[] fields = (args["fields"] ?? "id").Split(',');

			if (method == HttpMethod.DELETE)
			{
				if (edge == null && account.appRequests.RemoveAll(r => r.requestId == node) > 0)
				{
					return Answer(new Dictionary<string, object> { { "success", true } });
				}
			}
			else if (edge == null && node == account.id)
			{
				return Answer(User(account.id, account.firstName, fields));
			}
			else if (edge == "friends" && node == account.id)
			{
				int limit = args["limit"] == null ? int.MaxValue : int.Parse(args["limit"]);
				List<object> data = account.friends.Take(limit).Select(f => (object)User(f.id, f.firstName, fields)).ToList();
				return Answer(new Dictionary<string, object> { { "data", data } });
			}
			else if (edge == "apprequests" && node == account.id)
			{
				List<object> data = account.appRequests.Select(r => (object)new Dictionary<string, object>
				{
					{ "id", r.requestId },
					{ "data", r.data },
					{ "from", new Dictionary<string, object> { { "id", r.fromId } } }
				}).ToList();
				return Answer(new Dictionary<string, object> { { "data", data } });
			}
			else if (edge == "picture" && (node == account.id || account.friends.Any(f => f.id == node)))
			{
				// No pictures are stored: the picture is a blank texture of the size asked for.
				int width = int.Parse(args["width"] ?? "50");
				int height = int.Parse(args["height"] ?? "50");
				return new FacebookResult { ResultDictionary = new Dictionary<string, object>(), Texture = new Texture2D(width, height) };
			}
			return Failure("Unsupported request: " + method + " " + query);
		}

		private static Dictionary<string, object> User(string id, string firstName, string[] fields)
		{
			var user = new Dictionary<string, object>();
			foreach (string field in fields)
			{
				if (field == "id")
				{
					user["id"] = id;
				}
				else if (field == "first_name")
				{
					user["first_name"] = firstName;
				}
			}
			return user;
		}

		private static string NewRequestId()
		{
			lastRequestId++;
			return lastRequestId.ToString();
		}

		private static FacebookResult Answer(Dictionary<string, object> dictionary)
		{
			return new FacebookResult { ResultDictionary = dictionary };
		}

		private static FacebookResult Failure(string error)
		{
			return new FacebookResult { Error = error };
		}

		private static void Deliver<T>(FacebookDelegate<T> callback, T result) where T : IResult
		{
			if (callback != null)
			{
				EngineLoop.AtNextFrameStart(() => callback(result));
			}
		}
	}
}
