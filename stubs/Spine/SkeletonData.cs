// Stand-in for the Spine runtime (Spine.SkeletonData): the animations of a skeleton. With the art
// missing, the data is a blank placeholder: any animation asked for by name is added to it, with
// zero length.
namespace Spine
{
    public class SkeletonData
    {
        /// <summary>The animations (internal in Spine, read by the game).</summary>
        public ExposedList<Animation> animations = new ExposedList<Animation>();

        public ExposedList<Animation> Animations
        {
            get { return animations; }
        }

        public Animation FindAnimation(string animationName)
        {
            foreach (Animation animation in animations.Items)
            {
                if (animation.Name == animationName)
                {
                    return animation;
                }
            }
            Animation placeholder = new Animation(animationName, 0f);
            animations.Add(placeholder);
            return placeholder;
        }
    }
}
