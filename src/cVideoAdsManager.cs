/*
 * Runs one rewarded video at a time through AdFrameworkManager and turns its outcome into rewards.
 * AttemptToWatchVideo records the ad type, success state and controlling page, then asks the
 * framework to show the video using that type's location and currency. It also hides the calling
 * page behind a loading screen and enables this component. Update then polls every frame until the
 * framework is no longer active, reads the reward for the currency, and either grants it by type
 * or restores the UI on failure, then disables itself. m_ViewAttempted and the enabled flag
 * together mark a video in progress.
 */
using System.Collections.Generic;
using UnityEngine;
using ElneRex;

public class cVideoAdsManager : MonoBehaviour
{
    public enum eAdType
    {
        NONE,
        DISABLE_ADS,
        CONTINUE_GAME,
        FREE_GIFT_DOUBLE_REWARD,
        LOCKERS,
        FREE_COINS,
    }

    /// <summary>
    /// Holds the analytics location and the reward currency name for one ad type; both are passed
    /// to the framework and to logging.
    /// </summary>
    struct sAdsData
    {
        public string m_Location;
        public string m_Currency;

        public sAdsData(string location, string currency)
        {
            m_Location = location;
            m_Currency = currency;
        }
    }

    /// <summary>
    /// True from a successful show request until Update handles the result. It blocks new attempts
    /// and makes IsBusy report true.
    /// </summary>
    bool m_ViewAttempted = false;
    /// <summary>
    /// Game state started after a rewarded view; NONE leaves the state unchanged.
    /// </summary>
    cGameManager.eState m_OnSuccessState;
    eAdType m_CurrentAdType;
    /// <summary>
    /// Page hidden while the video plays and shown again on failure; NOT_SET means no page is
    /// involved.
    /// </summary>
    cPage.ePage m_ControllingPage;

    /// <summary>
    /// Every eAdType value has an entry, so lookups by any listed type find data.
    /// </summary>
    Dictionary<eAdType, sAdsData> m_AdsData = new Dictionary<eAdType, sAdsData>
    {
        { eAdType.NONE,                     new sAdsData(string.Empty, string.Empty) },
        { eAdType.DISABLE_ADS,              new sAdsData("AdsPopup", "DisableAds") },
        { eAdType.CONTINUE_GAME,            new sAdsData("ContinueGame", "ContinueGame") },
        { eAdType.FREE_GIFT_DOUBLE_REWARD,  new sAdsData("FreeGiftDoubleReward", "FreeGiftDoubleReward") },
        { eAdType.LOCKERS,                  new sAdsData("Lockers", "Lockers") },
        { eAdType.FREE_COINS,               new sAdsData("FreeCoins", "FreeCoins") },
    };

	// Use this for initialization
    void Awake()
    {
        cMasterManager.GetInstance().m_VideoAdsManager = this;
		
		// Disabled so Update does not poll before a video has been requested.
		enabled = false;

        AdFrameworkManager.AdvertsHaveAudio += AdvertsHaveAudio;
	}

    void OnDestroy()
    {
        // Unsubscribes from the static event so it does not call back into a destroyed component.
        AdFrameworkManager.AdvertsHaveAudio -= AdvertsHaveAudio;
    }

    public bool IsBusy()
    {
        return AdFrameworkManager.GetInstance().IsActive() || m_ViewAttempted;
    }
	
	// Update is called once per frame
	void Update ()
	{
	    // The framework going inactive after an attempt means the video has closed, so the result
	    // can be read.
	    if (!AdFrameworkManager.GetInstance().IsActive() && m_ViewAttempted)
	    {
	        cMasterManager.GetInstance().m_UIManager.HidePage(cPage.ePage.VIDEO_LOADING_SCREEN);

            int reward = AdFrameworkManager.GetInstance().GetLastReward(m_AdsData[m_CurrentAdType].m_Currency);

            // A positive reward for this type's currency counts as a completed view; zero or less
            // takes the failure path.
            if (reward > 0)
            {
                switch (m_CurrentAdType)
                {
                    case eAdType.DISABLE_ADS:
                        {
                            // The reward is multiplied by 60 before it is passed on, e.g. a reward
                            // of 5 sets 300.
                            AdFrameworkInterface.GetInstance().SetInterstitialBlockTime(reward * 60);
                            cAnalyticsManager.GetInstance().LogAdvertRemovalScreen(cAnalyticsManager.eAdvertRemoval.Video);
                        }
                        break;
                    case eAdType.FREE_COINS:
                        {
                            cMasterManager.GetInstance().m_GameManager.m_CoinsDisplay.CollectCoinVideoReward(reward);
                            // Resets the stored run counter for free-coin videos so counting
                            // starts again from zero.
                            PlayerPrefs.SetInt("prefs_runs_between_free_coins", 0);
                        }
                        break;
                    case eAdType.CONTINUE_GAME:
                        {
                            cMasterManager.GetInstance().m_GameManager.ContinueForAds();
                        }
                        break;

                    case eAdType.LOCKERS:
                        {
                            cMasterManager.GetInstance().m_LockerManager.AdvertSeen(true);
                        }
                        break;
                    case eAdType.FREE_GIFT_DOUBLE_REWARD:
                        {
                            cMasterManager.GetInstance().m_FreeGiftManager.m_FreeGiftScreen.AdvertSeen(true);
                        }
                        break;
                }

                cAnalyticsManager.GetInstance().LogVideoWatched(m_AdsData[m_CurrentAdType].m_Location);

                // The success state is started only after the reward has been granted.
                if (m_OnSuccessState != cGameManager.eState.NONE)
                {
                    cMasterManager.GetInstance().m_GameManager.StartState(m_OnSuccessState, false);
                }
            }
            else
            {
                cAnalyticsManager.GetInstance().LogVideoNotComplete(m_AdsData[m_CurrentAdType].m_Location);
                // Undoes the hiding done in AttemptToWatchVideo, including the coin screen for
                // free-coin videos.
                if (m_ControllingPage != cPage.ePage.NOT_SET)
                {
                    cMasterManager.GetInstance().m_UIManager.ShowPage(m_ControllingPage);

                    if (m_CurrentAdType == eAdType.FREE_COINS)
                    {
                        cMasterManager.GetInstance().m_UIManager.ShowPage(cPage.ePage.COIN_SCREEN); 
                    }
                }

                // Lockers and the free gift screen are told the view failed so they can leave
                // their waiting state.
                if (m_CurrentAdType == eAdType.LOCKERS)
                {
                    cMasterManager.GetInstance().m_LockerManager.AdvertSeen(false);
                }
                else if (m_CurrentAdType == eAdType.FREE_GIFT_DOUBLE_REWARD)
                {
                    cMasterManager.GetInstance().m_FreeGiftManager.m_FreeGiftScreen.AdvertSeen(false);
                }
            }

            // Clearing the flag and disabling the component ends polling and allows a new attempt.
            m_ViewAttempted = false;
            enabled = false;
        }
	}

    public void AttemptToWatchVideo(eAdType type, cGameManager.eState onSuccessState, cPage.ePage controllingPage)
    {
        // Ignored while a video is active or an attempt is still pending.
        if (!AdFrameworkManager.GetInstance().IsActive() && !m_ViewAttempted)
        {
            m_CurrentAdType = type;
            m_OnSuccessState = onSuccessState;
            m_ControllingPage = controllingPage;
            // The framework reports whether the video started; only then does the component wait
            // for a result.
            m_ViewAttempted = AdFrameworkManager.GetInstance().ShowRewardedVideo(m_AdsData[type].m_Location, m_AdsData[type].m_Currency);

            if (m_ViewAttempted)
            {
                cMasterManager.GetInstance().m_UIManager.ShowPage(cPage.ePage.VIDEO_LOADING_SCREEN);
                
                if (m_ControllingPage != cPage.ePage.NOT_SET)
                {
                    cMasterManager.GetInstance().m_UIManager.HidePage(m_ControllingPage);

                    if (type == eAdType.FREE_COINS)
                    {
                        cMasterManager.GetInstance().m_UIManager.HidePage(cPage.ePage.COIN_SCREEN);
                    }
                }
				
				enabled = true;
            }
            else
            {
                cMasterManager.GetInstance().m_AnalyticsManager.LogVideoUnavailable(m_AdsData[type].m_Location);
                // Shows a localized alert about the unavailable video. Screens that were waiting
                // on a video are then released.
                RalsaTro.GetInstance().ShowNativeAlert(RalsaTro.eNativeMessageType.NATIVE_MESSAGE_STANDARD, I2.Loc.ScriptLocalization.UI_Video.UnavailableTitle, I2.Loc.ScriptLocalization.UI_Video.UnavailableDescription, I2.Loc.ScriptLocalization.UI_General.OKButton);
                
                if (cMasterManager.GetInstance().m_UIManager.IsPageActive(cPage.ePage.LOCKER_SCREEN))
                {
                    cMasterManager.GetInstance().m_LockerManager.AdvertSeen(false);
                }

                if (cMasterManager.GetInstance().m_UIManager.IsPageActive(cPage.ePage.FREE_GIFT_SCREEN))
                {
                    cMasterManager.GetInstance().m_UIManager.TryGetPage(cPage.ePage.FREE_GIFT_SCREEN).SetButtonsInteractable(true);
                }
				
				// Stays disabled because no result will arrive.
				enabled = false;
            }
        }
    }

    void AdvertsHaveAudio(bool bHaveAudio)
    {
        // Hides the loading screen once the framework reports that adverts have audio.
        if (bHaveAudio)
        {
            cMasterManager.GetInstance().m_UIManager.HidePage(cPage.ePage.VIDEO_LOADING_SCREEN);
        }
    }

    public string GetLocation(eAdType type)
    {
        return m_AdsData[type].m_Location;
    }

    public string GetCurrency(eAdType type)
    {
        return m_AdsData[type].m_Currency;
    }
}
