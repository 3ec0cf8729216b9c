using UnityEngine;

/// <summary>
/// The particle beam a rainbow booster shoots at each cell (pool "ps-rainbow-beam" of
/// ObjectPoolManager): turned toward its target and tinted when spawned, its glow stopped before
/// it is recycled.
/// </summary>
public class PsRainbowBeam : MonoBehaviour
{
    public ParticleSystem psBeam;
    public ParticleSystem psGlow;

    public void Init(Vector3 direction, Color color)
    {
        float angle = (float)(System.Math.Atan2(direction.y, direction.x) * 180.0 / System.Math.PI);
        transform.rotation = Quaternion.Euler(0f, 0f, angle);
        var main = psBeam.main;
        main.startColor = color;
        psBeam.Play();
        psGlow.Play();
    }

    public void DisableGlow()
    {
        psGlow.Stop();
    }
}
