// Stand-in for the Facebook SDK for Unity (Facebook.Unity: IResult, IGraphResult, IShareResult,
// IAppRequestResult, ILoginResult, FacebookDelegate<T>, HttpMethod).
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public enum HttpMethod
	{
		GET,
		DELETE
	}

	public interface IResult
	{
		string Error { get; }
		IDictionary<string, object> ResultDictionary { get; }
		bool Cancelled { get; }
	}

	public interface IGraphResult : IResult
	{
		Texture2D Texture { get; }
	}

	public interface IShareResult : IResult
	{
	}

	public interface IAppRequestResult : IResult
	{
	}

	public interface ILoginResult : IResult
	{
	}

	// One result type for every call: an error, a cancelled dialog, or a dictionary (and a picture).
	internal sealed class FacebookResult : IGraphResult, IShareResult, IAppRequestResult, ILoginResult
	{
		public string Error { get; set; }
		public IDictionary<string, object> ResultDictionary { get; set; }
		public bool Cancelled { get; set; }
		public Texture2D Texture { get; set; }
	}
}
