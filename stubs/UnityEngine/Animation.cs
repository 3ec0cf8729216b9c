// Stand-in for the Unity engine: UnityEngine.Animation and UnityEngine.AnimationClip. The clip's
// keyframes are engine assets not written here; a clip holds only its length (set by a test).
namespace UnityEngine
{
    public class Animation : Behaviour
    {
        public AnimationClip clip { get; set; }
    }

    public class AnimationClip : Object
    {
        public float length { get; set; }
    }
}
