// Stand-in for spine-unity's per-frame update of skeleton components (SkeletonGraphic.Update,
// SkeletonAnimation.Update): each component's skeleton and animation state, advanced on the
// engine stand-in's frame loop while the component is enabled in an active GameObject.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Spine.Unity
{
    internal static class SpineLoop
    {
        internal sealed class Rig
        {
            internal AnimationState state;
            internal Skeleton skeleton;
        }

        static readonly Dictionary<Behaviour, Rig> rigs = new Dictionary<Behaviour, Rig>();

        static SpineLoop()
        {
            EngineLoop.Advance += Advance;
            EngineLoop.Resetting += rigs.Clear;
        }

        /// <summary>
        /// The rig of a component, made on first use from its data. Kept here rather than in the
        /// component, so a copy of the component gets its own.
        /// </summary>
        internal static Rig Of(Behaviour component, SkeletonDataAsset asset)
        {
            Rig rig;
            if (!rigs.TryGetValue(component, out rig))
            {
                rig = new Rig();
                rig.state = new AnimationState(asset.GetSkeletonData(true));
                rig.skeleton = new Skeleton();
                rigs.Add(component, rig);
            }
            return rig;
        }

        static void Advance(float deltaTime)
        {
            foreach (KeyValuePair<Behaviour, Rig> pair in new List<KeyValuePair<Behaviour, Rig>>(rigs))
            {
                Behaviour component = pair.Key;
                if (component == null)
                {
                    rigs.Remove(component);
                    continue;
                }
                if (!component.enabled || !component.gameObject.activeInHierarchy)
                {
                    continue;
                }
                SkeletonGraphic graphic = component as SkeletonGraphic;
                try
                {
                    pair.Value.state.Update(graphic != null ? deltaTime * graphic.timeScale : deltaTime);
                }
                catch (Exception e)
                {
                    // As an error in one component's Update: logged, the others go on.
                    EngineLoop.Report(e);
                }
            }
        }
    }
}
