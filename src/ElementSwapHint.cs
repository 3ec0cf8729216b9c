/*
 * Shows a swap hint for a group of element tokens. Run replaces any running hint, waits
 * SWAP_HINT_DELAY, then builds one looping DOTween sequence to which each element view still
 * present adds its own tween. Coroutines run on gridView, and Stop cancels both the pending wait
 * and the playing tween.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public sealed class ElementSwapHint
{
    private GridView gridView;
    private List<Token> elementGroup;
    private Sequence hintTween;
    private IEnumerator coroutine;

    public ElementSwapHint(GridView gridView)
    {
        this.gridView = gridView;
        elementGroup = new List<Token>(5);
        coroutine = null;
    }

    private Coroutine StartCoroutine(IEnumerator routine)
    {
        Coroutine ret = null;
        if (gridView != null)
        {
            ret = gridView.StartCoroutine(routine);
        }

        return ret;
    }

    private void StopCoroutine(IEnumerator routine)
    {
        // Passing the same IEnumerator that was started is what lets StopCoroutine find it.
        if (gridView != null && routine != null)
        {
            gridView.StopCoroutine(routine);
        }
    }

    public void Run(IEnumerable<Token> collection)
    {
        // Stopping first keeps to one hint at a time.
        Stop();

        elementGroup.Clear();
        // The tokens are copied, so changing the caller's collection after Run does not affect
        // this hint.
        elementGroup.AddRange(collection);

        coroutine = CoroutineRunning();

        StartCoroutine(coroutine);
    }

    private IEnumerator CoroutineRunning()
    {
        yield return new WaitForSeconds(ViewConstant.SWAP_HINT_DELAY);

        // create tween
        hintTween = DOTween.Sequence();
        // add for each elements
        foreach (var token in elementGroup)
        {
            // Views are looked up when the delay ends, and tokens whose view is gone by then are
            // skipped.
            var elementView = gridView.GetElementView(token);
            if (elementView != null)
            {
                elementView.CreateHintTween(hintTween);
            }
        }
        // play tween
        hintTween.SetLoops(-1).AppendInterval(ViewConstant.SWAP_HINT_INTERVAL).OnKill(() => hintTween = null).Play();
    }

    public void Stop()
    {
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
            coroutine = null;
        }

        if (hintTween != null)
        {
            // Rewinding first puts the hinted elements back to their start state before the tween
            // is killed.
            hintTween.Rewind();
            hintTween.Kill(true);
        }
    }
}
