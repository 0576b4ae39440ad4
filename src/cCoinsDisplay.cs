/*
 * Shows the player's coin balance and keeps it in step with the store's currency_coins balance.
 * m_nActualValue is the number shown. m_nDelayedValue holds coins already earned but still flying
 * in as collect particles; ReleaseDelayedCoins moves them into the shown value. SaveToSoomla
 * writes shown plus delayed coins to the store as a give or a take, labelled with the reasons
 * summed in m_nCoinMemory, and then clears those sums. RefreshDisplayCount reads the store balance
 * back, less the delayed coins. OnAwake must run before any other call, since it registers this
 * display and creates the reason array, string builder and pitch bags.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using System.Text;

public class cCoinsDisplay : MonoBehaviour, IAwake
{
    /// <summary>
    /// Each value indexes m_nCoinMemory, and COUNT sets that array's length. NONE has no label of
    /// its own and is reported as "Unknown".
    /// </summary>
    public enum eCoinReason
    {
        NONE,
        INGAME_COIN_HIT,
        FREE_COIN_VIDEO_AD,
        ITEM_PURCHASED,
        TUTORIAL_COMPLETE,
        RATE_GAME_REWARD,
        DEV_CHEAT,

        COUNT
    }

    [Header("UI Elements")]
    public TextMeshProUGUI m_ValueText;
    public Transform m_3DTargetObject;
    RectTransform m_TargetRectTransform = null;

    [Header("Change animation")]
    public float m_fChangeTime = 0.3f;
    public AnimationCurve m_ChangeCurve;
    private float m_fTimer = 0f;
    private int m_nActualValue = 0;
    private int m_nPreviousValue = 0;
    private float m_fAnimValue = 0f;
    private bool m_bIsChanging = false;
    /// <summary>
    /// Coins counted but not yet shown. They are still included when the balance is saved.
    /// </summary>
    int m_nDelayedValue;

    [Space]
    // Collect Coin animation
    public cCollectableUiObjectAnimation m_CoinCollectAnim = null;
    [SerializeField]
    private cCoinSpin m_CoinSpin = null;

    private StringBuilder m_StringBuilder = null;
    /// <summary>
    /// One running sum per reason since the last store write that changed the balance.
    /// </summary>
    int[] m_nCoinMemory = null;
    float m_fRefreshDelayTimer;

    cShuffleBag<float> m_AddCoinPitchBag = null;
    cShuffleBag<float> m_HitCoinPitchBag = null;

    public void OnAwake()
    {
        cMasterManager.GetInstance().m_GameManager.m_CoinsDisplay = this;
        int reasonCount = (int)eCoinReason.COUNT;
        m_nCoinMemory = new int[reasonCount];
        ResetCoinMemory();

        // The reason count is only the builder's starting capacity, and the builder grows as
        // labels are appended.
        m_StringBuilder = new StringBuilder(reasonCount);

        if (m_AddCoinPitchBag == null)
        {
            m_AddCoinPitchBag = new cShuffleBag<float>();

            // Steps of 0.015 give seven pitches, from 1.95 to 2.04, because the next step of 2.055
            // is past the limit.
            for (float i = 1.95f; i <= 2.05f; i += 0.015f)
            {
                m_AddCoinPitchBag.Add(i);
            }
        }
        if (m_HitCoinPitchBag == null)
        {
            m_HitCoinPitchBag = new cShuffleBag<float>();

            // Gives seven pitches, from 0.95 to 1.04, an octave below the add-coin pitches.
            for (float i = 0.95f; i <= 1.05f; i += 0.015f)
            {
                m_HitCoinPitchBag.Add(i);
            }
        }
    }

    void OnEnable()
    {
        m_bIsChanging = false;
        m_fTimer = 0f;
        RefreshDisplayCount();
    }

    void OnDisable()
    {
        // Release any delayed coins
        m_nActualValue += m_nDelayedValue;
        m_nDelayedValue = 0;

        // Stop particles
        m_CoinCollectAnim.ResetAll();
    }

    void Update()
    {
        if (m_bIsChanging)
        {
            m_fTimer = Mathf.Max(0f, m_fTimer - Time.deltaTime);
            float progress = 1f - (m_fTimer / m_fChangeTime);
            float animProgress = m_ChangeCurve.Evaluate(progress);
            // Lerp clamps its factor, so a curve overshoot cannot push the number past either end.
            m_fAnimValue = Mathf.Lerp(m_nPreviousValue, m_nActualValue, animProgress);

            // Only the whole part of the animated number is shown.
            m_ValueText.SetText("{0}", Mathf.FloorToInt(m_fAnimValue));

            // Chnage has finished
            if (progress >= 1f)
            {
                m_bIsChanging = false;
            }
        }

        if (m_fRefreshDelayTimer > 0f)
        {
            m_fRefreshDelayTimer -= Time.deltaTime;

            // A one-shot: RefreshDisplayCount runs on the frame the delay runs out, and not again
            // until the delay is set anew.
            if (m_fRefreshDelayTimer <= 0f)
            {
                RefreshDisplayCount();
            }
        }
    }

    public void SetValue(int newValue)
    {
        // The shown value never goes below zero.
        newValue = Mathf.Max(0, newValue);

        if (newValue != m_nActualValue)
        {
            // A change made during an animation starts from the number on screen, so the text does
            // not jump. For example, if 100→200 is halfway at 150 and 300 arrives, it then counts
            // 150→300.
            m_nPreviousValue = m_bIsChanging ? Mathf.FloorToInt(m_fAnimValue) : m_nActualValue;
            m_nActualValue = newValue;
            m_bIsChanging = true;
            m_fTimer = m_fChangeTime;
        }
    }

    public void SetInstantly(int amount)
    {
        // Shows the amount at once, without the count-up.
        m_nActualValue = amount;
        m_ValueText.SetText("{0}", m_nActualValue);
    }

    public void AddCoin(int nAmount = 1, bool bInstantly = false)
    {
        int newValue = m_nActualValue + nAmount;

        // Single coins, such as one per arriving particle, snap straight to the new value, while
        // larger amounts count up.
        if (nAmount == 1 || bInstantly)
        {
            SetInstantly(newValue);
        }
        else
        {
            SetValue(newValue);
        }

        // A zero amount neither spins nor plays a sound. A negative amount spins without a sound.
        if (nAmount != 0)
        {
            m_CoinSpin.Spin();
        }

        if (nAmount > 0)
        {
            cAudioManager.GetInstance().TryPlaySound(cAudioManager.eSound.HIT_COIN, null, true, true, m_AddCoinPitchBag.GetNext());
        }
    }

    public void RemoveCoinsForPurchase(int nAmount)
    {
        if (nAmount == 0) { return; }

        // Changes only the display. The store balance changes on the next SaveToSoomla, which this
        // purchase reason labels.
        int newValue = m_nActualValue - nAmount;

        // Instant (If removing 1)
        if (nAmount == 1)
        {
            SetInstantly(newValue);
        }
        else
        {
            SetValue(newValue);
        }

        // Spin
        m_CoinSpin.Spin();

        // Reason
        AddCoinMemory(eCoinReason.ITEM_PURCHASED, nAmount);
    }

    public Vector3 GetTargetWorldPosition()
    {
        return m_3DTargetObject.position;
    }

    public Vector3 GetTarget3DAnchorPosition()
    {
        if (m_TargetRectTransform == null)
        {
            m_TargetRectTransform = m_3DTargetObject.GetComponent<RectTransform>();
        }

        return m_TargetRectTransform.anchoredPosition3D;
    }

    public void CollectCoinInGame()
    {
        // Counted but neither shown nor saved until ReleaseDelayedCoins or SaveToSoomla picks it
        // up.
        m_nDelayedValue++;

        // Reason
        AddCoinMemory(eCoinReason.INGAME_COIN_HIT, 1);

        // Animation
        m_CoinCollectAnim.PlayAnimation();

        // Stat
        cMasterManager.GetInstance().m_SaveDataStats.IncreaseTempStat(cSaveDataComponent_Stats.eStats.COINS_COLLECTED_PER_RUN, 1);
    }

    public void CollectCoinVideoReward(int nAmount)
    {
        // Reason
        AddCoinMemory(eCoinReason.FREE_COIN_VIDEO_AD, nAmount);

        m_nDelayedValue += nAmount;

        // Animation
        m_CoinCollectAnim.PlayAnimation(Mathf.Clamp(nAmount, 0, 10));

        SaveToSoomla();
    }

    public void CollectTutorialCompleteReward(Transform sourceTrans)
    {
        int nAmount = cMasterManager.GetInstance().m_TweakablesManager.m_nTutorialCompleteCoins;

        // Reason
        AddCoinMemory(eCoinReason.TUTORIAL_COMPLETE, nAmount);

        m_nDelayedValue += nAmount;

        // The particles start from the given source, and the null end keeps the current target.
        // The originals are restored right after playing, since the particles have already
        // received their transforms.
        m_CoinCollectAnim.SetTargetTransforms(sourceTrans, null);

        int clampedAmount = Mathf.Clamp(nAmount, 0, 12);
        m_CoinCollectAnim.PlayAnimation(clampedAmount);
        m_CoinCollectAnim.RestoreOriginalTargetTransforms();

        SaveToSoomla();

        // The tutorial completion state is set once the whole coin burst should have landed.
        cMasterManager.GetInstance().m_GameManager.Invoke("SetBaseballTutorialCompleteState", m_CoinCollectAnim.GetTotalDuration(clampedAmount));
    }

    public void CollectRateGameReward()
    {
        int nAmount = cMasterManager.GetInstance().m_TweakablesManager.m_RateMeRewardAmount;

        // Reason
        AddCoinMemory(eCoinReason.RATE_GAME_REWARD, nAmount);

        m_nDelayedValue += nAmount;

        // Animation
        m_CoinCollectAnim.PlayAnimation(Mathf.Clamp(nAmount, 0, 12));

        SaveToSoomla();
    }

    public void ReleaseDelayedCoins()
    {
        if (m_nDelayedValue != 0)
        {
            // Splits the delayed coins across the particles still in flight. For example, 10
            // delayed with 4 active adds 2 and leaves 8. With one particle or none left,
            // everything remaining is added. When fewer coins remain than particles, the share is
            // 0 and nothing changes.
            int particleCount = m_CoinCollectAnim.GetActiveParticleCount();

            if (particleCount > 1)
            {
                int amount = m_nDelayedValue / particleCount;
                AddCoin(amount);

                m_nDelayedValue -= amount;
            }
            else
            {
                AddCoin(m_nDelayedValue);

                m_nDelayedValue = 0;
            }
        }
    }

    public int GetActualValue()
    {
        return m_nActualValue;
    }

    public void SaveToSoomla()
    {
        // The saved balance includes coins still in flight, so they are kept even if the display
        // is hidden before they land.
        SetSoomlaBalance(m_nActualValue + m_nDelayedValue);
    }

    public void SetSoomlaBalance(int nTargetBalance)
    {
        int nItemBalance = cMasterManager.GetInstance().m_StoreManager.GetItemBalance("currency_coins");

        // For example, a store balance of 100 and a target of 130 gives 30 coins. A target of 80
        // takes 20.
        int diff = nTargetBalance - nItemBalance;

        // No deal
        if (diff == 0)
        {
            return;
        }

        // More coins were earned
        if (diff > 0)
        {
            cMasterManager.GetInstance().m_StoreManager.GiveItemForFree("currency_coins", diff, GetCoinMemoryReasons(), false);
        }
        // More coins were removed
        else if (diff < 0)
        {
            cMasterManager.GetInstance().m_StoreManager.TakeItem("currency_coins", Mathf.Abs(diff), GetCoinMemoryReasons());
        }

        // Reached only when the balance changed. With no difference, the reasons stay and are
        // reported with the next write.
        ResetCoinMemory();
    }

    public void RefreshDisplayCount()
    {
        m_nActualValue = cMasterManager.GetInstance().m_StoreManager.GetItemBalance("currency_coins");
        // Coins still in flight are subtracted so they are not counted again when they arrive.
        m_nActualValue -= m_nDelayedValue;

        m_ValueText.SetText("{0}", m_nActualValue);
    }

    // Delays for roughly time to update - Mainly for game over screen
    public void RefreshDisplayCountAfterDelay(float fDelay)
    {
        // Update runs the refresh once this delay has run out.
        m_fRefreshDelayTimer = fDelay;
    }

    void AddCoinMemory(eCoinReason reason, int nAmount)
    {
        m_nCoinMemory[(int)reason] += nAmount;
    }

    void ResetCoinMemory()
    {
        int reasonCount = m_nCoinMemory.Length;

        for (int i = 0; i < reasonCount; ++i)
        {
            m_nCoinMemory[i] = 0;
        }
    }

    string GetCoinMemoryReasons()
    {
        m_StringBuilder.Clear();

        // Only NONE reaches the default case, because COUNT is the array's length and never an
        // index. Its sum only decides whether "Unknown" is added.
        int otherCount = 0;
        int reasonCount = m_nCoinMemory.Length;

        for (int i = 0; i < reasonCount; ++i)
        {
            switch ((eCoinReason)i)
            {
                case eCoinReason.INGAME_COIN_HIT:
                    if (m_nCoinMemory[i] != 0)
                    {
                        // Each label ends in ", ", for example "In-game coins collected, Coins
                        // spent on items, ".
                        m_StringBuilder.Append("In-game coins collected, ");
                    }
                    break;
                case eCoinReason.FREE_COIN_VIDEO_AD:
                    if (m_nCoinMemory[i] != 0)
                    {
                        m_StringBuilder.Append("Coins Video Ad Reward, ");
                    }
                    break;
                case eCoinReason.ITEM_PURCHASED:
                    if (m_nCoinMemory[i] != 0)
                    {
                        m_StringBuilder.Append("Coins spent on items, ");
                    }
                    break;
                case eCoinReason.TUTORIAL_COMPLETE:
                    if (m_nCoinMemory[i] != 0)
                    {
                        m_StringBuilder.Append("Completed the tutorial, ");
                    }
                    break;
                case eCoinReason.RATE_GAME_REWARD:
                    if (m_nCoinMemory[i] != 0)
                    {
                        m_StringBuilder.Append("Rate Me Reward, ");
                    }
                    break;
                case eCoinReason.DEV_CHEAT:
                    if (m_nCoinMemory[i] != 0)
                    {
                        m_StringBuilder.Append("Dev cheat, ");
                    }
                    break;
                default:
                    otherCount += m_nCoinMemory[i];
                    break;
            }
        }

        if (otherCount != 0)
        {
            m_StringBuilder.Append("Unknown");
        }

        return m_StringBuilder.ToString();
    }

    // DEV ONLY
    public void CheatCoins(int nAmount)
    {
        Debug.LogWarning("[cCoinDisplay] (CheatCoins) This should not be called in a release build! Cheater!");
    }

    public void PlayCoinHitSfx()
    {
        // Hit pitches sit around 1.0, while AddCoin's are around 2.0.
        cAudioManager.GetInstance().TryPlaySound(cAudioManager.eSound.HIT_COIN, null, true, true, m_HitCoinPitchBag.GetNext());
    }
}
