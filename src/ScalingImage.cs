/*
 * Pulses the object's uniform scale between 0.9 and 1.1 on a sine wave with a period of π seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScalingImage : MonoBehaviour
{
    private float startedRandomTime;

    void Start()
    {
        // Random.Range(0, 100π)/100 gives a phase offset of 0..π seconds, so separate instances
        // pulse out of step.
        startedRandomTime = Random.Range(0f, 100 * Mathf.PI) / 100;
    }

    void Update()
    {
        transform.localScale = Vector3.one * (1 + 0.1f * Mathf.Sin((Time.time - startedRandomTime) * 2));
    }
}
