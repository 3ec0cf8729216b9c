/*
 * Holds one friend's hashed id, name, picture and per-level scores parsed from server text, and
 * answers score and highest-level queries from that map.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FacebookFriend
{
	private Sprite profilePicture;
	/// <summary>
	/// Maps a level to a pair in which Key is the score and Value is the stars.
	/// </summary>
	private Dictionary<LevelNumber, KeyValuePair<int, int>> scoreMap;
	private string fbid_md5 = string.Empty;
	private string fbname = string.Empty;

	public FacebookFriend(string fbid_md5, string fbname)
	{
		this.fbid_md5 = fbid_md5;
		this.fbname = fbname;
		scoreMap = new Dictionary<LevelNumber, KeyValuePair<int, int>>();
	}

	public LevelNumber GetHighestLevel()
	{
		// Starts at -1, which is returned unchanged when no scores are loaded.
		LevelNumber highestLevelNum = (LevelNumber)(-1);
		foreach (LevelNumber levelNumber in scoreMap.Keys)
		{
			highestLevelNum = (LevelNumber)Mathf.Max((int)highestLevelNum, (int)levelNumber);
		}
		return highestLevelNum;
	}

	public string GetFacebookID()
	{
		return fbid_md5;
	}

	public string GetFacebookName()
	{
		return fbname;
	}

	public void SetProfilePicture(Sprite sprite)
	{
		profilePicture = sprite;
	}

	public Sprite GetProfilePicture()
	{
		return profilePicture;
	}

	/// <summary>
	/// Parses level;score;stars triples up to the first empty field. A level already in the map
	/// makes Dictionary.Add throw, so a second call with overlapping levels fails.
	/// </summary>
	public void AddScoresFromServerData(string rawText)
	{
		string[] datas = rawText.Split(new Char[] { ';' });
		for (int i = 0; i + 2 < datas.Length; i += 3)
		{
			if (datas[i] == string.Empty || datas[i + 1] == string.Empty || datas[i + 2] == string.Empty)
			{
				break;
			}

			LevelNumber levelNumber = (LevelNumber)int.Parse(datas[i]);
			int score = int.Parse(datas[i + 1]);
			int stars = int.Parse(datas[i + 2]);

			scoreMap.Add(levelNumber, new KeyValuePair<int, int>(score, stars));
		}
	}

	public int GetScore(LevelNumber levelNumber)
	{
		if (scoreMap.ContainsKey(levelNumber))
		{
			return scoreMap[levelNumber].Key;
		}

		return 0;
	}
}
