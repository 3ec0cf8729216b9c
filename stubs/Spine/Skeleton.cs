// Stand-in for the Spine runtime (Spine.Skeleton): the posed skeleton of a component. With the
// art missing it holds only the name of the skin that is set.
namespace Spine
{
    public class Skeleton
    {
        string skinName;

        public void SetSkin(string skinName)
        {
            this.skinName = skinName;
        }
    }
}
