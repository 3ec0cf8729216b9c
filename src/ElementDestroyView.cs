/*
 * Plays a particle effect and calls one stored callback once the effect has started and every
 * particle has died out. Update arms the check when it sees the system playing, then fires and
 * disarms when the system is no longer alive.
 */
using UnityEngine;

public sealed class ElementDestroyView : MonoBehaviour
{
    private ParticleSystem ps;

    /// <summary>
    /// True from the first frame the system is seen playing until the callback fires, so the
    /// callback is not called before playback begins.
    /// </summary>
    private bool completeIsOnStop;
    private System.Action onComplete;

    public ElementDestroyView() : base()
    {
    }

    private void Start()
    {
        ps = GetComponent<ParticleSystem>();
    }


    public void Play()
    {
        // Does nothing until Start has cached the particle system.
        if (ps != null)
        {
            ps.Play();
        }
    }

    public void OnComplete(System.Action action)
    {
        // Only one callback is held; a new call replaces the old one. It is not cleared after
        // firing, so playing again fires it again.
        onComplete = action;
    }

    public void Update()
    {
        if (ps != null)
        {
            if (completeIsOnStop)
            {
                // IsAlive stays true until every particle is gone, not just until emission stops.
                if (!ps.IsAlive())
                {
                    completeIsOnStop = false;

                    if (onComplete != null)
                    {
                        onComplete();
                    }
                }
            }
            else if (ps.isPlaying)
            {
                completeIsOnStop = true;
            }
        }
    }
}
