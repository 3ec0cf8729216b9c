/*
 * Shows the level-failed popup with the level number and a row of heart objects for the remaining
 * lives, and passes the player's replay or quit choice to the model. It observes playerLife from
 * Start to OnDestroy, so any life change while the popup exists redraws the hearts through
 * UpdateLife. Replay and quit both bring up the loading screen before the popup closes. The model
 * call (replayLevel or rollbackLevel) is passed as the hide or cancel callback, so it runs after
 * the popup's close tween.
 */
using UnityEngine;
using System.Collections;
using TMPro;
using DG.Tweening;

public class LevelFailedView : PopupView, ObserverInterface {
	public TextMeshProUGUI levelText;
	public GameObject[] hearts;
	[HideInInspector]
	public LevelNumber levelNumber;
	/// <summary>
	/// Last life count drawn. It starts at 5, so a first Show with fewer lives takes the losing
	/// branch and animates the heart at index life, while a first call with exactly 5 leaves the
	/// hearts as they were set in the scene.
	/// </summary>
	private int prevLife = 5;

	[Inject]
	public ModelInterface modelInterface { get; set; }
	[Inject]
	public PlayerLife playerLife { get; set; }
	[Inject]
	public LoadingViewSubject loadingViewSubject { get; set; }

	protected override void Start ()
	{
		base.Start();
		playerLife.Attach(this);
	}

	protected override void OnDestroy ()
	{
		playerLife.Detach(this);
		base.OnDestroy();
	}

	public void Show(LevelNumber levelNumber, int life)
	{
		this.levelNumber = levelNumber;
		levelText.text = "Level " + levelNumber.ToString();
		UpdateLife (life);
		base.Show (null);
	}

	/// <summary>
	/// Only sends the request to the model; it neither hides the popup nor shows the loading
	/// screen, which is what Replay does.
	/// </summary>
	public void OnReplay()
	{
		modelInterface.requestLevelReplay();
	}

	public void Replay()
	{
		loadingViewSubject.SetState(LoadingViewSubject.State.SHOW);
		// LevelReplay runs as the hide callback, so replayLevel is called only after the close
		// tween.
		Hide(LevelReplay);
	}

	/// <summary>
	/// Every hide goes through here, including the one from Replay, so the loading stars are always
	/// disabled and the loading view shown before the base hide.
	/// </summary>
	public override void Hide(TweenCallback callback)
	{
		LoadingView.DisableStars();
		loadingViewSubject.SetState(LoadingViewSubject.State.SHOW);
		base.Hide (callback);
	}

	public void OnQuit()
	{
		LoadingView.DisableStars();
		loadingViewSubject.SetState(LoadingViewSubject.State.SHOW);
		// RollbackLevel runs as the cancel callback, after the popup has closed.
		base.OnCancel (RollbackLevel);
	}

	public void RollbackLevel()
	{
		modelInterface.rollbackLevel();
	}

	public void LevelReplay()
	{
		modelInterface.replayLevel();
	}

	/// <summary>
	/// Redraws the hearts from the old and new counts. Losing, 3 to 2: hearts 0 and 1 get full
	/// scale and white and are shown, heart 2 plays the losing animation, and the rest are hidden.
	/// Gaining, 2 to 3: hearts 0 and 1 are shown, heart 2 (life - 1) animates in, and the rest are
	/// hidden. An equal count changes no heart and only stores prevLife.
	/// </summary>
	public void UpdateLife(int life)
	{
		if (prevLife > life)
		{
			for (int i = 0; i < hearts.Length; i++)
			{
				if (i == life)
				{
					// The lost heart is not hidden here; the coroutine keeps it visible while it
					// fades and deactivates it at the end.
					StartCoroutine("AnimateLosingLife", hearts[i]);
				}
				else if (i < life)
				{
					hearts[i].transform.localScale = Vector3.one;
					hearts[i].GetComponent<UnityEngine.UI.Image>().color = Color.white;
					hearts[i].SetActive(true);
				}
				else
				{
					hearts[i].SetActive(false);
				}
			}
		}
		else if (prevLife < life)
		{
			for (int i = 0; i < hearts.Length; i++)
			{
				if (i == life - 1)
				{
					StartCoroutine("AnimateGainingLife", hearts[i]);
				}
				else if (i < life - 1)
				{
					hearts[i].transform.localScale = Vector3.one;
					hearts[i].GetComponent<UnityEngine.UI.Image>().color = Color.white;
					hearts[i].SetActive(true);
				}
				else
				{
					hearts[i].SetActive(false);
				}
			}
		}
		prevLife = life;
	}

	private IEnumerator AnimateLosingLife(GameObject g)
	{
		// Holds 0.35 s, then over 1 s the alpha falls from 1 to 0 while the scale grows from 1 to
		// 2, so at t = 0.5 the alpha is 0.5 and the scale 1.5, and the heart is deactivated once 1
		// s has passed.
		yield return new WaitForSeconds(0.35f);
		float startedTime = Time.time;
		g.SetActive(true);
		UnityEngine.UI.Image image = g.GetComponent<UnityEngine.UI.Image>();
		while (true) {
			if ((Time.time - startedTime) >= 1f) {
				g.SetActive(false);
				break;
			}
			float t = (Time.time - startedTime);
			image.color = new Color(1f, 1f, 1f, 1f - t);
			g.transform.localScale = Vector3.one * (1f + t * 1f);
			yield return new WaitForEndOfFrame();
		}
	}

	private IEnumerator AnimateGainingLife(GameObject g)
	{
		// Starts at once. Over 1 s the alpha rises from 0 to 1 while the scale shrinks from 2
		// toward 1, and when the time is up the alpha is set to fully opaque.
		float startedTime = Time.time;
		g.SetActive(true);
		UnityEngine.UI.Image image = g.GetComponent<UnityEngine.UI.Image>();
		while (true) {
			if ((Time.time - startedTime) >= 1f) {
				image.color = new Color(1f, 1f, 1f, 1f);
				break;
			}
			float t = (Time.time - startedTime);
			image.color = new Color(1f, 1f, 1f, t);
			g.transform.localScale = Vector3.one * (1f + (1f - t) * 1f);
			yield return new WaitForEndOfFrame();
		}
	}

	/// <summary>
	/// Implemented explicitly so it does not clash with a Unity Update message. It reacts only when
	/// the notifying subject is the injected playerLife.
	/// </summary>
	void ObserverInterface.Update (ObservationSubjectInterface theChangedSubject) {
		if (theChangedSubject == playerLife)
		{
			UpdateLife(playerLife.GetCount());
		}
	}
}
