// Stand-in for spine-unity (Spine.Unity.SkeletonAnimation): a Spine skeleton drawn in the world.
// The skeleton art is missing, so its data is a blank placeholder and its animation state plays
// zero-length animations (see Spine.AnimationState).
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonAnimation : MonoBehaviour
    {
        [SerializeField] SkeletonDataAsset skeletonDataAsset;

        public AnimationState AnimationState
        {
            get
            {
                if (skeletonDataAsset == null)
                {
                    skeletonDataAsset = new SkeletonDataAsset();
                }
                return SpineLoop.Of(this, skeletonDataAsset).state;
            }
        }
    }
}
