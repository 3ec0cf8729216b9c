using System;
using System.Collections.Generic;

/// <summary>
/// What happens on the island map: every SetState notifies, even when the state is the same as
/// before (TIME_CHANGE comes every second). It also keeps the Facebook friends whose data or picture
/// arrived, in two lists that the map and the navigation panel each read and clear on their own.
/// </summary>
public sealed class IslandMapSubject : ObservationSubject
{
	public enum State
	{
		NONE,
		TIME_CHANGE,
		BLOCK_INPUT,
		UNBLOCK_INPUT,
		COLLECT_COIN,
		FLY_TO_LEVEL,
		NEW_ISLAND_LOADED,
		QUEST_LOADED,
		QUEST_UPDATE,
		QUEST_NOTIFICATION_UPDATE,
		MESSAGE_NOTIFICATION_UPDATE,
		PROFILE_PICTURE_LOADED,
		FRIEND_DATA_LOADED,
		FRIEND_PROFILE_PICTURE_LOADED,
		FACEBOOK_LOGOFF,
		SERVER_DATA_LOAD_STARTED,
		SERVER_DATA_LOAD_SUCCEEDED,
		SERVER_DATA_LOAD_FAILED,
		ENABLE_LOCAL_NOTIFICATION,
		DISABLE_LOCAL_NOTIFICATION,
		ACTIVATE_BIRDPEDIA_BADGE
	}

	private State state;
	private List<FacebookFriend> facebookFriends = new List<FacebookFriend>();
	private List<FacebookFriend> facebookFriendsForNavigation = new List<FacebookFriend>();

	/// <summary>
	/// Run by the map once it has finished showing a COLLECT_COIN.
	/// </summary>
	public Action callback { get; set; }

	public IslandMapSubject() : base()
	{
		state = State.NONE;
	}

	public State GetState()
	{
		return state;
	}

	public void SetState(State newState)
	{
		state = newState;
		Notify();
	}

	public void GotFacebookFriendData(FacebookFriend facebookFriend)
	{
		AddFacebookFriend(facebookFriend);
		SetState(State.FRIEND_DATA_LOADED);
	}

	public void GotFacebookFriendProfilePicture(FacebookFriend facebookFriend)
	{
		AddFacebookFriend(facebookFriend);
		SetState(State.FRIEND_PROFILE_PICTURE_LOADED);
	}

	private void AddFacebookFriend(FacebookFriend facebookFriend)
	{
		if (!facebookFriends.Contains(facebookFriend))
		{
			facebookFriends.Add(facebookFriend);
		}
		if (!facebookFriendsForNavigation.Contains(facebookFriend))
		{
			facebookFriendsForNavigation.Add(facebookFriend);
		}
	}

	public List<FacebookFriend> GetFacebookFriends()
	{
		return facebookFriends;
	}

	public void ClearFacebookFriend()
	{
		facebookFriends.Clear();
	}

	public List<FacebookFriend> GetFacebookFriendsForNavigation()
	{
		return facebookFriendsForNavigation;
	}

	public void ClearFacebookFriendsForNavigation()
	{
		facebookFriendsForNavigation.Clear();
	}
}
