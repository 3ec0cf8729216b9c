// Stand-in for spine-unity (Spine.Unity.SkeletonGraphic): a Spine skeleton drawn as a UI graphic.
// The skeleton art is missing: its data asset is a blank placeholder when none is set, and its
// animation state plays zero-length animations (see Spine.AnimationState).
using UnityEngine;
using UnityEngine.UI;

namespace Spine.Unity
{
    public class SkeletonGraphic : MaskableGraphic
    {
        [SerializeField] SkeletonDataAsset skeletonDataAsset;

        /// <summary>Speed of the animations; 0 holds them.</summary>
        public float timeScale = 1f;

        public SkeletonDataAsset SkeletonDataAsset
        {
            get
            {
                if (skeletonDataAsset == null)
                {
                    skeletonDataAsset = new SkeletonDataAsset();
                }
                return skeletonDataAsset;
            }
        }

        public AnimationState AnimationState
        {
            get { return SpineLoop.Of(this, SkeletonDataAsset).state; }
        }

        public Skeleton Skeleton
        {
            get { return SpineLoop.Of(this, SkeletonDataAsset).skeleton; }
        }
    }
}
