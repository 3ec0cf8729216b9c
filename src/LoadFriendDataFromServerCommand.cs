/*
 * Starts the coroutine that loads a friend's level scores by fbid, forwarding the optional
 * callback, but only when CanCollectPlayerData allows it.
 */
using System;
using UnityEngine;

public class LoadFriendDataFromServerCommand : LevelMapCommandAbstract {

	[Inject]
	public DatabaseManager databaseManager { get; set; }

	public void Execute(string fbid, Action<FacebookFriend> callback = null) {
		if (!Utils.CanCollectPlayerData()) {
			return;
		}

		StartCoroutine(databaseManager.LoadLevelScore(fbid, callback));
	}

}
