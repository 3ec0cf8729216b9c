/*
 * Plays the gift-box reveal after a coin quest is completed. A click hides the description, drops
 * the box and starts its open animation. A coroutine then fires the glow, the item fly-outs and
 * three confetti bursts, and finally pops in the button. The motion runs on DOTween sequences that
 * are started and not waited on, so the coroutine only spaces out when each group begins.
 */
using UnityEngine;
using Spine.Unity;
using DG.Tweening;

public sealed class CoinQuestCongratsView : PopupView
{
    public SkeletonGraphic skeletonGraphic;
    public GameObject[] gShines;
    public GameObject[] gItems;
    public GameObject gButton;
    public ParticleSystem[] psConfettis;
    public GameObject gDescription;

    public AudioSource sfxOpen;
    public AudioSource[] sfxMatches;

    public void OnGiftBoxClicked()
    {
        gDescription.SetActive(false);

        // Cancels every Invoke scheduled on the interval player before the open animation is set
        // on track 0.
        skeletonGraphic.gameObject.GetComponent<SpineGraphicPlayerWithInterval>().CancelInvoke();

        DOTween.Sequence().Append(skeletonGraphic.transform.DOLocalMove(new Vector3(0, -620f), 0.25f));
        skeletonGraphic.AnimationState.SetAnimation(0, "open", false);

        StartCoroutine(AfterGiftBoxClicked());
    }

    public System.Collections.IEnumerator AfterGiftBoxClicked()
    {
        yield return new WaitForSeconds(1f);

        if (!AudioSFX.muted)
            sfxOpen.Play();

        for(int i = 0; i < gShines.Length; ++i)
        {
            // Shine layers get brighter and tighter with index: 0 uses alpha 0.375 at scale 1.8, 1
            // uses 0.75 at 1.5, and 2 uses full alpha at 1.2. Any further layer keeps the index 0
            // values.
            float alpha = 0.375f;
            float scale = 1.8f;

            if(i == 1)
            {
                alpha = 0.75f;
                scale = 1.5f;
            }
            else if (i == 2)
            {
                alpha = 1f;
                scale = 1.2f;
            }

            DOTween.Sequence().Append(gShines[i].transform.DOScale(Vector3.one * scale, 0.5f).SetEase(Ease.OutBack));
            var shineImages = gShines[i].GetComponentsInChildren<UnityEngine.UI.Image>();
            foreach (var image in shineImages)
            {
                DOTween.Sequence().Append(image.DOColor(new Color(1f, 1f, 0f, alpha), 0.5f));
            }
        }

        yield return new WaitForSeconds(0.15f);

        for(int i = 0; i < gItems.Length; ++i)
        {
            // sfxMatches needs at least as many entries as gItems. Items start 0.25 s apart and
            // land on a three-column grid, e.g. item 4 goes to x = -400 + 400*1 = 0, y = 600 -
            // 400*1 = 200.
            var asFly = sfxMatches[i];

            DOTween.Sequence().SetDelay(i * 0.25f).AppendCallback(() => { if(!AudioSFX.muted) asFly.Play(); });
            DOTween.Sequence().SetDelay(i * 0.25f).Append(gItems[i].transform.DOScale(Vector3.one, 0.4f));
            DOTween.Sequence().SetDelay(i * 0.25f).Append(gItems[i].transform.DOLocalMoveX(-400 + 400 * (i % 3), 1f)).Join(gItems[i].transform.DOLocalMoveY(600 - 400 * (i / 3), 1f).SetEase(Ease.OutBack));
        }
        yield return new WaitForSeconds(0.5f);
        // psConfettis needs at least three entries, and the bursts are switched on 0.5 s apart.
        psConfettis[0].gameObject.SetActive(true);
        yield return new WaitForSeconds(0.5f);
        psConfettis[1].gameObject.SetActive(true);
        yield return new WaitForSeconds(0.5f);
        psConfettis[2].gameObject.SetActive(true);
        yield return new WaitForSeconds(0.25f);

        yield return new WaitForSeconds(0.5f);
        DOTween.Sequence().Append(gButton.transform.DOScale(Vector3.one, 0.25f).SetEase(Ease.OutBack));
    }

    public override void OnCancel(TweenCallback callback)
    {
        GemMeterExecutePendingAnimationIfAny();
        base.OnCancel(callback);
    }
}
