/*
 * Applies quality-based cuts once at Awake and then disables itself: it can deactivate the
 * GameObject on low or on anything below high, swap the renderer's shader on low, and turn off
 * shadows below high.
 */
using UnityEngine;

public class cDisableOnQuality : MonoBehaviour
{
    public bool m_bDisableOnLow = false;
    public bool m_bDisableOnMedium = false;

    public Shader m_ShaderToSwap = null;

    public bool m_bDisableShadowsOnLowEnd = false;

    private void Awake()
    {
        cMasterManager.eQuality QualityLevel = cMasterManager.GetInstance().GetQualityLevel();
        Renderer r = GetComponent<Renderer>();

        if (m_bDisableOnLow == true && QualityLevel == cMasterManager.eQuality.LOW)
            gameObject.SetActive(false);

        // This flag also deactivates the GameObject on LOW, because any level other than HIGH
        // matches.
        if (m_bDisableOnMedium == true && QualityLevel != cMasterManager.eQuality.HIGH)
            gameObject.SetActive(false);

        if (QualityLevel == cMasterManager.eQuality.LOW && r != null && m_ShaderToSwap != null)
        {
            // Changes the shared material, so every renderer that uses it gets the new shader;
            // cMaterialTimeProperty is disabled too, so it stops writing its time value.
            r.sharedMaterial.shader = m_ShaderToSwap;

            cMaterialTimeProperty oMatTime = GetComponent<cMaterialTimeProperty>();

            if (oMatTime != null)
                oMatTime.enabled = false;
        }

        if (m_bDisableShadowsOnLowEnd == true && QualityLevel != cMasterManager.eQuality.HIGH && r != null)
        {
            r.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
            r.receiveShadows = false;
        }

        this.enabled = false;
    }
}
