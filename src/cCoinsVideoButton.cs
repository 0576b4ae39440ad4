using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// The button is shown only while SetButtonAvailable(true) is in force, the ads popup key exists,
/// the run count has reached the tweakable, and a rewarded video can be shown. These are checked
/// every 3 seconds.
/// </summary>
public class cCoinsVideoButton : MonoBehaviour, ITweakable
{
    public GameObject m_ButtonObject = null;
    UnityEngine.UI.Button m_ButtonComponent;
    Animation m_Animation;

    string m_Location;
    float m_fTimer;

    bool m_bActive = false;
    int m_nNumberOfRunsBetweenVideos;

    void Awake()
    {
        cMasterManager.GetInstance().m_GameManager.m_FreeCoinsVideoAdsButton = this;
        m_Location = cMasterManager.GetInstance().m_VideoAdsManager.GetLocation(cVideoAdsManager.eAdType.FREE_COINS);
        m_ButtonComponent = GetComponentInChildren<Button>(true);
        m_Animation = GetComponent<Animation>();

        RegisterForTweakablesUpdate();
    }

    void OnEnable()
    {
        // Starts hidden on every enable. With the timer at 0, the first check runs on the first
        // active Update.
        m_ButtonComponent.interactable = false;
        m_ButtonObject.SetActive(false);

        m_fTimer = 0f;
        m_bActive = false;
    }

    void Update()
    {
        if (!m_bActive)
        {
            // The object is deactivated only after the animation stops, so the fade-out stays
            // visible.
            if (!m_Animation.isPlaying && m_ButtonObject.activeInHierarchy)
            {
                m_ButtonObject.SetActive(false);
            }

            return;
        }

        m_fTimer -= Time.deltaTime;

        // Every few seconds do a check for an ad
        if (m_fTimer < 0f)
        {
            CheckIfAvailable();

            m_fTimer = 3f;
        }
    }

    void CheckIfAvailable()
    {
        // Dont check if we are playing an animation. This is to prevent flashing
        if (m_Animation.isPlaying) { return; }

        if (!PlayerPrefs.HasKey("prefs_disable_ads_popup_seen")) { return; }

        // Check if runs count is equal to or above tweakable amount
        int nRunsBetweenFreeCoins = PlayerPrefs.GetInt("prefs_runs_between_free_coins");

        if (nRunsBetweenFreeCoins < m_nNumberOfRunsBetweenVideos) { return; }

        // A button faded out while still enabled is not interactable, so it fades in again here.
        if (!m_ButtonObject.activeInHierarchy || !m_ButtonComponent.interactable)
        {
            if (AdFrameworkManager.GetInstance().CanShowRewardedVideo(m_Location))
            {
                m_Animation.Play("Coins_Video_Button_Fade_In");
                m_ButtonObject.SetActive(true);
                m_ButtonComponent.interactable = true;
            }
        }
        else if (m_ButtonObject.activeInHierarchy)
        {
            // Fade out and inactivate
            if (!AdFrameworkManager.GetInstance().CanShowRewardedVideo(m_Location))
            {
                // The object stays active after this fade, and it fades in again once a video
                // can be shown. Update only deactivates it once m_bActive is false.
                m_Animation.Play("Coins_Video_Button_Fade_Out");
                m_ButtonComponent.interactable = false;
            }
        }
    }

    public void SetButtonAvailable(bool bEnabled)
    {
        m_bActive = bEnabled;

        if (!m_bActive)
        {
            m_ButtonComponent.interactable = false;
            // Update hides the object once this fade finishes.
            m_Animation.Play("Coins_Video_Button_Fade_Out");
        }
    }

    #region ITweakable Implementation

    // Register this instance to recieve tweakable data updates
    public void RegisterForTweakablesUpdate()
    {
        cMasterManager.GetInstance().m_TweakablesManager.RegisterForTweakablesUpdate(this);
    }

    // Called after succesfully retrieving new tweakable data from server
    // Typically, this method is called and propagated by cTweakablesManager       
    public void UpdateTweakables()
    {
        m_nNumberOfRunsBetweenVideos = cMasterManager.GetInstance().m_TweakablesManager.m_nNumberOfRunsBetweenFreeCoinsVideo;
    }

    #endregion ITweakable Implementation
}
