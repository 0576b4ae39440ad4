/*
 * Rewrites one TextMeshPro label according to its eText kind. Settings show On, Off or NA, the
 * level is zero-padded, and ad rewards come from the ad framework. Awake caches the label and can
 * register it with the UI manager, and Start caches the game manager and player save data. After
 * that, Update rewrites the text every frame while enabled, and pages call it directly when shown.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using TMPro;

public class cTextUpdater : MonoBehaviour
{
    // Keep in sync with controller asset
    public enum eText
    {
        NOT_SET,
        SETTINGS_MUSIC,
        SETTINGS_REPLAYKIT,
        SETTINGS_SFX,
        CURRENT_LEVEL,
        FREE_COINS_VIDEO_AD_REWARD,
        DISABLE_ADS_TIME,
        COUNT,
    }

    public eText m_TextType;
    TextMeshProUGUI m_Text;

    // Caching
    cGameManager m_GameManager;
    cSaveDataComponent_Player m_PlayerSaveData;

    public bool m_bAccesFromManager;
    public bool m_bRefreshOnPageTransition;
    /// <summary>
    /// Start copies this into enabled. False stops Unity's per-frame Update, while direct calls
    /// from a page still work.
    /// </summary>
    public bool m_bUpdateEnabled = true;

    void Awake()
    {
        m_Text = GetComponent<TextMeshProUGUI>();

        if(m_TextType == eText.NOT_SET)
        {
            Debug.LogError("Text type not set!" + gameObject.name, gameObject);
            // A NOT_SET label is logged and not registered, and Update has no case for it, so its
            // text stays as authored.
            return;
        }

        if(m_bAccesFromManager)
        {
            cMasterManager.GetInstance().m_UIManager.RegisterText(m_TextType, this);
        }

    }

    void Start()
    {
        m_GameManager = cMasterManager.GetInstance().m_GameManager;
        m_PlayerSaveData = cMasterManager.GetInstance().m_SaveDataPlayer;
        enabled = m_bUpdateEnabled;

        if(m_bRefreshOnPageTransition)
        {
            // Fills the text once at startup, before any page transition has refreshed it.
            Update();
        }
    }

    /// <summary>
    /// Until Start has cached the managers, calls here (including one from a page's Show) leave the
    /// text unchanged.
    /// </summary>
    public void Update()
    {
        // Validate references
        if (m_Text == null || m_GameManager == null || m_PlayerSaveData == null)
        {
            return;
        }

        // Check how the text needs to be updated
        switch (m_TextType)
        {
            case eText.SETTINGS_MUSIC:
                {
                    // Update text to Off if player setting is true,
                    // true means audio disabled
                    if (m_PlayerSaveData.GetSaveData().GetPlayerSetting(cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_DISBLED_AUDIO))
                    {
                        m_Text.SetText(ScriptLocalization.UI_General.Off);
                    }
                    else
                    {
                        m_Text.SetText(ScriptLocalization.UI_General.On);
                    }
                    break;
                }
            case eText.SETTINGS_SFX:
                {
                    // Update text to Off if player setting is true,
                    // true means audio disabled
                    if (m_PlayerSaveData.GetSaveData().GetPlayerSetting(cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_DISBLED_SFX))
                    {
                        m_Text.SetText(ScriptLocalization.UI_General.Off);
                    }
                    else
                    {
                        m_Text.SetText(ScriptLocalization.UI_General.On);
                    }
                    break;
                }
            case eText.SETTINGS_REPLAYKIT:
                // Availability is checked first, so a device without ReplayKit shows NA whatever
                // the saved setting is.
                if (!ElneRex.RalsaTro.GetInstance().IsReplayKitAvailable())
                {
                    m_Text.text = ScriptLocalization.UI_General.NA;
                }
                else if (m_PlayerSaveData.GetSaveData().GetPlayerSetting(cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_ENABLED_REPLAYKIT))
                {
                    m_Text.text = ScriptLocalization.UI_General.On;
                }
                else
                {
                    m_Text.text = ScriptLocalization.UI_General.Off;
                }
                break;
            case eText.CURRENT_LEVEL:
                {
                    int iLevel = m_GameManager.m_RunData.m_nLevel;

                    // Add leading zero
                    string sLevel = (iLevel >= 10) ? iLevel.ToString() : "0" + iLevel.ToString();

                    // Levels below 10 get one leading zero: 7 becomes "07", while 12 stays "12".
                    m_Text.SetText(sLevel);

                    break;
                }
            case eText.FREE_COINS_VIDEO_AD_REWARD:
                {
                    // The free-coins ad location from the video ads manager selects the reward the
                    // ad network reports; a reward of 50 gives "+50".
                    string location = cMasterManager.GetInstance().m_VideoAdsManager.GetLocation(cVideoAdsManager.eAdType.FREE_COINS);
                    int reward = AdFrameworkManager.GetInstance().m_AdNetworkInterface.GetRewardValueForLocation(location);
                    m_Text.SetText("+{0}", reward);
                    break;
                }
            case eText.DISABLE_ADS_TIME:
                {
                    // Get new reward amounts for bobs and update text to the new amount
                    string currency = cMasterManager.GetInstance().m_VideoAdsManager.GetCurrency(cVideoAdsManager.eAdType.DISABLE_ADS);
                    // The localized description acts as a format string, with the reward as its
                    // argument.
                    int reward = AdFrameworkManager.GetInstance().m_AdNetworkInterface.GetRewardForNonPremiumCurrency(currency);
                    m_Text.SetText(ScriptLocalization.UI_Adverts.DisableAdsDescription, reward);
                    break;
                }
        }

    }

    /// <summary>
    /// Sets any text, bypassing the eText switch; an enabled updater whose kind has a case
    /// overwrites it on the next frame.
    /// </summary>
    public void UpdateText(string text)
    {
        m_Text.SetText(text);
    }
}
