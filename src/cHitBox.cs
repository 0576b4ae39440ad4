/*
 * Sizes the batting reticule and computes points on its edges. Start pulls the radii, hit counts
 * and homerun sizes from the difficulty manager and hides the reticule, and Update turns it to
 * face the main camera every frame. SetRadius shrinks the standard ring as consecutive hits grow
 * and picks the homerun radius from the number of consecutive homeruns. The edge methods turn a
 * direction into a point around the ring's centre at that radius, plus or minus a buffer.
 */
using UnityEngine;
using System.Collections.Generic;

public class cHitBox : MonoBehaviour {

    public Transform m_HitBoxStandard;
    /// <summary>
    /// The current ring radius. Its diameter drives the ring's local scale.
    /// </summary>
    private float m_fHitBoxStandardRadius;
    private float m_fHitBoxStandardStartingRadius = 0.3f;
    private float m_fHitBoxStandardFinalRadius = 0.125f;
    private int   m_nConsecutiveBallsHit;
    private int   m_nStartToFinalRadiusHitsRequired = 5;
    private float m_fHitBoxStandardOnFireRadius = 0.45f;
    public float m_fHitBoxStandardOutsideEdgeBuffer = 0.05f;
    public float m_fHitBoxStandardOutsideEdgeHighlightBuffer = 0.2f;
    /// <summary>
    /// The inside edge sits this far within the ring radius.
    /// </summary>
    const float m_fHitboxLineUnits = 0.02734375f;
    public bool m_bHideReticule = false;

    public GameObject m_Star;

    public float m_fHomerunRadius;

    private List<float> m_HomerunRadiusSizes = new List<float>();

    public Animator m_HitBoxAnimator;

    public bool m_bReticuleResizeEnabled = true;

    // Use this for initialization
    void Start () {
        // The difficulty values replace the field defaults above.
        m_fHitBoxStandardStartingRadius = cMasterManager.GetInstance().m_DifficultyManager.m_fHitBoxStandardStartingRadius;
        m_fHitBoxStandardFinalRadius = cMasterManager.GetInstance().m_DifficultyManager.m_fHitBoxStandardFinalRadius;
        m_nStartToFinalRadiusHitsRequired = cMasterManager.GetInstance().m_DifficultyManager.m_fStartToFinalRadiusHitsRequired;
        m_fHitBoxStandardOnFireRadius = cMasterManager.GetInstance().m_DifficultyManager.m_fHitBoxStandardOnFireRadius;
        m_bHideReticule = cMasterManager.GetInstance().m_TweakablesManager.m_bHideReticule;
        m_HomerunRadiusSizes = cMasterManager.GetInstance().m_DifficultyManager.m_HomerunRadiusSizes;

        // The reticule starts hidden until SetRenderer(true) is called.
        SetRenderer(false);
    }

    private void Update()
    {
        // LookRotation makes the object's forward axis point at the camera.
        transform.rotation = Quaternion.LookRotation(Camera.main.transform.position - transform.position);
    }

    public Vector3 HitBoxStandardEdge(Vector3 direction)
    {
        // The direction has its x negated and is passed through InverseTransformDirection, then it
        // is scaled by the radius plus the edge buffer and subtracted from the ring's position.
        // The other edge methods differ only in the distance they use.
        return m_HitBoxStandard.position - m_HitBoxStandard.InverseTransformDirection(-direction.x, direction.y, direction.z) * (m_fHitBoxStandardRadius + m_fHitBoxStandardOutsideEdgeBuffer);
    }

    public Vector3 HitBoxStandardInsideEdge(Vector3 direction)
    {
        return m_HitBoxStandard.position - m_HitBoxStandard.InverseTransformDirection(-direction.x, direction.y, direction.z) * (m_fHitBoxStandardRadius - m_fHitboxLineUnits);
    }

    public Vector3 HitBoxStandardEdgeHighlight(Vector3 direction)
    {
        return m_HitBoxStandard.position - m_HitBoxStandard.InverseTransformDirection(-direction.x, direction.y, direction.z) * (m_fHitBoxStandardRadius + m_fHitBoxStandardOutsideEdgeHighlightBuffer);
    }

    public Vector3 HitBoxHomerunEdge(Vector3 direction)
    {
        return m_HitBoxStandard.position - m_HitBoxStandard.InverseTransformDirection(-direction.x, direction.y, direction.z) * (m_fHomerunRadius);
    }

    public void SetRadius(int consecutiveBallsHit, int consecutiveHomeruns)
    {
        // When resizing is disabled, both radii keep their previous values.
        if (!m_bReticuleResizeEnabled)
        {
            return;
        }

        m_nConsecutiveBallsHit = consecutiveBallsHit;

        // consecutiveHomeruns must be a valid index into the difficulty list.
        m_fHomerunRadius = m_HomerunRadiusSizes[consecutiveHomeruns];
        // InverseLerp clamps to 0..1, so once the required number of hits is passed the radius
        // stays at the final size. For example, with start 0.3, final 0.125 and 5 hits required, 2
        // hits give t = 0.4 and a radius of 0.23.
        m_fHitBoxStandardRadius = Mathf.Lerp(m_fHitBoxStandardStartingRadius, m_fHitBoxStandardFinalRadius, Mathf.InverseLerp(0, m_nStartToFinalRadiusHitsRequired, m_nConsecutiveBallsHit));
        // The x and y scale is the diameter, and z stays 1.
        m_HitBoxStandard.localScale = new Vector3(m_fHitBoxStandardRadius*2f, m_fHitBoxStandardRadius*2f, 1f);
    }

    /// <summary>
    /// This ignores m_bReticuleResizeEnabled and leaves the homerun radius unchanged.
    /// </summary>
    public void SetRadiusOnFire()
    {
        m_fHitBoxStandardRadius = m_fHitBoxStandardOnFireRadius;
        m_HitBoxStandard.localScale = new Vector3(m_fHitBoxStandardRadius * 2f, m_fHitBoxStandardRadius * 2f, 1f);
    }

    public void SetRenderer(bool enable = true)
    {
        // The tweakable hide flag overrides the enable argument.
        if (m_bHideReticule)
        {
            m_HitBoxStandard.gameObject.SetActive(false);
            m_Star.SetActive(false);
            return;
        }

        m_HitBoxStandard.gameObject.SetActive(enable);
        m_Star.SetActive(enable);
    }

    public void HighlightHitBox(float normalizedDistance)
    {
        AnimatorStateInfo objectsCurrentAnimatorState = m_HitBoxAnimator.GetCurrentAnimatorStateInfo(0);
        // Replays the current state at a normalized time of 1 minus the distance, so a distance of
        // 0.25 seeks to 0.75 of the clip.
        m_HitBoxAnimator.Play(objectsCurrentAnimatorState.shortNameHash, 0, 1.0f - normalizedDistance);
    }
}
