/*
 * Plays a paint splat's animation and particles while the object is enabled, and tints both with a
 * colour picked by index. Awake caches the child renderer's material instance and the _Tint
 * property ID that SetColour writes.
 */
using UnityEngine;

using Random = UnityEngine.Random;

[RequireComponent(typeof(Animation))]
public class cPaintBombSplat : MonoBehaviour {

    public Animation m_Animation;
    public ParticleSystem m_ParticleSystem;
    private Material m_Material;

    int m_ShaderColourID = -1;

    void Awake ()
    {
        m_ShaderColourID = Shader.PropertyToID("_Tint");

        // .material gives this splat its own material instance, so tinting it does not affect
        // other splats.
        m_Material = GetComponentInChildren<Renderer>().material;
    }

	private void OnEnable()
	{
        if (m_Animation != null)
        {
            m_Animation.Play();
        }

        if (m_ParticleSystem != null)
        {
            m_ParticleSystem.Play();
        }
    }

    private void OnDisable()
    {
        if (m_Animation != null)
        {
            m_Animation.Stop();
            // Rewinding returns the animation to its start, ready for the next time the object is
            // enabled.
            m_Animation.Rewind();
        }

        if (m_ParticleSystem != null)
        {
            m_ParticleSystem.Stop();
        }
    }

    public void SetColour(int i)
    {
        Color colour = cMasterManager.GetInstance().m_GameManager.m_GameEffectsScreen.GetColourWithIndex(i);

        m_Material.SetColor(m_ShaderColourID, colour);

        // MainModule is a view onto the particle system, so setting startColor on this local copy
        // still takes effect.
        ParticleSystem.MainModule particleSystemMainModule = m_ParticleSystem.main;
        particleSystemMainModule.startColor = new ParticleSystem.MinMaxGradient(colour);
    }
}
