/*
 * Wraps the Facebook SDK for login identity, friends, profile pictures and life requests. The
 * static fbid and fbname hold the signed-in user: GetSelfID fills them, and IsLoggedIn only checks
 * fbid. Because of that, loading friends, pictures and requests does nothing until GetSelfID
 * succeeds. Friends are stored under an MD5 hash of their Facebook ID, so each lookup hashes the
 * raw ID first. Graph results arrive in callbacks, which fill the friend list, the app request
 * list and the profile picture.
 */
using UnityEngine;
using Facebook.Unity;
using System.Collections.Generic;
using DG.Tweening;
using System;

public class FacebookManager
{
	/// <summary>
	/// Pixel size requested for profile pictures, used for both width and height.
	/// </summary>
	private const int PICTURE_WIDE	= 200;

	/// <summary>
	/// Static, so every instance shares it; an empty value means signed out.
	/// </summary>
	public static string fbid = string.Empty;
	public static string fbname = string.Empty;

	[Inject]
	public DatabaseManager databaseManager { get; set; }

	[Inject]
	public LoadFriendDataFromServerCommand loadFriendDataFromServerCommand	{ get; set; }

	[Inject]
	public LoadSelfDataFromServerCommand loadSelfDataFromServerCommand	{ get; set; }

	public Sprite profilePicture;
	public List<FacebookFriend> facebookFriends = new List<FacebookFriend>();
	public List<FacebookAppRequest> facebookAppRequests = new List<FacebookAppRequest>();

	public FacebookManager ()
	{

	}

	public void AddFacebookFriend(FacebookFriend facebookFriend)
	{
		facebookFriends.Add(facebookFriend);
	}

	public List<FacebookFriend> GetFacebookFriends()
	{
		return facebookFriends;
	}

	public void SetFacebookFriendProfilePicture(string facebookID, Sprite sprite, Action<FacebookFriend> callback = null)
	{
		foreach (FacebookFriend friend in facebookFriends)
		{
			// Stored IDs are hashes, so the raw ID is hashed before the comparison. Only the first
			// match gets the sprite and the callback.
			string md5FacebookID = Utils.Md5Sum(facebookID);
			if (friend.GetFacebookID() == md5FacebookID)
			{
				friend.SetProfilePicture(sprite);
				if (callback != null)
				{
					callback(friend);
				}
				break;
			}
		}
	}

	public void AddFacebookFriendScore(string fbid_md5, string rawText, Action<FacebookFriend> callback = null)
	{
		// There is no break here, so every friend entry with this hash receives the scores and a
		// callback.
		for (int i=0; i<facebookFriends.Count; i++)
		{
			if (facebookFriends[i].GetFacebookID() == fbid_md5)
			{
				facebookFriends[i].AddScoresFromServerData(rawText);

				if (callback != null)
				{
					callback(facebookFriends[i]);
				}
			}
		}
	}

	public void GetSelfID(TweenCallback callback = null, TweenCallback failedCallback = null)
	{
		try
		{
			const string query = "/me?fields=id,first_name";
			FB.API(query, Facebook.Unity.HttpMethod.GET, result =>
			{
				// Success needs a result with no error and a dictionary. A missing id or
				// first_name key keeps the earlier value but still loads self data and calls the
				// callback.
				if(result != null && result.Error == null && result.ResultDictionary != null)
				{
					object value;

					if(result.ResultDictionary.TryGetValue("id", out value))
					{
						fbid = (string)value;
					}

					if(result.ResultDictionary.TryGetValue("first_name", out value))
					{
						fbname = (string)value;
					}

					//Load Self Data
					loadSelfDataFromServerCommand.Execute();

					if(callback != null)	{callback();}
				}
				else
				{
					if (result != null && result.Error != null)
					{
						Debug.LogError(result.Error);
					}

					// failedCallback runs both on an error result and when issuing the request
					// throws.
					if(failedCallback != null)	{failedCallback();}
				}
			});

		}
		catch(Exception e)
		{
			Debug.LogError(e.ToString());
			if(failedCallback != null)	{failedCallback();}
		}
	}

	private void OnSelfProfilePictureRequest(IGraphResult result, TweenCallback callback)
	{
		Debug.Log("LoadSelfProfilePicture");

		// On an error or a cancel, this returns without calling the callback, and it does the same
		// when no texture arrives.
		if (result == null || !String.IsNullOrEmpty(result.Error)) 
		{
			return;
		} 

		if (result == null || result.Cancelled) 
		{
			return;
		}

		if (result != null && result.Texture != null) 
		{
			// The sprite covers the whole texture and pivots at its centre (0.5, 0.5).
			profilePicture = Sprite.Create (result.Texture, new Rect (0, 0, result.Texture.width, result.Texture.height), Vector2.one / 2); 
			if(callback != null)	{callback();}
		}
	}

	public void LoadSelfProfilePicture(TweenCallback callback)
	{
		if(IsLoggedIn())
		{
			FB.API(GraphUtil.GetPictureQuery("me", PICTURE_WIDE, PICTURE_WIDE), Facebook.Unity.HttpMethod.GET, r => 
			{
				OnSelfProfilePictureRequest(r, callback);
			});
		}
	}

	private void OnFacebookFriendProfilePictureRequest(IGraphResult result, string facebookID, Action<FacebookFriend> callback)
	{
		if (result == null || !String.IsNullOrEmpty(result.Error)) 
		{
			return;
		} 

		if (result == null || result.Cancelled) 
		{
			return;
		}

		if (result != null && result.Texture != null) 
		{
			Sprite sprite = Sprite.Create (result.Texture, new Rect (0, 0, result.Texture.width, result.Texture.height), Vector2.one / 2); 
			// The friend is matched back by hashing the raw ID it was requested with.
			SetFacebookFriendProfilePicture(facebookID, sprite, callback);
		}
	}

	public void LoadFacebookFriendProfilePicture(string facebookID, Action<FacebookFriend> callback = null)
	{
		if(IsLoggedIn())
		{
			FB.API(GraphUtil.GetPictureQuery(facebookID, PICTURE_WIDE, PICTURE_WIDE), Facebook.Unity.HttpMethod.GET, r => 
				{
					OnFacebookFriendProfilePictureRequest(r, facebookID, callback);
				});
		}
	}


	public void LoadFacebookFriends(Action<FacebookFriend> callback1 = null, Action<FacebookFriend> callback2 = null)
	{
		if(IsLoggedIn())
		{
			// Sends one request with limit=100; no further pages are requested here.
			const string query = "/me/friends?fields=id,first_name&limit=100";
			FB.API(query, Facebook.Unity.HttpMethod.GET, result =>
				{
					Debug.Log("GetFriendsCallback");

					// On an error, nothing is added and neither callback runs.
					if (result.Error != null)
					{
						Debug.LogError(result.Error);
						return;
					}

					object temp;

					if(result.ResultDictionary.TryGetValue("data", out temp))
					{
						List<object> list = (List<object>)temp;

						foreach (var item in list) 
						{
							var dict = (Dictionary<string, object>)item;

							var fb_id = dict["id"];							

							if (fb_id != null)
							{
								string facebookID = (string)fb_id;
								string fb_id_md5 = Utils.Md5Sum(facebookID);

								string first_name = (string)dict["first_name"];

								// The friend is stored under the hashed ID, while the loaders get
								// the raw ID and hash it themselves when matching.
								AddFacebookFriend(new FacebookFriend(fb_id_md5, first_name));

								//Start to load
								loadFriendDataFromServerCommand.Execute(facebookID, callback1);
								LoadFacebookFriendProfilePicture(facebookID, callback2);
							}
						}
					}
				});	
		}
	}

	// INVITE FRIENDS =============================================================================================
	public void InviteFriends()
	{
		string title = "Please check out this game!!";
		// The app_non_users filter limits the picker to people who don't use the app.
		List<object> filter = new List<object> () { "app_non_users" };

		FB.AppRequest(
			message: title,
			filters: filter,
			data: string.Empty,
			title: "Invite Friends"
			);
	}

	public void AskForLife()
	{
		String title = "Please send me a life!";
		List<object> filter = new List<object> { "app_users" };

		// The data tag "askforlife" is what GetAppRequests maps back to ASK_FOR_LIFE.
		FB.AppRequest(
			message: title,
			filters: filter,
			data: "askforlife",
			title: "Ask for Life"
		);
	}

	public void SendLife(List<string> fbids)
	{
		String title = "Sending you a life!";

		// Goes straight to the given IDs instead of showing a filtered picker.
		FB.AppRequest(
			message: title,
			to: fbids,
			data: "sendlife",
			title: "Sending a Life"
		);
	}

	public void GetAppRequests(TweenCallback callback = null)
	{
		if(IsLoggedIn())
		{
			const string query = "/me/apprequests";
			FB.API(query, Facebook.Unity.HttpMethod.GET, result =>
				{
					Debug.Log("GetGameRequestsCallback");

					if (result.Error != null)
					{
						Debug.LogError(result.Error);
						return;
					}

					object temp;
					// The callback runs only when a data key is present. Requests are appended and
					// the list is never cleared here.
					if(result.ResultDictionary.TryGetValue("data", out temp))
					{
						List<object> list = (List<object>)temp;

						foreach (var item in list) 
						{
							var dict = (Dictionary<string, object>)item;

							object temp1;
							dict.TryGetValue("from", out temp1);

							var userInfo = temp1 as Dictionary<string, object>;
							object temp2;
							dict.TryGetValue("data", out temp2);
							string data = temp2 as string;
							string requestID = (string)dict["id"];

							// A request is skipped if it lacks a sender, data or id. Data other
							// than the two tags maps to NONE and is dropped.
							if(userInfo != null && data != null && requestID != null)
							{
								string userFacebookID = (string)userInfo["id"];
								if (userFacebookID != null)
								{
									ActionType actionType = ActionType.NONE;

									if(data == "askforlife")
									{
										actionType = ActionType.ASK_FOR_LIFE;
									}
									else if(data == "sendlife")
									{
										actionType = ActionType.SEND_LIFE;
									}

									if(actionType != ActionType.NONE)
									{
										facebookAppRequests.Add(new FacebookAppRequest(requestID, userFacebookID, actionType));
									}
								}
							}
						}

						if(callback != null)	{callback();}
					}
				});
		}
	}

	public void AcceptRequestsAndSends(List<string> fbids)
	{
		SendLife(fbids);
		// The life sent answers these friends' asks, which are deleted by their request ids.
		for(int i=0; i<facebookAppRequests.Count; i++)
		{
			// This compares the sender's raw ID, as stored from the request, against the given
			// IDs.
			if(facebookAppRequests[i].GetActionType() == ActionType.ASK_FOR_LIFE && fbids.Contains(facebookAppRequests[i].GetFacebookID()))
			{
				DeleteAppRequest(facebookAppRequests[i].GetRequestID());
			}
		}
	}

	public void DeleteAppRequest(string requestId)
	{
		// Issues a Graph DELETE on the request ID; the result is only logged.
		FB.API(requestId, Facebook.Unity.HttpMethod.DELETE, result =>
			{
				Debug.Log(requestId + " deleted");
			});
	}

	public FacebookFriend GetFacebookFriendByID(string fbid)
	{
		for (int i=0; i<facebookFriends.Count; i++) 
		{
			FacebookFriend friend = facebookFriends [i];
			// The first entry whose hash matches decides the outcome: it is returned if it has a
			// name, and otherwise the search stops and returns null.
			if (friend.GetFacebookID () == Utils.Md5Sum(fbid))
			{
				if(friend.GetFacebookName() != string.Empty)
					return friend;
				else
					break;
			}
		}

		return null;
	}

	public bool IsLoggedIn()
	{
		return fbid != string.Empty;
	}

	public void SignOut()
	{
		// Clears the identity, picture and friend list; facebookAppRequests is left as it is.
		fbid = string.Empty;
		fbname = string.Empty;
		profilePicture = null;
		facebookFriends.Clear();
	}
}
