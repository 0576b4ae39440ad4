/*
 * At Awake, compares the quality level from cMasterManager with m_DisableBelow; when the level is
 * strictly lower, it disables m_ScriptToDisable, or deactivates the whole GameObject if no script
 * is set.
 */
using UnityEngine;

public class cDisableBasedOnQuality : MonoBehaviour
{
    [Header("If scirpt is not set then the whole game object will be disabled")]
    public MonoBehaviour m_ScriptToDisable;

    [Header("Only disables if game quality level is LOWER than selected value")]
    public cMasterManager.eQuality m_DisableBelow;

    private void Awake()
    {
        cMasterManager.eQuality QualityLevel = cMasterManager.GetInstance().GetQualityLevel();

        if (QualityLevel < m_DisableBelow)
        {
            if (m_ScriptToDisable)
                m_ScriptToDisable.enabled = false;
            else
                gameObject.SetActive(false);
        }
    }
}
