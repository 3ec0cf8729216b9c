/*
 * Score bar with star marks. onScoreSetup places the empty stars and resets the score to 0.
 * onScoreChanged sets a target that Update eases toward over half a second, and each SetScore step
 * widens the fill mask and pops any full star whose threshold was crossed.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;

public class PlayerScoreView : strange.extensions.mediation.impl.View {
	public TextMeshProUGUI text;
	public GameObject[] emptyStars;
	public GameObject[] fullStars;
	public GameObject fillMask;

	/// <summary>
	/// The bar's left edge and width in local units, shared by the fill mask and the star
	/// positions.
	/// </summary>
	private const float STARTING_X = -126;
	private const float TOTAL_X = 253;
	private const float ANIMATION_DURATION = 0.5f;

	private float totalScore;
	private int[] starScores;
	private int currentScore;
	private int startedScore;
	private int targetScore;
	private float startedTime;

	internal void SetTargetScore(int score) {
		startedScore = currentScore;
		targetScore = score;
		startedTime = Time.time;
	}
		
	internal void SetScore(float newScore) {
		if (totalScore > 0) {
			fillMask.GetComponent<RectTransform>().sizeDelta = new Vector2(newScore / totalScore * TOTAL_X, fillMask.GetComponent<RectTransform>().sizeDelta.y);
		}
		if (starScores != null) {
			for (int i = 0; i < starScores.Length; i++) {
				// A star pops only in the step that crosses its threshold from below (old
				// currentScore under it, newScore at or over it), so during one rise each star
				// animates once.
				if (currentScore < starScores[i] && newScore >= starScores[i] && fullStars.Length > i) {
					fullStars[i].SetActive(true);
					AnimateStar(fullStars[i]);
				}
			}
		}
		currentScore = (int)newScore;
		text.text = currentScore.ToString();
	}

	public void PositionStars(int[] starScores) {
		this.starScores = starScores;
		if (starScores.Length > 2) {
			// The bar spans 1.2 times the third star's score. With thresholds 1000, 2000 and 3000
			// the total is 3600, and the stars sit at about x -55.7, 14.6 and 84.8. With fewer
			// than three thresholds nothing is placed and totalScore stays 0, so SetScore leaves
			// the fill mask alone.
			totalScore = starScores[2] * 1.2f;
			for (int i = 0; i < starScores.Length; i++) {
				emptyStars[i].transform.localPosition = new Vector3(STARTING_X + (starScores[i] / totalScore) * TOTAL_X, emptyStars[i].transform.localPosition.y, 0);
			}
		}
	}

	private void AnimateStar(GameObject star)
	{
		Vector3 originalScale = star.transform.localScale;
		star.transform.localScale = Vector3.zero;
		Sequence seq = DOTween.Sequence();
		seq.Append(star.transform.DOScale(originalScale, ANIMATION_DURATION).SetEase(Ease.OutBack));
		seq.Play();
	}

	private void Update()
	{
		if (targetScore != currentScore) {
			if (targetScore > 0 && Time.time - startedTime < ANIMATION_DURATION) {
				// The square root eases out: going from 0 to 1000, after 0.125 s the fraction is
				// 0.25, its root is 0.5, and the score shows 500. After 0.5 s, or when the target
				// is 0, the score jumps to the target.
				float newScore = Mathf.Lerp(startedScore, targetScore, Mathf.Sqrt((Time.time - startedTime) / ANIMATION_DURATION));
				SetScore(newScore);
			} else {
				SetScore(targetScore);
			}
		}
	}

	public void onScoreChanged(int value) {
		SetTargetScore(value);
	}

	public void onScoreSetup(int[] starScores) {
		PositionStars(starScores);
		SetScore(0);
	}
}
