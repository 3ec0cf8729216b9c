/*
 * Displays one leaderboard card: a float score shown rounded, a rank with its medal, a name, an
 * avatar, and a distinct frame and shines when it is the player's own card. Hide and Show toggle
 * only the Image and text components, so the object stays active, keeps its layout slot and can
 * still run AnimateScore.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using TMPro;

public class FriendScoreView : MonoBehaviour {
	public Image avatar;
	public TextMeshProUGUI txtRank;
	public TextMeshProUGUI txtName;
	public TextMeshProUGUI txtScore;
	public GameObject gShines;
	public GameObject[] gAvatarFrames;
	public GameObject[] gMedals;
	
	/// <summary>
	/// Must be set before SetName for the player's styling to apply.
	/// </summary>
	public bool isSelf;
	float score;

	public void SetRank(int rank = 1)
	{
		txtRank.text = rank.ToString();
		// Ranks beyond the medal count reuse the last medal; with four medals, rank 2 shows medal
		// 1 and rank 9 shows medal 3, while rank 0 or below shows none.
		int rankIndex = Mathf.Min(gMedals.Length - 1, rank - 1);
		for(int i = 0; i < gMedals.Length; i++)
		{
			if(i == rankIndex)
			{
				gMedals[i].SetActive(true);
			}
			else
			{
				gMedals[i].SetActive(false);
			}
		}
	}
	
	public void ResetRankAccordingToSiblingIndex()
	{
		SetRank(transform.GetSiblingIndex() + 1);
	}
	
	public void SetName(string friendName)
	{
		txtName.text = friendName;
		if (isSelf)
		{
			// Enable player's avatar frame
			gAvatarFrames[0].SetActive(true);
			gAvatarFrames[1].SetActive(false);
			// Enable shines on the back
			gShines.SetActive(true);
		}
	}
	
	public float GetScore()
	{
		return score;
	}
	
	public void SetScore (float score)
	{
		this.score = score;
		// The stored float keeps fractional progress during AnimateScore; only the text is
		// rounded.
		txtScore.text = Mathf.Round(score).ToString();
	}
	
	public void SetAvatar (Sprite sprite)
	{
		// A null sprite keeps the prefab's avatar.
		if(sprite != null) {
			avatar.sprite = sprite;
		}
	}
	
	public void Show()
	{
		// GetComponentsInChildren includes this object but skips inactive children, so medals that
		// SetRank turned off are left alone.
		Image[] images = GetComponentsInChildren<Image>();
		foreach (var image in images)
		{
			image.enabled = true;
		}
		TextMeshProUGUI[] texts = GetComponentsInChildren<TextMeshProUGUI>();
		foreach (var text in texts)
		{
			text.enabled = true;
		}
	}
	
	public void Hide()
	{
		Image[] images = GetComponentsInChildren<Image>();
		foreach (var image in images)
		{
			image.enabled = false;
		}
		TextMeshProUGUI[] texts = GetComponentsInChildren<TextMeshProUGUI>();
		foreach (var text in texts)
		{
			text.enabled = false;
		}
	}
	
	public IEnumerator AnimateScore(float targetScore)
	{
		float startedTime = Time.time;
		float deltaScore = targetScore - score;
		while (true)
		{
			// Each frame adds deltaScore times the frame time divided by 1.5, so counting takes
			// about 1.5 seconds and then snaps to targetScore; when the target is not above the
			// current score, the first step already ends the loop.
			SetScore(score + deltaScore * Time.deltaTime / 1.5f);
			if(score >= targetScore)
			{
				SetScore(targetScore);
				break;
			}
			yield return new WaitForEndOfFrame();
		}
	}
}
