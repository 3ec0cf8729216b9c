/*
 * Runs a map bird's speech bubble. While enabled, it loops a short greeting after random pauses,
 * and a tap shows which level must be beaten. Once activated it keeps a help bubble open until
 * tapped, which opens the reward popup for its index and hides the bird. StopAllCoroutines before
 * each new routine keeps only one bubble routine running.
 */
using TMPro;
using UnityEngine;
using DG.Tweening;
using strange.extensions.mediation.impl;

public class MapBirdView : View
{
    public int birdIndex;
    public GameObject gDialog;
    public TextMeshPro txtDialog;
    private bool isActivated = false;
    private int levelNeedToBeat;

    [Inject]
    public PopupBirdpediaRewardCommand popupBirdpediaRewardCommand { get; set; }

    protected override void OnEnable()
    {
        base.OnEnable();
        // Starts the loop with a pause, so each enable waits 3 to 5 s before greeting.
        StartCoroutine(RestAfterIdle());
    }

    public System.Collections.IEnumerator Idle()
    {
        gDialog.SetActive(true);
        // Kills running tweens on the bubble so a shrink in progress cannot fight the new grow.
        gDialog.transform.DOKill();
        txtDialog.text = "Hello!";
        gDialog.transform.DOScale(Vector3.one * 0.48f, 0.25f).SetEase(Ease.OutBack);
        yield return new WaitForSeconds(1.25f);
        gDialog.transform.DOScale(Vector3.zero, 0.25f).SetEase(Ease.InBack);
        yield return new WaitForSeconds(0.25f);
        gDialog.SetActive(false);
        // One cycle takes 1.5 s of bubble time plus the next pause of 3 to 5 s.
        StartCoroutine(RestAfterIdle());
    }

    public System.Collections.IEnumerator RestAfterIdle()
    {
        yield return new WaitForSeconds(Random.Range(3f, 5f));
        StartCoroutine(Idle());
    }

    public System.Collections.IEnumerator ShowHint()
    {
        gDialog.SetActive(true);
        gDialog.transform.DOKill();
        // Starts from scale zero so the hint always grows in fully, even if a bubble was half
        // shown.
        gDialog.transform.localScale = Vector3.zero;
        // Uses the value from SetUnlockLevel; without that call it reads 0.
        txtDialog.text = "Beat level " + levelNeedToBeat.ToString() + " to rescue me!";
        gDialog.transform.DOScale(Vector3.one * 0.48f, 0.25f).SetEase(Ease.OutBack);
        yield return new WaitForSeconds(1.25f);
        gDialog.transform.DOScale(Vector3.zero, 0.25f).SetEase(Ease.InBack);
        yield return new WaitForSeconds(0.25f);
        gDialog.SetActive(false);
        StartCoroutine(RestAfterIdle());
    }

    public void Activate()
    {
        isActivated = true;
        // Ends the idle loop; the help bubble then stays open, with no shrink scheduled.
        StopAllCoroutines();
        gDialog.SetActive(true);
        gDialog.transform.DOKill();
        txtDialog.text = "Help me!" + "\nHey!";
        var sequence = DOTween.Sequence();
        sequence.SetDelay(0.5f);
        sequence.Append(gDialog.transform.DOScale(Vector3.one * 0.48f, 0.25f).SetEase(Ease.OutBack));
    }

    public void SetUnlockLevel(int levelNeedToBeat)
    {
        this.levelNeedToBeat = levelNeedToBeat;
    }

    public void OnMouseUpAsButton()
    {
        if (!Utils.IsPointerOverUI())
        {
            if (!isActivated)
            {
                StopAllCoroutines();
                StartCoroutine(ShowHint());
            }
            else
            {
                StopAllCoroutines();
                popupBirdpediaRewardCommand.Execute(birdIndex);
                gameObject.SetActive(false);
            }

        }
    }
}
