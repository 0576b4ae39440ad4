/*
 * Plays bursts of flying UI particles that travel from a start transform to an end transform, for
 * example coins homing into the coin display. Awake builds a fixed pool of m_nParticleCount copies
 * of an example particle under m_ParticleHolder. Each play hands successive pool entries the
 * current start and end transforms and a staggered delay, through a ring index that reuses the
 * oldest entries once the pool wraps. Callers can override the targets with SetTargetTransforms
 * and undo that with RestoreOriginalTargetTransforms. GetTotalDuration estimates a burst's length,
 * and GetActiveParticleCount reports how many particles are still active.
 */
using UnityEngine;

public class cCollectableUiObjectAnimation : MonoBehaviour
{
    [Header("References")]
    public Transform m_ParticleHolder;
    public Transform m_OriginalStartTransform;
    public Transform m_OriginalEndTransform;

    // These are set temporarily
    private Transform m_StartTransform;
    /// <summary>
    /// These are the targets read by the next play call. Awake and RestoreOriginalTargetTransforms
    /// set them back to the originals.
    /// </summary>
    private Transform m_EndTransform;

    [Space]
    public cLockerKeyMeter m_KeyMeter;
    public cCoinsDisplay m_CoinDisplay;

    [Header("Particles")]
    public int m_nParticleCount = 15;
    public int m_nParticlesPerBurst = 5;
    public float m_fPerParticleDelay = 0.1f;

    /// <summary>
    /// Ring index of the next pool entry to use, kept from one burst to the next.
    /// </summary>
    int m_ParticleIndex;

    cCollectableUiObjectParticle[] m_ParticlePool;

    [Space]
    public cCollectableUiObjectParticle m_ParticleExample;

    void Awake()
    {
        m_StartTransform = m_OriginalStartTransform;
        m_EndTransform = m_OriginalEndTransform;

        InitializeParticles();
    }

    void OnEnable()
    {
        // Reset all particles
        for (int i = 0; i < m_nParticleCount; ++i)
        {
            m_ParticlePool[i].Stop();
        }

        m_ParticleIndex = 0;
    }

    public void PlayAnimation(int nOverrideAmount = -1)
    {
        // An amount of zero or less plays the default burst size.
        int amountToPlay = nOverrideAmount <= 0 ? m_nParticlesPerBurst : nOverrideAmount;

        for (int i = 0; i < amountToPlay; ++i)
        {
            m_ParticlePool[m_ParticleIndex].SetStartAndEndTransforms(m_StartTransform, m_EndTransform);
            // The stagger grows with each particle. For example, 5 particles at 0.1 start at 0,
            // 0.1, 0.2, 0.3 and 0.4 seconds.
            m_ParticlePool[m_ParticleIndex].Play(i * m_fPerParticleDelay);

            // Wraps the index. For example, with a pool of 15, index 14 goes back to 0, and a
            // request larger than the pool hands particles from this same burst a second Play
            // call.
            m_ParticleIndex = ++m_ParticleIndex % m_nParticleCount;
        }
    }

    // Plays the animation with the particles running in reverse
    public void PlayReversedAnimation(int nOverrideAmount = -1)
    {
        int amountToPlay = nOverrideAmount <= 0 ? m_nParticlesPerBurst : nOverrideAmount;

        for (int i = 0; i < amountToPlay; ++i)
        {
            m_ParticlePool[m_ParticleIndex].SetStartAndEndTransforms(m_StartTransform, m_EndTransform);
            m_ParticlePool[m_ParticleIndex].PlayReversed(i * m_fPerParticleDelay);

            m_ParticleIndex = ++m_ParticleIndex % m_nParticleCount;
        }
    }

    void InitializeParticles()
    {
        m_ParticleIndex = 0;

        // The pool size is fixed here in Awake.
        m_ParticlePool = new cCollectableUiObjectParticle[m_nParticleCount];

        for (int i = 0; i < m_nParticleCount; ++i)
        {
            cCollectableUiObjectParticle particle = Instantiate(m_ParticleExample);
            // After parenting, the example's local pose is copied so every copy sits under the
            // holder exactly as the example does.
            particle.transform.SetParent(m_ParticleHolder);
            particle.transform.localPosition = m_ParticleExample.transform.localPosition;
            particle.transform.localEulerAngles = m_ParticleExample.transform.localEulerAngles;
            particle.transform.localScale = m_ParticleExample.transform.localScale;

            m_ParticlePool[i] = particle;
        }
    }

    public void ResetAll()
    {
        for (int i = 0; i < m_nParticleCount; ++i)
        {
            m_ParticlePool[i].Stop();
        }

        m_ParticleIndex = 0;
    }

    public int GetActiveParticleCount()
    {
        int nActiveParticles = 0;

        for (int i = 0; i < m_nParticleCount; ++i)
        {
            // Counts particle objects active in the hierarchy, so this also returns 0 while the
            // holder is inactive.
            if (m_ParticlePool[i].gameObject.activeInHierarchy)
            {
                nActiveParticles++;
            }
        }

        return nActiveParticles;
    }

    public void RestoreOriginalTargetTransforms()
    {
        m_StartTransform = m_OriginalStartTransform;
        m_EndTransform = m_OriginalEndTransform;
    }

    public void SetTargetTransforms(Transform start, Transform end)
    {
        // A null argument keeps the current target, so only one end can be overridden.
        if (start != null) { m_StartTransform = start; }
        if (end != null) { m_EndTransform = end; }
    }

    public float GetTotalDuration(int nOverrideAmount = -1)
    {
        float totalDuration = 0f;

        // Adds up the example's explosion, delay and homing times plus the burst's stagger. For
        // example, 12 particles at 0.1 add 1.2 seconds.
        totalDuration += m_ParticleExample.m_fExplosionDuration;
        totalDuration += m_ParticleExample.m_fDelayDuration;
        totalDuration += m_ParticleExample.m_fHomingDuration;

        if (nOverrideAmount > 0)
        {
            totalDuration += nOverrideAmount * m_fPerParticleDelay;
        }
        else
        {
            totalDuration += m_nParticlesPerBurst * m_fPerParticleDelay;
        }

        return totalDuration;
    }
}
