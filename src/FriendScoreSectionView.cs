/*
 * Builds a horizontal leaderboard of cards for one level from three sources: bot scores read from
 * a comma-separated text resource, the player, and Facebook friends with a positive score. All
 * cards go into the shared friendScoreViews list, and SortFriends runs once they are added; it
 * orders the list by descending score, numbers the ranks and sets sibling order to match. The
 * first Init then scrolls to the player. The second Init adds the player with the old score and
 * hands off to Animate, which carries a floating copy of that card to its new rank while scrolling
 * is locked.
 */
using System.Collections.Generic;
using System;
using System.IO;
using strange.extensions.context.api;
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class FriendScoreSectionView : View {
    
	public ScrollRect scrollRect;
	public GameObject gContent;
	public Sprite[] botSprites;
    
    // Private fields
    List<string> characterNames = new List<string> { "Rainbow", "Charlie", "Barry", "Kestrel", "Gunter", "Wise Head", "Pizza Boy", "Oscar", "Tails" };
    /// <summary>
    /// Holds cards in insertion order until SortFriends reorders them; elsewhere a card's rank is
    /// its list index plus one.
    /// </summary>
    List<FriendScoreView> friendScoreViews = new List<FriendScoreView>();

	/// <summary>
	/// The strange injection container fills this property, and both Init methods read the player's
	/// picture and friend list from it, so injection must happen before Init.
	/// </summary>
	[Inject]
	public FacebookManager facebookManager { get; set; }
	
	public void Init(LevelNumber levelNumber, int playerScore)
	{
		// Bot scores for a level are loaded as text from a Resources path named after the level,
		// under Data/Scores.
		string strPath = Path.Combine("Data/Scores", levelNumber.ToString());
		TextAsset ta = Open(strPath);
		// With no score asset nothing is added at all, not even the player's card, and nothing is
		// focused.
		if (ta != null)
		{
			string[] strNumbers = ta.text.Split(',');
			for (int i = 0; i < strNumbers.Length; ++i)
			{
				// Entry i is bot i's score, paired with characterNames[i] and botSprites[i], so
				// the file may hold no more entries than there are names and sprites, and each
				// entry must parse as an integer or int.Parse throws.
				int score = int.Parse(strNumbers[i]);
				AddFriend(characterNames[i], botSprites[i], score);
			}
			// Add player
			if(playerScore > 0) {
				string playerName = "Lulu";
				if(FacebookManager.fbname != string.Empty){
					playerName = FacebookManager.fbname;
				}
				// The last bot sprite doubles as the default player avatar when no Facebook
				// picture is loaded.
				var profilePicture = botSprites[botSprites.Length - 1];
				if(facebookManager.profilePicture != null){
					profilePicture = facebookManager.profilePicture;
				}
				AddFriend(playerName, profilePicture, playerScore, true);
			}
			// Add facebook friends
			List<FacebookFriend> facebookFriends = facebookManager.GetFacebookFriends();
			for (int i = 0; i < facebookFriends.Count; ++i)
			{
				if(facebookFriends[i].GetScore(levelNumber) > 0) {
					AddFriend(facebookFriends[i].GetFacebookName(), facebookFriends[i].GetProfilePicture(), facebookFriends[i].GetScore(levelNumber));
				}
			}
			SortFriends();
			
			if(playerScore > 0) {
				FocusPlayerSelf();
			}
		}
	}
	
	/// <summary>
	/// Builds the same cards as the other Init, except that the player's card is always added with
	/// the old score before Animate moves it; returns the new rank, or int.MaxValue when the level
	/// has no score asset.
	/// </summary>
	public int Init(LevelNumber levelNumber, int oldScore, int newScore)
	{
		string strPath = Path.Combine("Data/Scores", levelNumber.ToString());
		TextAsset ta = Open(strPath);
		if (ta != null)
		{
			string[] strNumbers = ta.text.Split(',');
			for (int i = 0; i < strNumbers.Length; ++i)
			{
				int score = int.Parse(strNumbers[i]);
				AddFriend(characterNames[i], botSprites[i], score);
			}
			// Add player
			string playerName = "Lulu";
			if(FacebookManager.fbname != string.Empty){
				playerName = FacebookManager.fbname;
			}
			var profilePicture = botSprites[botSprites.Length - 1];
			// Add the same facebook avatar as the main view
			if(facebookManager.profilePicture != null){
				profilePicture = facebookManager.profilePicture;
			}
			// Starting the card at the old score makes sorting place it at its old rank, which
			// Animate reads as the beginning rank.
			AddFriend(playerName, profilePicture, oldScore, true);
			// Add facebook friends
			List<FacebookFriend> facebookFriends = facebookManager.GetFacebookFriends();
			for (int i = 0; i < facebookFriends.Count; ++i)
			{
				if(facebookFriends[i].GetScore(levelNumber) > 0) {
					AddFriend(facebookFriends[i].GetFacebookName(), facebookFriends[i].GetProfilePicture(), facebookFriends[i].GetScore(levelNumber));
				}
			}
			SortFriends();
			
			int rank = Animate(oldScore, newScore);
			return rank;
		}
		return int.MaxValue;
	}

	private TextAsset Open(string assetPath)
    {
        // Resources.Load returns null when no asset exists at the path, which Init treats as
        // having no leaderboard.
        return Resources.Load<TextAsset>(assetPath);
    }

	// Adders
	void AddFriend(string name, Sprite avatar, int score, bool isSelf = false)
	{
		// The prefab is loaded on every call and instantiated under gContent, whose layout group
		// positions it.
		GameObject prefab = Resources.Load(Path.Combine("prefab", "level-score-friend")) as GameObject;
		FriendScoreView friendScoreView = Instantiate(prefab, gContent.transform).GetComponent<FriendScoreView>();
		// isSelf has to be set before SetName, because SetName reads it to show the player's frame
		// and shines.
		friendScoreView.isSelf = isSelf;
		// Negative scores display and sort as zero.
		friendScoreView.SetScore(Mathf.Max(score, 0));
		friendScoreView.SetAvatar(avatar);
		friendScoreView.SetName(name);
		
		friendScoreViews.Add(friendScoreView);
	}
	void SortFriends()
	{
		// The content fits every 470-wide card plus 50 on each side; GetScrollPositionForRank
		// assumes this same width, so the two must change together.
		gContent.GetComponent<RectTransform>().sizeDelta = new Vector2(470 * friendScoreViews.Count + 100, 600);
		
		// Bubble sort
		if (friendScoreViews.Count > 1)
		{
			for (int i = 0; i < friendScoreViews.Count - 1; ++i)
			{
				for (int j = 0; j < friendScoreViews.Count - i - 1; ++j)
				{
					// Cards swap only when strictly lower, so equal scores keep insertion order
					// (bots, then the player, then friends); for example, scores 500, 800, 500 end
					// as 800, 500, 500 with the first 500 still ahead.
					if (friendScoreViews[j].GetScore() < friendScoreViews[j + 1].GetScore())
					{
						FriendScoreView fscoreView = friendScoreViews[j];
						friendScoreViews[j] = friendScoreViews[j + 1];
						friendScoreViews[j + 1] = fscoreView;
					}
				}
			}
		}
		
		// Update ranks and indices
		for (int i = 0; i < friendScoreViews.Count; ++i)
		{
			friendScoreViews[i].SetRank(i + 1);
			// Sibling order drives the horizontal layout, so on-screen order follows the sorted
			// list.
			friendScoreViews[i].transform.SetSiblingIndex(i);
		}
	}

	// Helper methods
	public int GetPlayerSelfRank()
	{
		// Scans in sorted order and returns -1 when no card belongs to the player.
		for (int i = 0; i < friendScoreViews.Count; ++i)
		{
			if (friendScoreViews[i].isSelf)
			{
				return i + 1;
			}
		}
		return -1;
	}

	public void FocusPlayerSelf()
	{
		scrollRect.horizontalNormalizedPosition = Mathf.Clamp01(GetScrollPositionForRank(GetPlayerSelfRank()));
	}
	
	// Animating
	// Return this score rank out to the level success pop up that there are improvement or not to show the popup
	public int Animate(int oldScore, int newScore)
	{
		// Original arrangement in the score section
		int beginningRank = GetPlayerSelfRank();
		// Scroll to this score
		int targetRank = 1;
		// The target rank is one plus the number of cards scoring above newScore, while the
		// player's own card still holds the old score; for example, scores 900, 700, 500 (player),
		// 300 with newScore 800 give target 2 against a beginning rank of 3.
		for (int i = 0; i < friendScoreViews.Count; ++i)
		{
			if (newScore < friendScoreViews[i].GetScore())
			{
				targetRank += 1;
			}
		}
		
		// The rank is unchanged, so the card counts up in place.
		if (targetRank == beginningRank)
		{
			// Let this view focus on the player's score and stay
			scrollRect.enabled = false;
			
			scrollRect.horizontalNormalizedPosition = Mathf.Clamp01(GetScrollPositionForRank(beginningRank));
			friendScoreViews[beginningRank - 1].StartCoroutine("AnimateScore", newScore);
			DOTween.Sequence().SetDelay(2)
				.AppendCallback(() =>
				{
					scrollRect.enabled = true;
				});
		}
		else
		{
			// Scroll to the player's score
			scrollRect.enabled = false;
			
			scrollRect.horizontalNormalizedPosition = GetScrollPositionForRank(beginningRank);

			// The copy is reparented to this view with its world position kept, so it stays still
			// on screen while the content scrolls beneath it; the hidden real card keeps its
			// layout slot.
			FriendScoreView tmpFriendScoreView = Instantiate(friendScoreViews[beginningRank - 1].gameObject, friendScoreViews[beginningRank - 1].transform.parent).GetComponent<FriendScoreView>();
			tmpFriendScoreView.transform.position = friendScoreViews[beginningRank - 1].transform.position;
			tmpFriendScoreView.transform.SetParent(transform);
			
			friendScoreViews[beginningRank - 1].Hide();
			DOTween.Sequence().SetDelay(0.5f)
				// Scale up & Rotate a bit
				.Append(tmpFriendScoreView.transform.DOScale(Vector3.one * 1.2f, 0.8f).SetEase(Ease.OutBack))
				.Join(tmpFriendScoreView.transform.DOLocalRotateQuaternion(Quaternion.Euler(0, 0, 10), 0.8f).SetEase(Ease.OutBack))
				.AppendCallback(() =>
				{
					// The copy counts up from the old score while the hidden real card takes the
					// new score at once.
					tmpFriendScoreView.SetScore(Mathf.Max(oldScore, 0));
					tmpFriendScoreView.StartCoroutine("AnimateScore", newScore);
					friendScoreViews[beginningRank - 1].SetScore(newScore);
					// Transition from the player's score to this score position
					DOTween.To(() => { return scrollRect.horizontalNormalizedPosition; },
						x => { scrollRect.horizontalNormalizedPosition = x; },
						GetScrollPositionForRank(targetRank), 1.5f)
						.SetEase(Ease.InOutCubic).onComplete += () =>
					{
						// At the right position, Scale down the score &
						// Reorder the hierarchy, ranking, & coordinate of the score
						DOTween.Sequence()
							.Append(tmpFriendScoreView.transform.DOScale(Vector3.one, 0.8f).SetEase(Ease.InBack))
							.Join(tmpFriendScoreView.transform.DOLocalRotateQuaternion(Quaternion.Euler(0, 0, 0), 0.8f).SetEase(Ease.InBack))
							.AppendCallback(() =>
						{
							// The layout group is turned off first, otherwise it would override
							// the manual positions set below.
							gContent.GetComponent<HorizontalLayoutGroup>().enabled = false;
							friendScoreViews[beginningRank - 1].Show();
							friendScoreViews[beginningRank - 1].transform.SetSiblingIndex(targetRank - 1);
							// Slot x is 285 (the gap plus half a card, which is a card's center)
							// plus 470 per index, so index 1 sits at 755.
							friendScoreViews[beginningRank - 1].transform.localPosition = new Vector3(285 + 470 * (targetRank - 1), friendScoreViews[beginningRank - 1].transform.localPosition.y);
							tmpFriendScoreView.SetRank(targetRank);
							scrollRect.horizontalNormalizedPosition = GetScrollPositionForRank(targetRank);

							for (int i = 0; i < friendScoreViews.Count; ++i)
							{
								// Ranks now come from sibling order, because the list itself is
								// not reordered on this path.
								friendScoreViews[i].ResetRankAccordingToSiblingIndex();
								DOTween.Sequence().Append(friendScoreViews[i].transform.DOLocalMoveX(285 + 470 * friendScoreViews[i].transform.GetSiblingIndex(), 0.5f).SetEase(Ease.OutBack));
							}
							DOTween.Sequence().SetDelay(0.5f)
								.AppendCallback(() =>
								{
									// After the transformation, renable the scroll rect drag
									Destroy(tmpFriendScoreView.gameObject);
									scrollRect.enabled = true;
								});
						});
					};
				});
		}

		return targetRank;
	}
	
	/// <summary>
	/// Maps a rank to the normalized scroll position that centers its card in a 1500-wide viewport,
	/// which can fall outside 0 to 1 near either end; with 10 cards, contentWidth is 4700 + 100 -
	/// 1500 = 3300, rank 1 gives -465 / 3300, about -0.14, and rank 5 gives 1415 / 3300, about
	/// 0.43.
	/// </summary>
	float GetScrollPositionForRank(int rank)
	{
		int scoreCount = friendScoreViews.Count;
		float scoreWidth = 470;
		float gapWidth = 50;
		float contentViewportWidth = 1500;
		float contentWidth = scoreWidth * scoreCount + gapWidth * 2 - contentViewportWidth;
		return ((rank - 1) * scoreWidth - (contentViewportWidth * 0.5f - scoreWidth * 0.5f - gapWidth)) / contentWidth;
	}
    
}
