// Stand-in for DOTween (DG.Tweening.Sequence): tweens and callbacks placed on one timeline.
// Nested tweens start (read their start values) when the timeline reaches them; each loop of a
// looping sequence rewinds them and plays again.
using System.Collections.Generic;

namespace DG.Tweening
{
    public sealed class Sequence : Tween
    {
        sealed class Item
        {
            internal float time;
            internal Tween tween;
            internal TweenCallback callback;
        }

        readonly List<Item> items = new List<Item>();
        float lastTweenTime;
        float lastPosition = -1f;

        internal Sequence()
        {
            TweenManager.Add(this);
        }

        internal void Add(float time, Tween tween, TweenCallback callback)
        {
            if (tween != null)
            {
                TweenManager.Remove(tween);
                tween.parent = this;
                // An infinitely looping tween is set to play once inside a sequence; DOTween does
                // the same but also logs a warning, which this stub never does.
                if (tween.loops < 0)
                {
                    tween.loops = 1;
                }
                lastTweenTime = time;
                float end = time + tween.delay + tween.FullDuration;
                if (end > duration)
                {
                    duration = end;
                }
            }
            int index = items.Count;
            while (index > 0 && items[index - 1].time > time)
            {
                index--;
            }
            items.Insert(index, new Item { time = time, tween = tween, callback = callback });
        }

        internal float LastTweenTime
        {
            get { return lastTweenTime; }
        }

        internal override void ApplyLoops(int fromLoop, int toLoop, float position, bool complete, bool fireInternal)
        {
            for (int loop = fromLoop; loop < toLoop; loop++)
            {
                RunTo(duration, fireInternal);
                if (!active || (complete && loop == toLoop - 1))
                {
                    return;
                }
                RewindValues();
            }
            RunTo(position, fireInternal);
        }

        /// <summary>Plays the timeline forward to the given time of the current loop.</summary>
        void RunTo(float position, bool fireInternal)
        {
            for (int i = 0; i < items.Count && active; i++)
            {
                Item item = items[i];
                if (item.callback != null)
                {
                    if (lastPosition < item.time && item.time <= position && fireInternal)
                    {
                        Fire(item.callback);
                    }
                    continue;
                }
                Tween tween = item.tween;
                float local = position - item.time - tween.delay;
                if (tween.isComplete || local < 0f || !tween.active)
                {
                    continue;
                }
                tween.Goto(local < tween.FullDuration ? local : tween.FullDuration, fireInternal, fireInternal);
            }
            lastPosition = position;
        }

        internal override void RewindValues()
        {
            for (int i = items.Count - 1; i >= 0; i--)
            {
                if (items[i].tween != null)
                {
                    items[i].tween.RewindInternal();
                }
            }
            lastPosition = -1f;
        }

        internal override void KillInternal()
        {
            if (!active)
            {
                return;
            }
            base.KillInternal();
            foreach (Item item in items)
            {
                if (item.tween != null)
                {
                    item.tween.KillInternal();
                }
            }
        }
    }
}
