// Stand-in for spine-unity (Spine.Unity.SkeletonDataAsset): the asset holding a skeleton's data.
// The skeleton art is missing, so its data is a blank placeholder (see Spine.SkeletonData).
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonDataAsset : UnityEngine.Object
    {
        SkeletonData skeletonData;

        public SkeletonData GetSkeletonData(bool quiet)
        {
            if (skeletonData == null)
            {
                skeletonData = new SkeletonData();
            }
            return skeletonData;
        }
    }
}
