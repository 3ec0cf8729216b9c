/*
 * Displays the player's gem count as an observer of PlayerGems, attached in Start and detached in
 * OnDestroy. A drop or an unchanged value is written straight to the label. A rise is only stored,
 * and waits until ExecutePendingAnimationIfAny counts the label up to the new value over two
 * seconds.
 */
using UnityEngine;
using strange.extensions.mediation.impl;

using TMPro;

using System.Collections;

public class GemMeterView : View, ObserverInterface
{
    [SerializeField]
    private GameObject gIcon, gMeter;

    [SerializeField]
    private TextMeshProUGUI txtGemAmount;

    /// <summary>
    /// amount and prevAmount hold the stored rise and return to -1 when an animation finishes. A
    /// second rise that comes before the animation runs overwrites the first.
    /// </summary>
    private bool animationPending = false;
    private int amount = -1;
    private int prevAmount = -1;

    [Inject]
    public PlayerGems playerGems { get; set; }

    public void UpdateGemAmount(int newAmount, int previousAmount)
    {
        if (newAmount > previousAmount)
        {
            amount = newAmount;
            prevAmount = previousAmount;
            animationPending = true;
        }
        else
        {
            txtGemAmount.text = newAmount.ToString();
        }
    }

    public IEnumerator AnimateGemAmount(int amount, int prevAmount)
    {
        float totalTime = 2.0f;
        float startedTime = Time.time;
        float currentAmount = prevAmount;
        float delta = amount - prevAmount;

        while (true)
        {
            yield return new WaitForEndOfFrame();

            if (Time.time - startedTime >= totalTime)
            {
                currentAmount = amount;
            }
            else
            {
                // Adds an equal share per second of frame time, e.g. going from 100 to 160 adds 30
                // gems per second. The final frame snaps to the exact target.
                currentAmount += delta * Time.deltaTime / totalTime;
            }

            txtGemAmount.text = Mathf.Round(currentAmount).ToString();

            if (Time.time - startedTime >= totalTime)
            {
                this.amount = -1;
                this.prevAmount = -1;
                break;
            }
        }
    }

    public void ExecutePendingAnimationIfAny()
    {
        if (animationPending)
        {
            animationPending = false;
            StartCoroutine(AnimateGemAmount(amount, prevAmount));
        }
    }

    protected override void Start()
	{
        base.Start();
		playerGems.Attach(this);
	}

	protected override void OnDestroy()
	{
		playerGems.Detach(this);
		base.OnDestroy();
	}

	void ObserverInterface.Update(ObservationSubjectInterface theChangedSubject)
	{
		if (theChangedSubject == playerGems)
		{
			UpdateGemAmount(playerGems.GetAmount(), playerGems.GetPreviousAmount());
		}
	}

    public void SetVisible(bool visible = true)
    {
        gIcon.SetActive(visible);
        gMeter.SetActive(visible);

        if (visible)
        {
            // The last sibling is drawn on top of the other children of the same parent.
            transform.SetAsLastSibling();
        }
    }
}
