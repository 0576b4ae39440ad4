/*
 * Keeps a fixed pool of effect instances under this object and shows one at a requested position
 * for a set time. Start creates m_nEffectCount hidden copies and then disables the component. Each
 * PlayNewEffect call claims the first slot whose timer has run out, activates it and re-enables
 * the component. Update then counts every live timer down, hides effects that have expired and
 * disables itself once none remain.
 */
using UnityEngine;
using TMPro;
using System.Collections.Generic;
using System;

public class cEffectsPooling : MonoBehaviour {

    /// <summary>
    /// One pool slot. An expirationTimer above zero means the slot is in use.
    /// </summary>
    [Serializable]
    private struct sEffect
    {
        public Transform effect;

        public ParticleSystem particleSystem;
        /// <summary>
        /// Cached once so a colour can be set without fetching the module on every play.
        /// </summary>
        public ParticleSystem.MainModule particleSystemMainModule;

        public float expirationTimer;
    }
    public GameObject m_Effect;
    public float m_fEffectTime = 1.0f;
    public int m_nEffectCount = 5;

    private List<sEffect> m_Effects = new List<sEffect>();

    void Start ()
    {
        for (int i = 0; i < m_nEffectCount; i++)
        {
            sEffect currentEffect = new sEffect();

            currentEffect.effect = Instantiate(m_Effect, transform).transform;
            currentEffect.effect.gameObject.SetActive(false);

            ParticleSystem particleSystem = currentEffect.effect.GetComponent<ParticleSystem>();
            if (particleSystem)
            {
                currentEffect.particleSystem = particleSystem;
                currentEffect.particleSystemMainModule = particleSystem.main;
            }

            m_Effects.Add(currentEffect);
        }

        // The component is disabled so that Update only runs while an effect is live.
        enabled = false;
    }

    public void PlayNewEffect(Vector3 position)
    {
        int nEffects = m_nEffectCount;
        for (int i = 0; i < nEffects; ++i)
        {
            // Slots that are still playing are skipped, and if every slot is busy the request is
            // dropped.
            if (m_Effects[i].expirationTimer > 0.0f)
            {
                continue;
            }

            // Uses localPosition, so the position is relative to this pooling object.
            m_Effects[i].effect.localPosition = position;
            m_Effects[i].effect.gameObject.SetActive(true);

            // The List indexer returns a copy of the struct, so the timer is set on the copy and
            // then written back.
            sEffect tempEffect = m_Effects[i];
            tempEffect.expirationTimer = m_fEffectTime;
            m_Effects[i] = tempEffect;
            enabled = true;
            break;
        }
    }

    public void PlayNewEffect(Vector3 position, Color color)
    {
        int nEffects = m_nEffectCount;
        for (int i = 0; i < nEffects; ++i)
        {
            if (m_Effects[i].expirationTimer > 0.0f)
            {
                continue;
            }

            m_Effects[i].effect.localPosition = position;
            m_Effects[i].effect.gameObject.SetActive(true);

            sEffect tempEffect = m_Effects[i];
            tempEffect.expirationTimer = m_fEffectTime;

            if (tempEffect.particleSystem != null)
            {
                // The module passes values through to its particle system, so setting it on the
                // cached copy recolours the effect. This colour also stays for later plays through
                // the overload that takes no colour.
                tempEffect.particleSystemMainModule.startColor = color;
            }

            m_Effects[i] = tempEffect;
            enabled = true;
            break;
        }
    }

    private void Update()
    {
        bool bAllEffectsStopped = true;

        int nEffects = m_nEffectCount;
        for (int i = 0; i < nEffects; ++i)
        {
            if (m_Effects[i].expirationTimer > 0.0f)
            {
                sEffect tempEffect = m_Effects[i];
                tempEffect.expirationTimer -= Time.deltaTime;
                m_Effects[i] = tempEffect;

                // For example, 0.05 seconds left with a 0.1 second frame step goes to -0.05, and
                // the effect is hidden that same frame.
                if (m_Effects[i].expirationTimer <= 0.0f)
                {
                    m_Effects[i].effect.gameObject.SetActive(false);
                }
                else
                {
                    bAllEffectsStopped = false;
                }
            }
        }

        if (bAllEffectsStopped)
        {
            enabled = false;
        }
    }
}
