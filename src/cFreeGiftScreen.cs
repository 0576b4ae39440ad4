/*
 * Runs the free gift screen as a state machine that advances once per frame. OnEnable resets it to
 * PREPARE and hides the buttons. Update then shows a tap prompt and waits out a short input delay.
 * On a press it plays the opening animation and asks the free gift manager for the currency ID and
 * amount. The screen waits in OPEN_GIFT until OpeningAnimationCompleted moves it on, then grants
 * and animates the reward, and once the animation stops it marks the gift collected and shows the
 * exit buttons. AdvertSeen can grant coins a second time and send the machine back to waiting on
 * the animation.
 */
using UnityEngine;
using I2.Loc;
using Soomla.Store;
using UnityEngine.UI;
using TMPro;
using System.Text;
using ElneRex.Store;

public class cFreeGiftScreen : MonoBehaviour
{
    /// <summary>
    /// Stages run in declaration order except OPEN_GIFT, which only leaves through
    /// OpeningAnimationCompleted, and PRIZE_ANIMIATE, which AdvertSeen re-enters after
    /// PRIZE_DISPLAYED.
    /// </summary>
    public enum eState : int
    {
        PREPARE = 0,
        WAIT_TO_OPEN_GIFT,
        OPEN_GIFT,
        GET_PRIZE,
        DISPLAY_PRIZE,
        PRIZE_DISPLAYED,
        PRIZE_ANIMIATE,
        WAIT_FOR_PLAYER_TO_EXIT_SCREEN,
    };

    // State handler
    private eState m_State = eState.PREPARE;

    [Header("Animation")]
    public Animator m_Animation;
    public ParticleSystem m_GiftOpenEffect;

    /// <summary>
    /// Trigger hashes are computed once so the SetTrigger calls skip string lookups.
    /// </summary>
    private readonly int ANIM_RESET = Animator.StringToHash("Reset");
    private readonly int ANIM_OPEN = Animator.StringToHash("Open");
    private float m_fAnimTimer = 0;

    [Header("Bottom Buttons")]
    public GameObject m_ContinueButtonLeft = null;
    public GameObject m_ContinueButtonCentre = null;
    public GameObject m_DoubleRewardButtons = null;

    // Text for rewarding the player
    [Header("Reward Info Text")]
    public TextMeshProUGUI m_RewardText = null;

    // The item to award, plus a reference to the prize IO
    private string m_SoomlaIDToGive = string.Empty;
    /// <summary>
    /// Filled by GetAndAwardFreeGift when the gift opens; the count drives the grant, the reward
    /// animation and the prize text.
    /// </summary>
    private int m_NumItemsToGive = 0;
    private bool m_bRewardIsKeys = false;

    // Stop instant input
    private const float m_InputDelay = 0.5f;
    /// <summary>
    /// Counts down from m_InputDelay after each enable, so a press at the moment the screen appears
    /// does not open the gift at once.
    /// </summary>
    private float m_InputTimer = 0f;

    // Track if double rewarded player already
    private bool m_bDoubleRewarded = false;

    [Header("Reward Animation Scripts")]
    [SerializeField] cFreeGiftRewardAnimation m_CoinAnimationScr;
    [SerializeField] cFreeGiftRewardAnimation m_KeyAnimationScr;


    private void Awake()
    {
        // Registers this screen on the free gift manager when the object wakes, before any
        // OnEnable.
        cMasterManager.GetInstance().m_FreeGiftManager.m_FreeGiftScreen = this;
    }

    /// <summary>
    /// Runs on every opening of the screen, so each visit restarts from PREPARE with a cleared
    /// reward, hidden bottom buttons and page buttons disabled until the prize has been shown.
    /// </summary>
    private void OnEnable()
    {
        // Ready to open the gift
        m_State = eState.PREPARE;

        // Reset all em
        if (m_Animation != null)
        {
            m_Animation.SetTrigger(ANIM_RESET);
        }

        // Stop effect
        if (m_GiftOpenEffect != null)
        {
            m_GiftOpenEffect.Stop();
        }

        // Disable the page buttons
        cMasterManager.GetInstance().m_UIManager.TryGetPage(cPage.ePage.FREE_GIFT_SCREEN).SetButtonsInteractable(false);

        // Reset variables
        m_bDoubleRewarded = false;
        m_SoomlaIDToGive = string.Empty;
        m_NumItemsToGive = 0;
        if (m_ContinueButtonLeft.activeInHierarchy)
        {
            m_ContinueButtonLeft.SetActive(false);
        }
        if (m_ContinueButtonCentre.activeInHierarchy)
        {
            m_ContinueButtonCentre.SetActive(false);
        }
        if (m_DoubleRewardButtons.activeInHierarchy)
        {
            m_DoubleRewardButtons.SetActive(false);
        }

        // Reset input delay
        m_InputTimer = m_InputDelay;

        // Set the last reward within
        cMasterManager.GetInstance().m_FreeGiftManager.m_nLastRewardAmount = 0;
    }

    private void Update()
    {
        // Let the state machine do some work
        switch (m_State)
        {
            case eState.PREPARE:
                // Change the prize text to informational text
                m_RewardText.gameObject.SetActive(true);
                m_RewardText.SetText(ScriptLocalization.UI_FreeGiftScreen.Tap_To_Open);

                // Wait for player to tap
                m_State = eState.WAIT_TO_OPEN_GIFT;
                break;
            case eState.WAIT_TO_OPEN_GIFT:
                // Millisecond delay use
                m_InputTimer = Mathf.Max(0, m_InputTimer - Time.deltaTime);
                if (m_InputTimer > 0)
                    return;

                // Awaiting the taps...
                if (cMasterManager.GetInstance().m_InputManager.IsPressed())
                {
                    // Open the box
                    if (m_Animation != null)
                    {
                        m_Animation.SetTrigger(ANIM_OPEN);
                    }

                    // Play effect
                    if (m_GiftOpenEffect != null)
                    {
                        m_GiftOpenEffect.Play();
                    }

                    // Remove the informational text
                    if (m_RewardText != null)
                    {
                        m_RewardText.SetText(string.Empty);
                    }

                    // Rewards
                    cMasterManager.GetInstance().m_FreeGiftManager.GetAndAwardFreeGift(out m_SoomlaIDToGive, out m_NumItemsToGive, false);
                    // Only this exact ID selects the key path; any other ID is treated as coins,
                    // and the coin branch grants FatStore.COINS_CURRENCY rather than the returned
                    // ID.
                    m_bRewardIsKeys = m_SoomlaIDToGive == "currency_locker_keys";

                    // Play the SFX
                    cAudioManager.GetInstance().TryPlaySound(cAudioManager.eSound.FREE_GIFT_OPEN);

                    m_State = eState.OPEN_GIFT;
                }
                break;
            // Idles until OpeningAnimationCompleted sets GET_PRIZE.
            case eState.OPEN_GIFT:
                break;
            case eState.GET_PRIZE:
                // Give Player the items
                if (m_bRewardIsKeys)
                {
                    // Play clamps the particle count to the pool size and splits the amount among
                    // them, e.g. 20 with a pool of 7 gives six particles 2 each and the last 8.
                    m_KeyAnimationScr.Play(m_NumItemsToGive);
                }
                else
                {
                    // Give the coins
                    cMasterManager.GetInstance().m_StoreManager.GiveItemForFree(FatStore.COINS_CURRENCY, m_NumItemsToGive, "Free gift prize", false);

                    // Reward display
                    m_CoinAnimationScr.Play(m_NumItemsToGive);
                }

                // Stored on the manager for other code to read; AdvertSeen doubles it when coins
                // are granted again.
                cMasterManager.GetInstance().m_FreeGiftManager.m_nLastRewardAmount = m_NumItemsToGive;
                m_State = eState.DISPLAY_PRIZE;
                break;
            case eState.DISPLAY_PRIZE:
                // Change the text object to show the prize won
                if (m_RewardText != null)
                {
                    StringBuilder sb = new StringBuilder();
                    // Zero or one item picks the singular template and more picks the plural one,
                    // and the [currency] placeholder becomes the matching key or gem word.
                    if (m_NumItemsToGive <= 1)
                    {
                        sb.Append(ScriptLocalization.UI_FreeGiftScreen.RewardKey);
                        if (m_bRewardIsKeys)
                        {
                            sb.Replace("[currency]", ScriptLocalization.UI_Currency.LockerKey);
                        }
                        else
                        {
                            sb.Replace("[currency]", ScriptLocalization.UI_Currency.Gem);
                        }
                    }
                    else
                    {
                        sb.Append(ScriptLocalization.UI_FreeGiftScreen.RewardKeys);
                        if (m_bRewardIsKeys)
                        {
                            sb.Replace("[currency]", ScriptLocalization.UI_Currency.LockerKeys);
                        }
                        else
                        {
                            sb.Replace("[currency]", ScriptLocalization.UI_Currency.Gems);
                        }
                    }

                    // The count goes in as SetText's numeric argument so the template can embed
                    // it.
                    m_RewardText.SetText(sb.ToString(), m_NumItemsToGive);
                    m_RewardText.gameObject.SetActive(true);
                }
                m_State = eState.PRIZE_ANIMIATE;
                break;
            case eState.PRIZE_ANIMIATE:
                // Play sets the animation's state synchronously, so IsPlaying is already true on
                // the first frame here and the wait cannot end before the particles have flown.
                if (m_bRewardIsKeys && !m_KeyAnimationScr.IsPlaying())
                {
                    m_State = eState.PRIZE_DISPLAYED;
                }
                else if (!m_bRewardIsKeys && !m_CoinAnimationScr.IsPlaying())
                {
                    m_State = eState.PRIZE_DISPLAYED;
                }
                break;
            case eState.PRIZE_DISPLAYED:
                // The gift was already recorded before the doubled reward's animation.
                if (!m_bDoubleRewarded)
                    cMasterManager.GetInstance().m_FreeGiftManager.MarkGiftAsCollected();
                // Page buttons disabled in OnEnable come back once the reward animation has
                // finished.
                cMasterManager.GetInstance().m_UIManager.TryGetPage(cPage.ePage.FREE_GIFT_SCREEN).SetButtonsInteractable(true);
                // Key rewards show only the centre continue button, and each branch saves its
                // display to Soomla after the animation has added the reward to it.
                if (m_bRewardIsKeys)
                {
                    m_ContinueButtonCentre.SetActive(true);
                    cMasterManager.GetInstance().m_GameManager.m_LockerKeyMeterDisplay.SaveToSoomla();
                }
                else
                {
                    // Coin doubling is offered once: after a doubled reward just the centre
                    // continue button appears.
                    if (m_bDoubleRewarded)
                    {
                        m_ContinueButtonCentre.SetActive(true);
                    }
                    else
                    {
                        m_ContinueButtonLeft.SetActive(true);
                        m_DoubleRewardButtons.SetActive(true);
                    }
                    cMasterManager.GetInstance().m_GameManager.m_CoinsDisplay.SaveToSoomla();
                }
                m_State = eState.WAIT_FOR_PLAYER_TO_EXIT_SCREEN;
                break;
            case eState.WAIT_FOR_PLAYER_TO_EXIT_SCREEN:
                break;
        }
    }

    /// <summary>
    /// Re-enables the page buttons whatever the result; with bReceiveReward false nothing else
    /// changes. With a reward, coins are granted again for the same count and the coin animation
    /// replays, while a key reward only gets the doubled flag and text.
    /// </summary>
    public void AdvertSeen(bool bReceiveReward)
    {
        cMasterManager.GetInstance().m_UIManager.TryGetPage(cPage.ePage.FREE_GIFT_SCREEN).SetButtonsInteractable(true);

        // Should the player receive the prize?
        if (bReceiveReward)
        {
            // Give Player the doubled items
            if (!m_bRewardIsKeys)
            {
                // Give the item
                cMasterManager.GetInstance().m_StoreManager.GiveItemForFree("currency_coins", m_NumItemsToGive, "Free gift prize (doubled)", false);
                // Doubles the recorded amount to match the second grant of the same count.
                cMasterManager.GetInstance().m_FreeGiftManager.m_nLastRewardAmount *= 2;

                // Reward display
                m_CoinAnimationScr.Play(m_NumItemsToGive);
            }

            // Mark as double rewarded to stop player from seeing ad again
            m_bDoubleRewarded = true;

            // Change text to informative
            if (m_RewardText != null)
            {
                // The doubled-award message replaces the prize text, and the state switch below
                // means DISPLAY_PRIZE does not run again to overwrite it.
                m_RewardText.SetText(ScriptLocalization.UI_FreeGiftScreen.AwardDoubled);
            }

            // Disable any button so player cannot miss the display
            m_DoubleRewardButtons.SetActive(false);
            m_ContinueButtonLeft.SetActive(false);

            // Back into display state limbo
            m_State = eState.PRIZE_ANIMIATE;
        }
    }

    // Player has interacted enough with the GIFT to show the reward
    public void OpeningAnimationCompleted()
    {
        // Sets GET_PRIZE unconditionally, so the next Update grants the prize even if called
        // outside OPEN_GIFT.
        m_State = eState.GET_PRIZE;
    }

    /// <summary>
    /// True once AdvertSeen has granted the doubled reward during this visit; OnEnable clears it.
    /// </summary>
    public bool HasDoubleReward()
    {
        return m_bDoubleRewarded;
    }
}
