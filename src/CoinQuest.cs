using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The coin quest: a coin waits on each of its levels and is collected by beating that level.
/// collects[i] belongs to levels[i]. Kept in PlayerPrefs under CoinQuestStatus, CoinQuestLevels
/// ("11,12,13") and CoinQuestCollect&lt;level&gt;.
/// </summary>
public class CoinQuest
{
    public CoinQuestStatus status = CoinQuestStatus.NOT_SET;
    public List<LevelNumber> levels = new List<LevelNumber>();
    public List<bool> collects = new List<bool>();

    public void LoadFromPlayerPrefs()
    {
        status = (CoinQuestStatus)PlayerPrefs.GetInt("CoinQuestStatus", (int)CoinQuestStatus.NOT_SET);
        levels = new List<LevelNumber>();
        collects = new List<bool>();

        string levelsString = PlayerPrefs.GetString("CoinQuestLevels", string.Empty);
        if (levelsString != string.Empty)
        {
            foreach (string levelText in levelsString.Split(','))
            {
                LevelNumber level = LevelNumber.parse(levelText);
                levels.Add(level);
                collects.Add(PlayerPrefs.GetInt("CoinQuestCollect" + level.ToString(), 0) == 1);
            }
        }
    }

    public void SaveToPlayerPrefs()
    {
        List<string> levelTexts = new List<string>();
        for (int i = 0; i < levels.Count; i++)
        {
            levelTexts.Add(levels[i].ToString());
            if (collects[i])
            {
                PlayerPrefs.SetInt("CoinQuestCollect" + levels[i].ToString(), 1);
            }
        }
        PlayerPrefs.SetString("CoinQuestLevels", string.Join(",", levelTexts.ToArray()));
        PlayerPrefs.SetInt("CoinQuestStatus", (int)status);
        PlayerPrefs.Save();
    }

    public void SetStatus(CoinQuestStatus status)
    {
        this.status = status;
        PlayerPrefs.SetInt("CoinQuestStatus", (int)status);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Keeps the level's coin as collected. Only the saved copy changes: the map marks collects[i]
    /// itself once it has shown the coin flying in.
    /// </summary>
    public void SetCollectPlayerPrefs(LevelNumber level)
    {
        PlayerPrefs.SetInt("CoinQuestCollect" + level.ToString(), 1);
        PlayerPrefs.Save();
    }

    public void DeletePlayerPrefs()
    {
        for (int i = 0; i < levels.Count; i++)
        {
            PlayerPrefs.DeleteKey("CoinQuestCollect" + levels[i].ToString());
        }
        PlayerPrefs.DeleteKey("CoinQuestLevels");
        PlayerPrefs.DeleteKey("CoinQuestStatus");
    }
}
