// Stand-in for DOTween (DG.Tweening.Tween): the base of tweeners and sequences. A tween waits out
// its delay, then plays its loops over the engine stand-in's frame time (see TweenManager).
using System;
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tween
    {
        /// <summary>Called once the tween reaches its end, loops included.</summary>
        public TweenCallback onComplete;

        internal TweenCallback onUpdate;
        internal TweenCallback onKill;

        internal float delay;
        internal float duration;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal bool autoKill = true;
        internal bool isPlaying = true;
        internal bool active = true;
        internal Sequence parent;
        internal object target;

        float delayLeft = -1f;
        float fullPosition;
        internal int completedLoops;
        internal bool isComplete;
        internal bool startupDone;

        /// <summary>Time of all loops after the delay; one loop for a nested infinite tween.</summary>
        internal float FullDuration
        {
            get { return duration * (loops < 0 ? 1 : loops); }
        }

        /// <summary>True when the tween animates a UnityEngine.Object that has been destroyed.</summary>
        internal bool TargetGone
        {
            get
            {
                UnityEngine.Object unityTarget = target as UnityEngine.Object;
                return !ReferenceEquals(unityTarget, null) && unityTarget == null;
            }
        }

        /// <summary>
        /// Calls a callback of the game. As in DOTween's safe mode (which the game turns on), an
        /// error in it is logged and the tweens go on.
        /// </summary>
        internal static void Fire(TweenCallback callback)
        {
            if (callback == null)
            {
                return;
            }
            try
            {
                callback();
            }
            catch (Exception e)
            {
                EngineLoop.Report(e);
            }
        }

        /// <summary>Reads the values the tween starts from, on its first update after the delay.</summary>
        internal virtual void Startup()
        {
        }

        /// <summary>Moves to the given loop and position inside it, or to the very end.</summary>
        internal abstract void ApplyLoops(int fromLoop, int toLoop, float position, bool complete, bool fireInternal);

        /// <summary>Puts the tween back to its start values, as before its first loop.</summary>
        internal virtual void RewindValues()
        {
        }

        /// <summary>One frame of a top-level tween.</summary>
        internal void Step(float deltaTime)
        {
            if (isComplete)
            {
                return;
            }
            if (delayLeft < 0f)
            {
                delayLeft = delay;
            }
            if (delayLeft > 0f)
            {
                delayLeft -= deltaTime;
                if (delayLeft > 0f)
                {
                    return;
                }
                deltaTime = -delayLeft;
                delayLeft = 0f;
            }
            fullPosition += deltaTime;
            Goto(fullPosition, true, true);
            if (active && isComplete && autoKill)
            {
                KillInternal();
            }
        }

        /// <summary>
        /// Goes to a time after the delay, then calls OnUpdate and, at the end, OnComplete.
        /// </summary>
        internal void Goto(float time, bool fireOwn, bool fireInternal)
        {
            if (!startupDone)
            {
                startupDone = true;
                Startup();
            }
            int fromLoop = completedLoops;
            int toLoop;
            float position;
            bool complete;
            if (duration <= 0f || (loops >= 0 && time >= FullDuration))
            {
                toLoop = loops < 0 ? 1 : loops;
                position = duration;
                complete = true;
            }
            else
            {
                toLoop = (int)(time / duration);
                position = time - toLoop * duration;
                complete = false;
            }
            completedLoops = toLoop;
            isComplete = complete;
            ApplyLoops(fromLoop, toLoop, position, complete, fireInternal);
            if (!active || !fireOwn)
            {
                return;
            }
            Fire(onUpdate);
            if (active && complete)
            {
                Fire(onComplete);
            }
        }

        internal void RewindInternal()
        {
            delayLeft = delay;
            fullPosition = 0f;
            completedLoops = 0;
            isComplete = false;
            if (startupDone)
            {
                RewindValues();
            }
        }

        /// <summary>Sends the tween to its end; infinite loops have no end, so nothing happens.</summary>
        internal void CompleteInternal()
        {
            if (loops < 0 || isComplete || !active)
            {
                return;
            }
            delayLeft = 0f;
            fullPosition = FullDuration;
            Goto(fullPosition, true, false);
            if (active && autoKill && parent == null)
            {
                KillInternal();
            }
        }

        internal virtual void KillInternal()
        {
            if (!active)
            {
                return;
            }
            active = false;
            isPlaying = false;
            TweenManager.Remove(this);
            Fire(onKill);
        }
    }
}
