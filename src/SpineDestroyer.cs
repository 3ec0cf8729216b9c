/*
 * Lets a Spine UI animation play once and then removes its object. On Start, the first animation's
 * duration divided by timeScale sets the delay. prefabParticle spawns right away under the same
 * parent; prefabAfterParticle spawns when the delay ends, just before the object is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine;
using Spine.Unity;

public class SpineDestroyer : MonoBehaviour
{
    public SkeletonGraphic skeletonGraphic;
    public GameObject prefabParticle;
    public GameObject prefabAfterParticle;
    // Start is called before the first frame update
    void Start()
    {
        // Example: a 2 s animation at timeScale 2 waits 1 s. The coroutine is started by its
        // string name.
        StartCoroutine("Destroy", skeletonGraphic.SkeletonDataAsset.GetSkeletonData(true).Animations.Items[0].Duration / skeletonGraphic.timeScale);
    }

    IEnumerator Destroy(float delay)
    {
        if (prefabParticle != null)
        {
            GameObject instantiatedPrefab = Instantiate(prefabParticle,
                                                        transform.parent);
            // The spawned effect sits at this object's local position plus a fixed Z offset.
            instantiatedPrefab.transform.localPosition = transform.localPosition +
                                                         new Vector3(0f, 0f, -400f);
            // Moves the effect to the last sibling slot, so it is drawn after the other UI
            // siblings.
            instantiatedPrefab.transform.SetAsLastSibling();
        }

        yield return new WaitForSeconds(delay);

        if (prefabAfterParticle != null)
        {
            GameObject instantiatedPrefab = Instantiate(prefabAfterParticle,
                                                        transform.parent);
            instantiatedPrefab.transform.localPosition = transform.localPosition + 
                                                         new Vector3(0f, 0f, -400f);
            instantiatedPrefab.transform.SetAsLastSibling();
        }

        // Passing a GameObject resolves to Object.Destroy rather than this coroutine.
        Destroy(gameObject);
    }
}
