/*
 * Shows the locker key balance as a fill bar and keeps it in step with the store item
 * "currency_locker_keys". OnEnable reads the store balance, clamps it to the maximum read in
 * OnAwake and sets the fill at once. SetProgress and AddStar change the count and start a curve
 * animation that Update plays, moving a marker along the bar as it fills. Homerun stars wait in a
 * pending counter until ReleaseDelayedStars or OnDisable adds them, and SetSoomlaBalance writes
 * the count back to the store by giving or taking the difference.
 */
using UnityEngine;
using UnityEngine.UI;

public class cLockerKeyMeter : MonoBehaviour, IAwake
{
    [Header("UI Elements")]
    public Image m_MeterImage;

    public Transform m_3dObjectTarget;

    [Space]
    public GameObject m_BarFullObject;

    [Header("Change animation")]
    public AnimationCurve m_ChangeCurve;
    public float m_fChangeTime = 0.30f;

    float m_fTimer;

    /// <summary>
    /// Stays -1 until OnAwake reads the tweakable maximum; every clamp and fill ratio below uses
    /// it.
    /// </summary>
    int m_nMaxStars = -1;
    int m_nActualStarCount;

    float m_fPreviousValue;

    /// <summary>
    /// Fill reached by the latest animation frame; SetProgress starts from it when a change arrives
    /// mid-animation, so the bar doesn't jump.
    /// </summary>
    float m_fAnimValue;

    bool m_bIsChanging;

    /// <summary>
    /// Stars from AddStarHomerun that are not yet counted or shown on the bar.
    /// </summary>
    int m_nDelayedValue;

    [Header("Fill Bar Limits")]
    public Transform m_FillBegin;
    public Transform m_FillEnd;
    public Transform m_FillLerper;

    [Header("Collectable Anim")]
    public cCollectableUiObjectAnimation m_CollectableAnimation;

    public void OnAwake()
    {
        cMasterManager.GetInstance().m_GameManager.m_LockerKeyMeterDisplay = this;
        m_nMaxStars = cMasterManager.GetInstance().m_TweakablesManager.m_nMaxStarCount;
    }

    void OnEnable()
    {
        m_bIsChanging = false;
        m_fTimer = 0.0f;

        m_nActualStarCount = cMasterManager.GetInstance().m_StoreManager.GetItemBalance("currency_locker_keys");
        m_nActualStarCount = Mathf.Clamp(m_nActualStarCount, 0, m_nMaxStars);

        m_MeterImage.fillAmount = StarsToValue(m_nActualStarCount);
        UpdateLerper();
    }

    void OnDisable()
    {
        // Pending homerun stars are added here so they are saved even if ReleaseDelayedStars never
        // ran.
        m_nActualStarCount += m_nDelayedValue;
        m_nDelayedValue = 0;
        SetSoomlaBalance(Mathf.Clamp(m_nActualStarCount, 0, m_nMaxStars));
        m_CollectableAnimation.ResetAll();
    }

    void Update()
    {
        if (m_bIsChanging == true)
        {
            m_fTimer = Mathf.Max(0.0f, m_fTimer - Time.deltaTime);
            // t runs from 0 to 1 as the timer counts down; with m_fChangeTime 0.3, 0.15 s in gives
            // t = 0.5.
            float t = 1.0f - m_fTimer / m_fChangeTime;

            float curveValue = m_ChangeCurve.Evaluate(t);

            m_fAnimValue = Mathf.Lerp(m_fPreviousValue, StarsToValue(m_nActualStarCount), curveValue);
            m_MeterImage.fillAmount = m_fAnimValue;
            UpdateLerper();

            // The timer is clamped at 0, so t reaches exactly 1 and the last frame lands on the
            // target fill.
            if (t >= 1.0f)
            {
                m_bIsChanging = false;
            }
        }
    }

    public void SetProgress(int stars)
    {
        stars = Mathf.Clamp(stars, 0, m_nMaxStars);

        // Example: the bar is animating from 0.2 toward 0.5 and is at 0.35 when a new call
        // arrives; the new animation starts from 0.35.
        m_fPreviousValue = m_bIsChanging == false ? StarsToValue(m_nActualStarCount) : m_fAnimValue;

        m_nActualStarCount = stars;
        m_bIsChanging = true;
        m_fTimer = m_fChangeTime;

        // The full-bar sound and object appear only when the clamped count reaches the maximum;
        // any lower count hides the object.
        if(m_nActualStarCount >= m_nMaxStars)
        {
            cAudioManager.GetInstance().TryPlaySound(cAudioManager.eSound.HOMERUN_METER_FULL);

            if(!m_BarFullObject.activeSelf)
            {
                m_BarFullObject.SetActive(true);
            }
        }
        else if(m_BarFullObject.activeSelf)
        {
            m_BarFullObject.SetActive(false);
        }
    }
    
    public void AddStar(int amount = 1)
    {
        if (amount > 0)
        {
            cAudioManager.GetInstance().TryPlaySound(cAudioManager.eSound.HOMERUN_METER_FILL, null, true, true, 1.5f);
        }

        // Nothing happens once the bar is full; otherwise SetProgress clamps the sum, so 8 + 5
        // with a maximum of 10 gives 10.
        if (m_nActualStarCount < m_nMaxStars)
        {
            SetProgress(m_nActualStarCount + amount);
        }
    }

    public void RemoveAllProgress()
    {
        SetProgress(0);
    }

    public float GetPercentage()
    {
        return m_nActualStarCount;
    }

    public void AddStarHomerun()
    {
        // Only counted for now; the bar doesn't move until ReleaseDelayedStars.
        ++m_nDelayedValue;
        m_CollectableAnimation.PlayAnimation();
    }

    public void ReleaseDelayedStars()
    {
        if(m_nDelayedValue != 0)
        {
            AddStar(m_nDelayedValue);
            m_nDelayedValue = 0;
        }
    }

    public Vector3 GetFillWorldPosition()
    {
        return m_FillLerper.position;
    }

    private float StarsToValue(int stars)
    {
        // Fraction of the bar for a count, e.g. 3 of 10 gives 0.3.
        return (float)stars / (float)m_nMaxStars;
    }

    int ValueToStars(float value)
    {
        value = Mathf.Clamp01(value);
        float spacing = StarsToValue(1);
        return Mathf.FloorToInt(value / spacing);
    }

    public int GetStarsRequiredToFillCompletely()
    {
        int amount = m_nMaxStars - m_nActualStarCount;
        return Mathf.Clamp(amount, 0, m_nMaxStars);
    }

    public void SaveToSoomla(string reason = "")
    {
        SetSoomlaBalance(m_nActualStarCount, reason);
    }

    public void SetSoomlaBalance(int newStars, string reason = "")
    {
        int currentStarsInSoomla = cMasterManager.GetInstance().m_StoreManager.GetItemBalance("currency_locker_keys");

        // Only the difference is sent: stored 4 and new 7 gives 3, new 2 takes 2, and equal values
        // make no store call.
        int absoluteDifference = Mathf.Abs(newStars - currentStarsInSoomla);

        if (absoluteDifference == 0)
            return;

        if (string.IsNullOrEmpty(reason))
        {
            reason = "Soomla balance update";
        }

        if (newStars > currentStarsInSoomla)
        {
            cMasterManager.GetInstance().m_StoreManager.GiveItemForFree("currency_locker_keys", absoluteDifference, reason, false);
        }
        else if (newStars < currentStarsInSoomla)
        {
            cMasterManager.GetInstance().m_StoreManager.TakeItem("currency_locker_keys", absoluteDifference, reason);
        }
    }

    private void UpdateLerper()
    {
        Vector3 pos = Vector3.Lerp(m_FillBegin.localPosition, m_FillEnd.localPosition, m_MeterImage.fillAmount);
        // Keeps the marker's own depth; only x and y follow the fill between the begin and end
        // points.
        pos.z = m_FillLerper.localPosition.z;
        m_FillLerper.localPosition = pos;
    }
}
