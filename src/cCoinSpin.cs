/*
 * Drives a coin's rotation and scale in two modes. Spin starts an active spin lasting m_fDuration:
 * yaw eases from m_fSpinAngle down to 0 along m_SpinCurve, while scale follows m_ScaleCurve toward
 * m_fScaleApex times the original size. When no spin is active, Update sways the yaw a little each
 * frame with a sine offset. Awake caches the original scale and the time of the scale curve's
 * highest key. Spin uses that time when it restarts during a spin, and OnEnable restores the pose
 * if the object was disabled mid-spin.
 */
using UnityEngine;

public class cCoinSpin : MonoBehaviour
{
    [Header("Active spinning")]
    public int m_nHalfSpinsPerPlay = 8;
    public float m_fScaleApex = 1.25f;
    public float m_fDuration = 2f;

    [Header("Passive spinning")]
    public float m_fIdleSpinSpeedMultiplier = 1f;
    public float m_fIdleSpinAngleStrenth = 0.5f;

    private float m_fSpinAngle = 0f;
    private float m_fScaleApexTime = 0f;
    /// <summary>
    /// Only the x component is stored, and the scale is always restored uniformly from it.
    /// </summary>
    private float m_fOriginalScale = 0f;
    private float m_fScalePerc = 0f;
    private float m_fTimer = 0f;

    public AnimationCurve m_SpinCurve;
    public AnimationCurve m_ScaleCurve;

    private bool m_bActiveSpinning = false;
    public ParticleSystem m_ActiveSpinningParticleSystem;

    private float m_fIdleSpinValue = 0f;

    void Awake()
    {
        // Store original scale
        m_fOriginalScale = transform.localScale.x;

        // Find the apex of the curve to test against the perc
        int scaleKeyCount = m_ScaleCurve.keys.Length;
        // The apex is the key with the highest value, and with the strict comparison the earliest
        // of equal keys wins. The curve needs at least one key.
        Keyframe apexKey = m_ScaleCurve.keys[0];

        for (int i = 1; i < scaleKeyCount; ++i)
        {
            Keyframe key = m_ScaleCurve.keys[i];

            if (key.value > apexKey.value)
            {
                apexKey = key;
            }
        }

        m_fScaleApexTime = apexKey.time;

        // Stop particles
        if (m_ActiveSpinningParticleSystem != null)
        {
            m_ActiveSpinningParticleSystem.Stop();
            m_ActiveSpinningParticleSystem.gameObject.SetActive(false);
        }
    }

    void OnEnable()
    {
        // Reset if enabled in middle of animation
        if (m_fTimer > 0f)
        {
            // The timer is positive only during a spin. m_bActiveSpinning is left as it is, so if
            // it is still set, the next Update sees a zero timer, evaluates progress 1 and
            // finishes the spin.
            m_fTimer = 0f;

            Vector3 eulers = transform.eulerAngles;
            eulers.y = 0f;
            transform.eulerAngles = eulers;
            transform.localScale = Vector3.one * m_fOriginalScale;

            // Stop particles
            if (m_ActiveSpinningParticleSystem != null)
            {
                m_ActiveSpinningParticleSystem.Stop();
                m_ActiveSpinningParticleSystem.gameObject.SetActive(false);
            }
        }
    }

    void Update()
    {
        if (m_bActiveSpinning)
        {
            float dt = Time.deltaTime;
            m_fTimer = Mathf.Max(0f, m_fTimer - dt);
            // Runs from 0 to 1. For example, with a duration of 2 and 0.5 seconds left, progress
            // is 0.75.
            float progress = 1f - (m_fTimer / m_fDuration);
            float animProgress = m_SpinCurve.Evaluate(progress);

            Vector3 eulers = transform.eulerAngles;
            // The spin ends facing yaw 0. With 8 half spins it starts at 1440 degrees, which is
            // four full turns.
            eulers.y = Mathf.Lerp(m_fSpinAngle, 0f, animProgress);
            transform.eulerAngles = eulers;

            // The scale percentage never moves backwards, so after a restart seeded at the apex
            // time, scale stays at or past its peak.
            m_fScalePerc = Mathf.Max(m_fScalePerc, progress);

            animProgress = m_ScaleCurve.Evaluate(m_fScalePerc);
            // Unclamped so the curve may overshoot. For example, with original 1, apex 1.25 and a
            // curve value of 0.5, the scale is 1.125.
            transform.localScale = Vector3.one * Mathf.LerpUnclamped(m_fOriginalScale, m_fOriginalScale * m_fScaleApex, animProgress);

            // Finish spinning
            if (m_fTimer <= 0f)
            {
                m_bActiveSpinning = false;
                // Stop particles
                if (m_ActiveSpinningParticleSystem != null)
                {
                    m_ActiveSpinningParticleSystem.Stop();
                    m_ActiveSpinningParticleSystem.gameObject.SetActive(false);
                }
            }
        }
        else if (Time.timeScale > 0f) // Dont rotate when paused
        {
            // Set Rotation
            float yRot = transform.rotation.eulerAngles.y;

            // The phase wraps at 2π, so the sway repeats every 2π divided by the multiplier
            // seconds, about 6.28 seconds at a multiplier of 1.
            float OneRotationTime = Mathf.PI;
            m_fIdleSpinValue += m_fIdleSpinSpeedMultiplier * Time.deltaTime;
            m_fIdleSpinValue = Mathf.Repeat(m_fIdleSpinValue, OneRotationTime * 2f);

            // The offset is added to the current yaw every frame, so the yaw drifts back and forth
            // by up to the strength in degrees per frame. The -π/2 shift makes the offset start at
            // -strength when the phase is 0.
            float rotOffset = (Mathf.Sin(m_fIdleSpinValue - (OneRotationTime * 0.5f)) * m_fIdleSpinAngleStrenth);

            yRot += rotOffset;

            Vector3 eulers = transform.eulerAngles;
            eulers.y = yRot;
            transform.eulerAngles = eulers;
        }
    }

    public void Spin()
    {
        if (m_fTimer > 0f)
        {
            // Reached only during a spin. The curve restarts from the current facing, not from a
            // fresh full turn.
            m_fSpinAngle = 180f * m_nHalfSpinsPerPlay;
            // With an even number of half spins 180 times n is a multiple of 360, so adding the
            // current yaw keeps the restarted spin's first frame near where the coin already faces.
            m_fSpinAngle += transform.eulerAngles.y % 360f;
            // Starting at the apex time means the coin does not shrink back to its original size
            // and regrow when it is spun again.
            m_fScalePerc = m_fScaleApexTime; // Skip over the scale curve
            m_fTimer = m_fDuration;
        }
        else
        {
            m_fSpinAngle = 180f * m_nHalfSpinsPerPlay;
            m_fScalePerc = 0f;
            m_fTimer = m_fDuration;
        }

        // Play particles
        if (m_ActiveSpinningParticleSystem != null)
        {
            m_ActiveSpinningParticleSystem.gameObject.SetActive(true);
            m_ActiveSpinningParticleSystem.Play();
        }

        // Resets the idle phase, so the sway after this spin starts from sin(-π/2), the full
        // negative offset.
        m_fIdleSpinValue = 0f;

        m_bActiveSpinning = true;
    }
}
