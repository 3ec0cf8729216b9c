/*
 * Syncs player progress with a remote stats server using Unity web requests. Saves go through
 * SendData, which needs a Facebook login and adds the MD5 of the Facebook id to each post; the two
 * save methods also need Utils.CanCollectPlayerData. LoadSelfData and LoadSelfLevelScore fetch the
 * player's own record and score list, and push local state back through SaveSelfData and
 * SaveLevelScore when the server has nothing newer. LoadServerCommands applies queued commands and
 * removes each handled one. The load methods are IEnumerators, so they must run as coroutines, and
 * they report through optional callbacks.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class DatabaseManager
{
	private const string SERVER_NAME = "stats-server.example:13889";

	[Inject]
	public IPlayer player { get; set; }

	[Inject]
	public PlayerGems playerGems { get; set; }

	[Inject]
	public FacebookManager facebookManager { get; set; }
	
	[Inject]
	public StatsManager statsManager { get; set; }

	public void SaveLevelScore(int level, int score, int stars)
	{
		if (!Utils.CanCollectPlayerData())
		{
			return;
		}

		WWWForm form = new WWWForm();
		form.AddField("LEVEL", level);
		form.AddField("SCORE", score);
		form.AddField("STARS", stars);

		SendData(form, "SaveLevelScore");
	}

	/// <summary>
	/// Posts without waiting for or checking the response, and returns before sending anything when
	/// not logged in. The URL is the server plus the handle, so handle SaveSelfData posts to
	/// /SaveSelfData/.
	/// </summary>
	private void SendData(WWWForm form, string handle)
	{
		string fbid_md5 = Utils.Md5Sum("UNITY_EDITOR");

		if (!facebookManager.IsLoggedIn())
		{
			return;
		}

		fbid_md5 = Utils.Md5Sum(FacebookManager.fbid);
		form.AddField("FBID", fbid_md5);

		string url = "http://" + SERVER_NAME + "/" + handle + "/";
		UnityWebRequest www = UnityWebRequest.Post(url, form);
		www.Send();
	}

	public void SaveSelfData()
	{
		if (!Utils.CanCollectPlayerData())
		{
			return;
		}

		WWWForm form = new WWWForm();
		form.AddField("UID", statsManager.getUserId());
		form.AddField("GEMS", player.Gem);
		form.AddField("COINS", player.Coin);

		int boosterAmount = 0;
		player.HasBoosterAsset(BoosterType.PRE_LEVEL_EXTRA_MOVES, out boosterAmount);
		form.AddField("PRE_EXTRA_MOVE", boosterAmount);
		player.HasBoosterAsset(BoosterType.PRE_LEVEL_STRIPE_BOMBS, out boosterAmount);
		form.AddField("PRE_STRIPE_BOMB", boosterAmount);
		player.HasBoosterAsset(BoosterType.PRE_LEVEL_SUPER_COLORS, out boosterAmount);
		form.AddField("PRE_SUPER_COLOR", boosterAmount);

		player.HasBoosterAsset(BoosterType.FOX, out boosterAmount);
		form.AddField("BOOSTER_FOX", boosterAmount);
		player.HasBoosterAsset(BoosterType.BIRD, out boosterAmount);
		form.AddField("BOOSTER_BIRD", boosterAmount);
		player.HasBoosterAsset(BoosterType.OCTOPUS, out boosterAmount);
		form.AddField("BOOSTER_OCTOPUS", boosterAmount);
		player.HasBoosterAsset(BoosterType.SUPER_COLOR, out boosterAmount);
		form.AddField("BOOSTER_SUPER_COLOR", boosterAmount);

		// HIGHEST_LEVEL is the number of entries in the score list, not a level number read from
		// it.
		form.AddField("HIGHEST_LEVEL", player.GetScoreList().Count);

		// Stays 0 when there is no current progress bird; otherwise it is one less than that
		// bird's index, so index 4 sends 3.
		int unlockedBirdCount = 0;
		Bird bird = player.GetCurrentProgressBird();
		if (bird != null)
		{
			unlockedBirdCount = bird.Data.index - 1;
		}
		form.AddField("UNLOCKED_BIRDS", unlockedBirdCount);

		// The timestamp is written to PlayerPrefs before SendData runs, so it advances even when
		// the post is dropped for lack of login; UpdateSelfLocalData later compares against this
		// stored value.
		string dateTime = System.DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss");
		PlayerPrefs.SetString("DataLastSavedTime", dateTime);
		form.AddField("SAVED_TIME", dateTime);

		SendData(form, "SaveSelfData");
	}

	/// <summary>
	/// Downloads the player's saved record and merges it through UpdateSelfLocalData. callback runs
	/// after any successful response, even one that UpdateSelfLocalData rejects as malformed;
	/// failedCallback runs when not logged in or when the request errors.
	/// </summary>
	public IEnumerator LoadSelfData(TweenCallback callback = null, TweenCallback failedCallback = null)
	{
		bool succeed = false;
		string data = string.Empty;

		if (facebookManager.IsLoggedIn())
		{
			string fbid_md5 = Utils.Md5Sum("UNITY_EDITOR");
			fbid_md5 = Utils.Md5Sum(FacebookManager.fbid);

			string url = "http://" + SERVER_NAME + "/LoadSelfData/?FBID=" + fbid_md5;

			using (UnityWebRequest www = UnityWebRequest.Get(url))
			{
				if (www != null)
				{
					yield return www.Send();
					if (!www.isError && www.downloadHandler != null)
					{
						succeed = true;
						data = www.downloadHandler.text;
					}
					else if (www.isError && !string.IsNullOrEmpty(www.error))
					{
						Debug.Log(www.error);
					}
				}
			}
		}

		if (succeed)
		{
			UpdateSelfLocalData(data);

			if (callback != null)
			{
				callback();
			}
		}
		else
		{
			if (failedCallback != null)
			{
				failedCallback();
			}
		}
	}

	private void UpdateSelfLocalData(string rawText)
	{
		// Empty text, or any empty field shown by two adjacent separators, rejects the whole
		// record.
		if (string.IsNullOrEmpty(rawText) || rawText.Contains(";;"))
		{
			return;
		}

		string[] datas = rawText.Split(new char[] { ';' });

		// At least 13 fields are needed. The indices follow the order in which SaveSelfData posts
		// its fields; field 10 is never read and field 12 is the saved time.
		if (datas == null || datas.Length < 13)
		{
			return;
		}

		// A newer server time overwrites local values, a newer local time pushes local state up,
		// and equal times change nothing. When no local time is stored, a fixed early default is
		// used, so any server record wins.
		System.DateTime localSavedTime = System.DateTime.Parse(PlayerPrefs.GetString("DataLastSavedTime", "2018-01-01 00:00:00"));
		System.DateTime serverSavedTime = System.DateTime.Parse(datas[12]);
		if (localSavedTime < serverSavedTime)
		{
			// The user id is replaced only when the first field is exactly 36 characters long.
			if (datas[0].Length == 36)
			{
				statsManager.setUserId(datas[0]);
			}

			player.Gem = int.Parse(datas[1]);
			player.Coin = int.Parse(datas[2]);

			player.SetBoosterAsset(BoosterType.PRE_LEVEL_EXTRA_MOVES, int.Parse(datas[3]));
			player.SetBoosterAsset(BoosterType.PRE_LEVEL_STRIPE_BOMBS, int.Parse(datas[4]));
			player.SetBoosterAsset(BoosterType.PRE_LEVEL_SUPER_COLORS, int.Parse(datas[5]));

			player.SetBoosterAsset(BoosterType.FOX, int.Parse(datas[6]));
			player.SetBoosterAsset(BoosterType.BIRD, int.Parse(datas[7]));
			player.SetBoosterAsset(BoosterType.OCTOPUS, int.Parse(datas[8]));
			player.SetBoosterAsset(BoosterType.SUPER_COLOR, int.Parse(datas[9]));

			// Marks birds 1 through the count as rewarded, so a count of 3 marks birds 1, 2 and 3;
			// this reverses the index - 1 used when saving.
			int unlockedBirdCounter = int.Parse(datas[11]);
			for (int i = 0; i < unlockedBirdCounter; i++)
			{
				player.SetBirdRewardReceived(i + 1);
			}
		}
		else if (localSavedTime > serverSavedTime)
		{
			SaveSelfData();
		}
	}

	/// <summary>
	/// Hashes the given id, fetches that user's score list and hands the raw text to
	/// AddFacebookFriendScore. Nothing runs when not logged in or when the request errors.
	/// </summary>
	public IEnumerator LoadLevelScore(string fbid = "UNITY_EDITOR", System.Action<FacebookFriend> callback = null)
	{
		if (facebookManager.IsLoggedIn())
		{
			string fbid_md5 = Utils.Md5Sum(fbid);

			string url = "http://" + SERVER_NAME + "/LoadLevelScore/?FBID=" + fbid_md5;

			using (UnityWebRequest www = UnityWebRequest.Get(url))
			{
				yield return www.Send();
				if (www.isError)
				{
					Debug.Log(www.error);
				}
				else
				{
					facebookManager.AddFacebookFriendScore(fbid_md5, www.downloadHandler.text, callback);
				}
			}
		}
	}

	/// <summary>
	/// failedCallback runs on a request error or when not logged in; callback runs after any
	/// successful response.
	/// </summary>
	public IEnumerator LoadSelfLevelScore(TweenCallback callback = null, TweenCallback failedCallback = null)
	{
		if (facebookManager.IsLoggedIn())
		{
			string fbid_md5 = Utils.Md5Sum("UNITY_EDITOR");
			fbid_md5 = Utils.Md5Sum(FacebookManager.fbid);

			string url = "http://" + SERVER_NAME + "/LoadLevelScore/?FBID=" + fbid_md5;

			using (UnityWebRequest www = UnityWebRequest.Get(url))
			{
				yield return www.Send();

				bool hasLevelOneData = false;
				if (www.isError)
				{
					Debug.Log(www.error);

					if (failedCallback != null)
					{
						failedCallback();
					}
				}
				else
				{
					// Reads level;score;stars triples and stops at the first empty field. For
					// example, 1;500;2;2;800;3; sets levels 1 and 2, and its trailing separator
					// ends the loop.
					string[] datas = www.downloadHandler.text.Split(new char[] { ';' });
					for (int i = 0; i + 2 < datas.Length; i += 3)
					{
						if (datas[i] == string.Empty || datas[i + 1] == string.Empty || datas[i + 2] == string.Empty)
						{
							break;
						}

						LevelNumber levelNumber = (LevelNumber)int.Parse(datas[i]);
						int score = int.Parse(datas[i + 1]);
						int stars = int.Parse(datas[i + 2]);

						if (levelNumber == LevelNumber.LEVEL_1)
						{
							hasLevelOneData = true;
						}

						player.SetScore(levelNumber, score);
						player.SetStars(levelNumber, stars);
					}

					// A response with no level 1 record counts as no server data, so the full
					// local state and every level score, numbered 1 to the score list count, are
					// uploaded.
					if (!hasLevelOneData)
					{
						SaveSelfData();

						for (int levelIndex = 0; levelIndex < player.GetScoreList().Count; levelIndex++)
						{
							SaveLevelScore(levelIndex + 1, player.GetScore((LevelNumber)(levelIndex + 1)), player.GetStars((LevelNumber)(levelIndex + 1)));
						}
					}

					if (callback != null)
					{
						callback();
					}
				}
			}
		}
		else if (failedCallback != null)
		{
			failedCallback();
		}
	}

	/// <summary>
	/// Runs whatever the login state and keys the request on the stats user id. It reads
	/// id;label;arg triples. Only addfunds acts: it adds arg gems, deletes that command and saves.
	/// Other labels are skipped and not deleted here.
	/// </summary>
	public IEnumerator LoadServerCommands(TweenCallback callback = null, TweenCallback failedCallback = null)
	{
		string url = "http://" + SERVER_NAME + "/LoadServerCommands/?UID=" + statsManager.getUserId();

		using (UnityWebRequest www = UnityWebRequest.Get(url))
		{
			yield return www.Send();
			if (www.isError)
			{
				Debug.Log(www.error);

				if (failedCallback != null)
				{
					failedCallback();
				}
			}
			else
			{
				string[] datas = www.downloadHandler.text.Split(new char[] { ';' });
				for (int i = 0; i + 2 < datas.Length; i += 3)
				{
					if (datas[i] == string.Empty || datas[i + 1] == string.Empty || datas[i + 2] == string.Empty)
					{
						break;
					}

					string commandId = datas[i];
					string commandLabel = datas[i + 1];
					string commandArg  = datas[i + 2];

					switch (commandLabel)
					{
						case "addfunds":
							{
								player.Gem += int.Parse(commandArg);
								DeleteServerCommand(commandId);
								SaveSelfData();
							}
							break;
					}
				}

				if (callback != null)
				{
					callback();
				}
			}
		}
	}
	
	/// <summary>
	/// Fire-and-forget post of only the command id; unlike SendData it has no login check and no
	/// FBID field.
	/// </summary>
	public void DeleteServerCommand(string commandId)
	{
		WWWForm form = new WWWForm();
		form.AddField("ID", commandId);

		string url = "http://" + SERVER_NAME + "/DeleteServerCommand/";
		UnityWebRequest www = UnityWebRequest.Post(url, form);
		www.Send();
	}
}
