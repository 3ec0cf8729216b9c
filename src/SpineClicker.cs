/*
 * Plays a looping Spine animation on this UI skeleton when the object is tapped. Start caches the
 * animation's length. Update checks each mouse-button release with a 2D raycast at the pointer and
 * calls OnClick if the hit collider is on this object. Nothing plays when animationName is empty.
 */
using UnityEngine;
using Spine.Unity;
using Spine;

public class SpineClicker : MonoBehaviour
{
    public SkeletonGraphic skeletonGraphic;
    public string animationName;

    private float duration;

    void Start()
    {
        if (animationName != string.Empty)
        {
            // The length is cached once so OnClick can pick a random start within it.
            duration = skeletonGraphic.SkeletonDataAsset.GetSkeletonData(true).FindAnimation(animationName).duration;
        }
    }

    public void OnClick()
    {
        if (animationName != string.Empty)
        {
            TrackEntry trackEntry = skeletonGraphic.AnimationState.SetAnimation(0, animationName, true);
            // Starts the loop at a random time between 0 and the animation length.
            trackEntry.trackTime = Random.Range(0f, duration * 100f) / 100f;
        }
    }

    void Update()
    {
        if (Input.GetMouseButtonUp(0))
        {
            Vector2 worldPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // A zero direction makes the raycast test only the colliders lying under that point.
            RaycastHit2D raycastHit = Physics2D.Raycast(worldPosition, Vector2.zero);
            if (raycastHit.collider != null && raycastHit.collider.gameObject == this.gameObject)
            {
                OnClick();
            }
        }
    }
}
