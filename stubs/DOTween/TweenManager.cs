// Stand-in for DOTween's tween manager (DG.Tweening.Core.TweenManager): keeps the playing
// top-level tweens and advances them on the engine stand-in's frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    internal static class TweenManager
    {
        static readonly List<Tween> tweens = new List<Tween>();

        static TweenManager()
        {
            EngineLoop.Advance += Advance;
            EngineLoop.Resetting += tweens.Clear;
        }

        internal static void Add(Tween tween)
        {
            tweens.Add(tween);
        }

        internal static void Remove(Tween tween)
        {
            tweens.Remove(tween);
        }

        /// <summary>
        /// Tweens made during this call (in callbacks) wait for the next frame. A tween whose target
        /// object was destroyed is killed.
        /// </summary>
        static void Advance(float deltaTime)
        {
            foreach (Tween tween in tweens.ToArray())
            {
                if (!tween.active || tween.parent != null)
                {
                    continue;
                }
                if (tween.TargetGone)
                {
                    tween.KillInternal();
                }
                else if (tween.isPlaying)
                {
                    try
                    {
                        tween.Step(deltaTime);
                    }
                    catch (Exception e)
                    {
                        // Safe mode: a tween whose getter or setter fails is logged and killed.
                        EngineLoop.Report(e);
                        tween.KillInternal();
                    }
                }
            }
        }

        /// <summary>Kills the top-level tweens of a target, completing them first when asked.</summary>
        internal static int Kill(object target, bool complete)
        {
            int count = 0;
            foreach (Tween tween in tweens.ToArray())
            {
                if (tween.active && tween.parent == null && tween.target == target)
                {
                    if (complete)
                    {
                        tween.CompleteInternal();
                    }
                    tween.KillInternal();
                    count++;
                }
            }
            return count;
        }
    }
}
