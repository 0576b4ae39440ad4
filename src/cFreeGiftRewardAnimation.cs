using UnityEngine;

/// <summary>
/// Pooled reward particles that unpack from a start point, hold, then fly to the coin or locker key
/// counter, paying out their share of the reward on arrival. Timing uses unscaled time, so it runs
/// while the game is paused.
/// </summary>
public class cFreeGiftRewardAnimation : MonoBehaviour
{
    // Used to represent star and soomla animations
    public enum eType
    {
        STAR = 0,
        COIN
    }
    public eType m_Type = eType.COIN;

    // State representation
    private enum eState
    {
        NONE = 0,
        START,
        UNPACK,
        WAIT,
        HOMING,
        FINISHED,
    }
    private eState m_State;

    [Header("Pool settings")]
    public GameObject m_RewardPrefab;
    /// <summary>
    /// Upper bound on visible particles; Play clamps the particle count to this, so larger rewards
    /// are split across this many particles.
    /// </summary>
    public int m_RewardPoolSize = 7;
    private cRewardParticle[] m_RewardPool;
    private int m_PlayCount;
    private float m_fStateTimer;

    [Header("Waypoints")]
    public Transform m_StartTransform;
    public Transform m_WaitTransform;

    // The animation curves
    [Header("Control curves")]
    public AnimationCurve m_UnpackPositionCurve;
    public AnimationCurve m_UnpackScaleCurve;
    [Space]
    public AnimationCurve m_HomingPositionCurve;
    public AnimationCurve m_HomingScaleCurve;
    [Space]
    public AnimationCurve m_WaitHeightOffsetCurve;

    // Timers
    [Header("Timers")]
    public float m_fUnpackTime = 0.4f;
    public float m_fWaitTime = 0.4f;
    public float m_fHomingTime = 0.5f;
    [Space]
    public float m_fUnpackDelay = 0.1f;
    public float m_fHomingDelay = 0.1f;

    // The number of soomlas to distribute amongst the animations
    private int m_nSoomlasTotalCount;
    private int m_nSoomlasGiven;

    // These values handle the circular unpack pattern
    private const int m_nCircularThreshold = 6;
    /// <summary>
    /// Horizontal half-spread cap for the stream and radius of the ring, in world units.
    /// </summary>
    private const float m_fMaxWidth = 2.8f;

    // Handles the animated rewards scale mulitplier
    private const float m_fScaleBonus = 1.0f;


    private void Awake()
    {
        InitializePool();
    }

    private void Update()
    {
        // Normalized time for each circular unpack
        float fAlpha = 1.0f;

        // Calculate the times
        if (m_fStateTimer > 0)
            m_fStateTimer = Mathf.Max(0, m_fStateTimer - Time.unscaledDeltaTime);

        // Let the technology begin...
        switch (m_State)
        {
            // START has already set positions and values in StartState, so this only moves on to
            // set up the unpack.
            case eState.START: // Ready to go
                StartState(eState.UNPACK);
                break;
            case eState.UNPACK: // The rewards unpack
                // Grab a valued reward
                cRewardParticle pReward = null;

                // Update every reward
                for (int i = 0; i < m_PlayCount; i++)
                {
                    pReward = m_RewardPool[i];

                    // A timer at or above the unpack time is still counting down its stagger delay;
                    // the frame it drops into range plays the arrival sound once for that particle.
                    if (pReward.m_fTimer >= m_fUnpackTime)
                    {
                        // Update the delay
                        pReward.m_fTimer = Mathf.Max(0, pReward.m_fTimer - Time.unscaledDeltaTime);

                        // Force an alpha value
                        if (pReward.m_fTimer > m_fUnpackTime)
                        {
                            // A particle still in its delay holds fAlpha at zero so the state
                            // cannot advance; only the last particle processed decides the
                            // transition.
                            fAlpha = 0.0f;
                            continue;
                        }
                        else
                        {
                            // Play the iar sfx
                            if (m_Type == eType.STAR)
                            {
                                // Play the star receive sfx
                                cAudioManager.GetInstance().TryPlaySound(cAudioManager.eSound.HOMERUN_METER_FILL, null, true, true, 1f);
                            }
                            else
                            {
                                // Play the coin received sfx
                                cMasterManager.GetInstance().m_GameManager.m_CoinsDisplay.PlayCoinHitSfx();
                            }
                        }
                    }

                    // Update the timer
                    pReward.m_fTimer = Mathf.Max(0, pReward.m_fTimer - Time.unscaledDeltaTime);

                    // Get the normalized time
                    fAlpha = 1.0f - (pReward.m_fTimer / m_fUnpackTime);

                    // Check existing position
                    pReward.m_Transform.position = Vector3.Lerp(m_StartTransform.position, pReward.m_WaitPosition, m_UnpackPositionCurve.Evaluate(fAlpha));
                    pReward.m_Transform.localScale = Vector3.one * m_UnpackScaleCurve.Evaluate(fAlpha) * m_fScaleBonus;
                }

                // Advance through the states
                if (fAlpha >= 1.0f)
                {
                    // Particles are staggered by index, so the last one finishes last and its
                    // fAlpha reaching 1 means all have landed.
                    StartState(eState.WAIT);
                }
                break;
            case eState.WAIT: // Hang around
                if (m_fStateTimer <= 0)
                    StartState(eState.HOMING);
                break;
            case eState.HOMING: // Go home and collect treasure
                {
                    // Grab an active reward
                    cRewardParticle pActiveReward = null;

                    // Update every reward
                    for (int i = 0; i < m_PlayCount; i++)
                    {
                        // Get a reference
                        pActiveReward = m_RewardPool[i];

                        // No point doing stuff with an inactive particle
                        if (!pActiveReward.m_Transform.gameObject.activeInHierarchy)
                            continue;

                        // Same stagger scheme as unpacking, using the homing delay.
                        if (pActiveReward.m_fTimer > m_fHomingTime)
                        {
                            // Update the delay
                            pActiveReward.m_fTimer = Mathf.Max(0, pActiveReward.m_fTimer - Time.unscaledDeltaTime);

                            // Force an alpha value
                            if (pActiveReward.m_fTimer > m_fHomingTime)
                            {
                                fAlpha = 0.0f;
                                continue;
                            }
                        }

                        // Update the timer
                        pActiveReward.m_fTimer = Mathf.Max(0, pActiveReward.m_fTimer - Time.unscaledDeltaTime);

                        // Get the normalized time
                        fAlpha = 1.0f - (pActiveReward.m_fTimer / m_fHomingTime);

                        // Check if done
                        if (fAlpha >= 1.0f)
                        {
                            // Give the player the award
                            CollectItem(pActiveReward.m_nValue);

                            // Finished
                            pActiveReward.m_Transform.gameObject.SetActive(false);
                        }
                        else
                        {
                            // Get the target from the display
                            if (m_Type == eType.COIN)
                            {
                                // The target is read every frame so the particle follows the
                                // counter if it moves.
                                pActiveReward.m_TargetPosition = cMasterManager.GetInstance().m_GameManager.m_CoinsDisplay.GetTargetWorldPosition();
                            }
                            else
                            {
                                pActiveReward.m_TargetPosition = cMasterManager.GetInstance().m_GameManager.m_LockerKeyMeterDisplay.GetFillWorldPosition();
                            }

                            // Move towards the end
                            pActiveReward.m_Transform.position = Vector3.Lerp(m_RewardPool[i].m_WaitPosition, pActiveReward.m_TargetPosition, m_HomingPositionCurve.Evaluate(fAlpha));
                            pActiveReward.m_Transform.localScale = Vector3.one * m_HomingScaleCurve.Evaluate(fAlpha) * m_fScaleBonus;

                            // Straighten out if needed
                            if (m_PlayCount >= m_nCircularThreshold)
                            {
                                // Ring particles were tilted during unpack; this unwinds the tilt
                                // over the flight, heading to 360 rather than 0 above 180 so the
                                // turn takes the short way.
                                float fZ = pActiveReward.m_Transform.localEulerAngles.z;

                                // Will overshoot to 0
                                float fTarget = fZ > 180.0f ? 360.0f : 0.0f;

                                // Straighten 'er out
                                pActiveReward.m_Transform.localEulerAngles = new Vector3(0f, 0f, Mathf.Lerp(fZ, fTarget, fAlpha));
                            }
                        }
                    }


                    // Advance through the states
                    if (fAlpha >= 1.0f)
                    {
                        StartState(eState.FINISHED);
                    }
                }
                break;
            case eState.FINISHED: // Hide particles, reset stage
                StartState(eState.NONE);
                break;
            case eState.NONE: // Nothing happening, awaiting instruction
                break;
        }
    }

    /// <summary>
    /// Runs the entry setup for a state and then records it, so Update handles the new state from
    /// the next frame.
    /// </summary>
    private void StartState(eState newState)
    {
        cRewardParticle pReward = null;

        switch (newState)
        {
            case eState.START: // Reset positions, activate particles
                for (int i = 0; i < m_PlayCount; i++)
                {
                    pReward = m_RewardPool[i];
                    pReward.m_Transform.position = m_StartTransform.position;
                    pReward.m_Transform.localScale = Vector3.one * m_UnpackScaleCurve.Evaluate(0);
                    pReward.m_Transform.gameObject.SetActive(true);

                    // Share the soomlas
                    int rewardValue = 0;

                    // Each particle but the last gets the floor share and the last takes the
                    // remainder, so values sum to the total. Example: 10 over 7 particles gives
                    // six of 1 and a last of 4. A reward below the particle count leaves early
                    // particles at 0, which CollectItem ignores.
                    if (i != (m_PlayCount - 1))
                    {
                        rewardValue = m_nSoomlasTotalCount / m_PlayCount;
                    }
                    else
                    {
                        rewardValue = m_nSoomlasTotalCount - m_nSoomlasGiven;
                    }

                    m_nSoomlasGiven += rewardValue;
                    pReward.m_nValue = rewardValue;
                }
                break;
            case eState.UNPACK: // Setup circular unpack pattern and unpack delays
                {
                    // Get the maximum spread amount
                    float fMaxSpread = Mathf.Clamp(m_PlayCount * 0.5f, 0f, m_fMaxWidth);

                    for (int i = 0; i < m_PlayCount; i++)
                    {
                        // Get reference
                        pReward = m_RewardPool[i];

                        // Work out final position
                        Vector3 vecTarget = m_WaitTransform.position;

                        // Record the angle for stream/circular
                        float fRot = 0.0f;

                        // A single particle keeps the wait transform position unchanged.
                        if (m_PlayCount > 1) // By default, target will be set
                        {
                            if (m_PlayCount <= m_nCircularThreshold) // Keep the stream
                            {
                                // The magic number to stream them
                                float fAlpha = ((float)i) / (m_PlayCount - 1);

                                // Settle the rewards
                                vecTarget.x += Mathf.Lerp(-fMaxSpread, fMaxSpread, fAlpha);
                                vecTarget.y += m_WaitHeightOffsetCurve.Evaluate(fAlpha);
                            }
                            else // Set up the circle values
                            {
                                // Determine the rotation of each into an even circle
                                float fCurrentRotation = i * (360.0f / m_PlayCount);

                                // Record the rotation for the wait pos
                                fRot = -fCurrentRotation;

                                // Convert to something useful
                                fCurrentRotation *= Mathf.Deg2Rad;

                                // Circular formation starts from start pos
                                vecTarget = m_StartTransform.position;
                                // Sine on x and cosine on y start the ring straight above the
                                // start point and go clockwise; fRot turns each particle to match.
                                vecTarget.x += Mathf.Sin(fCurrentRotation) * m_fMaxWidth;
                                vecTarget.y += Mathf.Cos(fCurrentRotation) * m_fMaxWidth;

                                // Keep the depth of the wait position
                                vecTarget.z = m_WaitTransform.position.z;
                            }
                        }

                        // Apply position, rotation
                        pReward.m_WaitPosition = vecTarget;
                        pReward.m_Transform.localEulerAngles = new Vector3(0f, 0f, fRot);

                        // Time start offset
                        pReward.m_fTimer = m_fUnpackTime + (m_fUnpackDelay * i);
                    }

                    // Add the state total to the timeout
                    m_fStateTimer = m_fUnpackTime;
                }
                break;
            case eState.WAIT: // Setup timer for holding pos
                m_fStateTimer = m_fWaitTime;
                break;
            case eState.HOMING: // Fly off delays
                for (int i = 0; i < m_PlayCount; i++)
                {
                    pReward = m_RewardPool[i];
                    // Later particles leave later, so the last in the pool arrives last.
                    pReward.m_fTimer = m_fHomingTime + (m_fHomingDelay * i);
                }

                // Add the state total to the timeout
                m_fStateTimer = m_fHomingTime;
                break;
            case eState.FINISHED: // Hide particles, reset stage
                HideAllRewards();
                break;
            case eState.NONE: // Nothing happening, awaiting instruction
                break;
        }

        // Advance state
        m_State = newState;
    }


    // Helper class for the animated rewards
    private class cRewardParticle
    {
        public Transform m_Transform;
        public Vector3 m_WaitPosition;
        public Vector3 m_TargetPosition;

        public float m_fTimer;

        public int m_nValue;
    }


    // Utilities
    private void InitializePool()
    {
        // Allocate enough memory
        m_RewardPool = new cRewardParticle[m_RewardPoolSize];

        // Instantiate the objects and add them to the pool
        Transform pTransform = null;
        // Particles are parented to this object and moved to the UI layer so they render with the
        // screen.
        for (int i = 0; i < m_RewardPoolSize; i++)
        {
            // Instantiate the particle, make a note of the transform
            pTransform = Instantiate(m_RewardPrefab, transform).transform;
            cGlobalData.SetLayerRecursively(pTransform.transform, cGlobalData.Layer_UI);

            // Grab a reference to the scripts that are there
            m_RewardPool[i] = new cRewardParticle();
            m_RewardPool[i].m_Transform = pTransform;
            m_RewardPool[i].m_WaitPosition = m_WaitTransform.position;
        }

        // Hide all in the heirarchy
        HideAllRewards();
    }

    // Disable all particle objects in the pool
    private void HideAllRewards()
    {
        // Iterate through, hide all reward particles
        for (int i = 0; i < m_RewardPoolSize; i++)
        {
            m_RewardPool[i].m_Transform.gameObject.SetActive(false);
        }
    }


    // Start the reward animation
    public void Play(int rewardCount)
    {
        // The total is kept for sharing out in START and for the per-particle check in
        // CollectItem.
        m_nSoomlasTotalCount = rewardCount;
        m_nSoomlasGiven = 0;

        // Activate the rewards as needed
        m_PlayCount = Mathf.Clamp(rewardCount, 1, m_RewardPoolSize);

        // Get things rolling
        StartState(eState.START);
    }


    // Check if the animation is playing
    public bool IsPlaying()
    {
        return m_State != eState.NONE;
    }


    // Check what type to give to player
    private void CollectItem(int amount)
    {
        // Zero-value particles from a small reward split give nothing.
        if (amount <= 0)
        {
            return;
        }

        if (m_Type == eType.COIN)
        {
            // Coin reward
            if ((m_nSoomlasTotalCount / m_PlayCount) > 1) // More than one reward per coin...
            {
                // Reward is embedded in the system, update only
                cMasterManager.GetInstance().m_GameManager.m_CoinsDisplay.AddCoin(amount, false);
            }
            else // One coin per reward
            {
                // Reward with pitch
                cMasterManager.GetInstance().m_GameManager.m_CoinsDisplay.AddCoin(amount, true);
            }
        }
        else
        {
            // Star reward
            cMasterManager.GetInstance().m_GameManager.m_LockerKeyMeterDisplay.AddStar(amount);
        }
    }
}
