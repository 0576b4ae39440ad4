/*
 * Animates the lockers in a shuffle. Each locker slides from its stored position into a stack at a
 * centre point, the stack pauses, then every locker slides back out, and the locker manager is
 * told the shuffle is over. StartShuffleAnimation builds the per-locker records once from the
 * manager's lockers and positions, then enters START. Update drives the state machine through
 * IMPLOSION, DELAY, EXPLOSION and END, and StartState sets up each state's timers as it is
 * entered. Each locker moves after a staggered delay, following an animation curve over its own
 * countdown.
 */
using UnityEngine;
using I2.Loc;
using ElneRex;

public class cLockerShuffleAnimation : MonoBehaviour
{
  /// <summary>
  /// Phases run in the declared order; END stays idle until StartShuffleAnimation resets to START.
  /// </summary>
  public enum eState
  {
    START,
    IMPLOSION,
    DELAY,
    EXPLOSION,
    END
  }

  [Header("- - - References - - -")]
  [SerializeField]
  private cLockerManager m_LockerManager;
  public Transform m_CentrePosition;
  private eState m_State;

  /// <summary>
  /// Per-locker animation record: the transform to move, the home position it returns to, and the
  /// delay, countdown and duration for the current phase.
  /// </summary>
  public class cLockerShuffleObject
  {
    public Transform m_Transform;
    public Vector3 m_OriginalPosition;
    public float m_fDelay;
    public float m_fTimer;
    public float m_fMaxTime;

    public cLockerShuffleObject(GameObject go)
    {
      m_Transform = go.transform;

      if (go.activeSelf)
      {
        go.SetActive(true);
      }
    }
  }

  private cLockerShuffleObject[] m_ShuffleObjects;
  private const float m_fZOffset = -1;

  [Header("- - - Curves - - -")]
  public AnimationCurve m_ImplosionPositionCurve;
  public AnimationCurve m_ExplosionPositionCurve;

  /// <summary>
  /// Stays -1 until StartShuffleAnimation fills the array, so before that every per-locker loop
  /// runs zero times.
  /// </summary>
  private int m_nCount = -1;

  [Header("- - - Timers - - -")]
  public float m_fObjectDelayTime = 0.2f;
  public float m_fImplosionTime = 0.75f;
  public float m_fDelayTime = 1.0f;
  public float m_fExplosionTime = 0.75f;

  // Update is called once per frame
  void Update()
  {
    float fDeltaTime = Time.deltaTime;

    eState currentState = m_State;
    switch (currentState)
    {
      case eState.START:
        StartState(eState.IMPLOSION);
        break;
      case eState.IMPLOSION:
        {
          cLockerShuffleObject shuffleObject = null;
          for (int i = 0, count = m_nCount; i < count; i++)
          {
            shuffleObject = m_ShuffleObjects[i];
            // The frame that uses up the delay doesn't also advance the timer, so movement begins
            // on the next frame.
            if (shuffleObject.m_fDelay > 0)
            {
              shuffleObject.m_fDelay -= fDeltaTime;
            }
            else if (shuffleObject.m_fTimer > 0)
            {
              shuffleObject.m_fTimer = Mathf.Max(0, shuffleObject.m_fTimer - fDeltaTime);
              // Turns the countdown into progress from 0 to 1, which the curve then reshapes; for
              // example, 0.25 s left of 0.75 gives 1 - 0.333 = 0.667.
              float normalisedTime = 1.0f - (shuffleObject.m_fTimer / shuffleObject.m_fMaxTime);
              float interpRatio = m_ImplosionPositionCurve.Evaluate(normalisedTime);

              Vector3 startPos = m_CentrePosition.position;
              // Spreads the stack in depth: locker 0 gets the largest offset, count * -1, and the
              // last locker gets -1, so 3 lockers sit at z-3, z-2 and z-1 relative to the centre.
              startPos.z += ((m_nCount - i) * m_fZOffset);
              shuffleObject.m_Transform.position = Vector3.Lerp(shuffleObject.m_OriginalPosition, startPos, interpRatio);
            }
            else if (i >= m_nCount - 1 && shuffleObject.m_fTimer <= 0)
            {
              // Reached only once the last locker's delay and timer are both spent; delays grow
              // with the index and all durations match, so it lands last and the whole group is
              // stacked by then.
              StartState(eState.DELAY);
            }
          }
          break;
        }
      case eState.DELAY:
        // DELAY uses locker 0's timer as the single countdown for the pause, set in StartState.
        m_ShuffleObjects[0].m_fTimer -= fDeltaTime;
        if (m_ShuffleObjects[0].m_fTimer <= 0)
        {
          StartState(eState.EXPLOSION);
        }
        break;
      case eState.EXPLOSION:
        {
          cLockerShuffleObject shuffleObject = null;
          // Walks from the last locker down, but StartState still assigns delays by index, so
          // locker 0 leaves first here too.
          for (int i = m_nCount - 1; i >= 0; i--)
          {
            shuffleObject = m_ShuffleObjects[i];
            if (shuffleObject.m_fDelay > 0)
            {
              shuffleObject.m_fDelay -= fDeltaTime;
            }
            else if (shuffleObject.m_fTimer > 0)
            {
              shuffleObject.m_fTimer = Mathf.Max(0, shuffleObject.m_fTimer - fDeltaTime);
              float normalisedTime = 1.0f - (shuffleObject.m_fTimer / shuffleObject.m_fMaxTime);
              float interpRatio = m_ExplosionPositionCurve.Evaluate(normalisedTime);

              Vector3 startPos = m_CentrePosition.position;
              // Every locker leaves from one point, shifted by half a depth step from the centre,
              // not from its stacked depth.
              startPos.z += (m_fZOffset * 0.5f);
              shuffleObject.m_Transform.position = Vector3.Lerp(startPos, shuffleObject.m_OriginalPosition, interpRatio);
            }
            else if (i >= m_nCount - 1 && shuffleObject.m_fTimer <= 0)
            {
              // The last locker has the largest delay and finishes last; entering END notifies the
              // manager.
              StartState(eState.END);
            }
          }
          break;
        }
      case eState.END:
        break;
    }
  }

  private void StartState(eState newState)
  {
    m_State = newState;
    switch (m_State)
    {
      case eState.START:
        {
          // START plays the shuffle sound and snaps every locker home; the next Update moves on to
          // IMPLOSION.
          cAudioManager.GetInstance().TryPlaySound(cAudioManager.eSound.LOCKERS_CARD_SHUFFLE, null, true, true, 1f);

          for (int i = 0, count = m_nCount; i < count; i++)
          {
            m_ShuffleObjects[i].m_Transform.position = m_ShuffleObjects[i].m_OriginalPosition;
          }
          break;
        }
      case eState.IMPLOSION:
        {
          cLockerShuffleObject shuffleObject = null;
          for (int i = 0, count = m_nCount; i < count; i++)
          {
            shuffleObject = m_ShuffleObjects[i];
            // Every locker gets the same duration and a delay that grows with its index.
            shuffleObject.m_fMaxTime = m_fImplosionTime;
            shuffleObject.m_fTimer = shuffleObject.m_fMaxTime;
            shuffleObject.m_fDelay = m_fObjectDelayTime * i;
          }
          break;
        }
      case eState.DELAY:
        m_ShuffleObjects[0].m_fTimer = m_fDelayTime;
        break;
      case eState.EXPLOSION:
        {
          cAudioManager.GetInstance().TryPlaySound(cAudioManager.eSound.LOCKERS_CARD_SHUFFLE, null, true, true, 1f);

          cLockerShuffleObject shuffleObject = null;
          for (int i = 0, count = m_nCount; i < count; i++)
          {
            shuffleObject = m_ShuffleObjects[i];
            shuffleObject.m_fMaxTime = m_fExplosionTime;
            shuffleObject.m_fTimer = shuffleObject.m_fMaxTime;
            shuffleObject.m_fDelay = m_fObjectDelayTime * i;
          }
          break;
        }
      case eState.END:
        // Hands control back to the locker manager; Update then stays idle in END.
        m_LockerManager.OnShuffleFinished();
        break;
    }
  }

  public void StartShuffleAnimation()
  {
    // The records are built on the first call only; later calls reuse them, along with the home
    // positions read then.
    if (m_ShuffleObjects == null)
    {
      m_nCount = cLockerManager.LOCKERS_COUNT;
      m_ShuffleObjects = new cLockerShuffleObject[m_nCount];

      for (int i = 0, count = m_nCount; i < count; i++)
      {
        m_ShuffleObjects[i] = new cLockerShuffleObject(m_LockerManager.m_Lockers[i].gameObject);
        m_ShuffleObjects[i].m_OriginalPosition = m_LockerManager.m_LockerPositions[i];
      }
    }

    StartState(eState.START);
  }
}
