/*
 * Spine cactus whose skin comes from its colour and which is scaled up by 0.1 on X and Y when
 * initialised. Each charge change restarts the flower animations: at charge 0 the flower grows and
 * then idles; at other charges flowers spawn and then it idles with no flower. Before a spread it
 * plays a hit clip and then shakes in a loop, unless "Flowers Spawn" is playing.
 */
using Spine;
using Spine.Unity;
using UnityEngine;

public sealed class ElementCactusView : ElementViewAbstract
{
    [SerializeField]
    private SkeletonGraphic skeletonGraphic;
    [SerializeField]
    private Sprite redCactus;
    [SerializeField]
    private Sprite redCactus_noFlower;
    [SerializeField]
    private Sprite blueCactus;
    [SerializeField]
    private Sprite blueCactus_noFlower;

    /// <summary>
    /// Added to the scale, not assigned. A scale of 1 becomes 1.1 on X and Y; Z is unchanged.
    /// </summary>
    private Vector3 byScale = new Vector3(0.1f, 0.1f, 0.0f);

    public ElementCactusView() : base()
    {
    }

    public override void init(ElementData elementData, GridView gridView)
    {
        base.init(elementData, gridView);

        gameObject.transform.localScale += byScale;

        // Colour value 2 uses the "Blue" skin; every other value uses "Pink".
        if (elementData.color == 2)
        {
            skeletonGraphic.Skeleton.SetSkin("Blue");
        }
        else
        {
            skeletonGraphic.Skeleton.SetSkin("Pink");
        }
    }

    public override void onChanged(ElementData elementData)
    {
        // The animation is restarted before the base processes the change.
        ResetView(elementData);
        base.onChanged(elementData);
    }

    public override void OnBeforeSpread()
    {
        // Skipped during "Flowers Spawn" so spreading does not cut that clip off; GetCurrent
        // returns null on an empty track, which this check guards.
        if(skeletonGraphic.AnimationState.GetCurrent(0) != null && skeletonGraphic.AnimationState.GetCurrent(0).Animation != null && skeletonGraphic.AnimationState.GetCurrent(0).Animation.Name != "Flowers Spawn")
        skeletonGraphic.AnimationState.SetAnimation(0, "Hit 2", false).Complete += (TrackEntry a) => {
            // After the one-shot hit, the shake loops until another clip replaces it.
            skeletonGraphic.AnimationState.SetAnimation(0, "shake", true);
        };
    }


    private void ResetView(ElementData elementData)
    {
        // Charge 0 plays the grow clip, then loops "idle flower"; every other charge plays the
        // spawn clip, then loops "idle no flower".
        if (elementData.charge == 0)
        {
            skeletonGraphic.AnimationState.SetAnimation(0, "Flower grow", false).Complete += (TrackEntry a) => {
                skeletonGraphic.AnimationState.SetAnimation(0, "idle flower", true);
            };
        }
        else
        {
            // The track is cleared before "Flowers Spawn" so that clip starts from its first
            // frame.
            skeletonGraphic.AnimationState.ClearTrack(0);
            skeletonGraphic.AnimationState.SetAnimation(0, "Flowers Spawn", false).Complete += (TrackEntry a) => {
                skeletonGraphic.AnimationState.SetAnimation(0, "idle no flower", true);
            };
        }
    }
}
