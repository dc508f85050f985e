using UnityEngine;

/// <summary>
/// A hit effect from HitParticlePoolSystem: it plays its particles where a shot landed and goes
/// back to the pool once they are over.
/// </summary>
public class Wars_HitParticles : MonoBehaviour
{
    public HitParticlePoolSystem.HitParticleHitType type;
    public string particleClass;
    /// <summary>Seconds the effect shows before it returns to the pool.</summary>
    public float m_Duration = 2f;

    public void EmitParticlesWithPos(Vector3 pos)
    {
        transform.position = pos;
        ParticleSystem particles = GetComponentInChildren<ParticleSystem>();
        if (particles != null)
        {
            particles.Play();
        }
        CancelInvoke("BackToPool");
        Invoke("BackToPool", m_Duration);
    }

    private void BackToPool()
    {
        if (HitParticlePoolSystem.ins != null)
        {
            HitParticlePoolSystem.ins.ReturnToPool(type, particleClass, this);
        }
    }
}
