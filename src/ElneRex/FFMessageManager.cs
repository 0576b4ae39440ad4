using UnityEngine;
using ElneRex.RemoteData;

namespace ElneRex
{
    /// <summary>
    /// The message that the remote data can push to the player, shown as an interstitial on
    /// ELNEREX_MESSAGE_SCREEN. When it may show is set by the "FF Message" tweakables: runs and
    /// sessions played, views per session, time between views, and whether a payment blocks it.
    /// </summary>
    public class FFMessageManager : MonoBehaviour
    {
        private const string PREFS_SESSIONS = "prefs_ffmessage_sessions";
        private const string PREFS_POST_UPDATE_SESSIONS = "prefs_ffmessage_post_update_sessions";
        private const string PREFS_LAST_VERSION = "prefs_ffmessage_last_version";

        private static FFMessageManager m_Instance = null;

        private bool m_bMessageShowing = false;
        private int m_nViewsThisSession = 0;
        private float m_fLastViewTime = 0f;

        private void Awake()
        {
            m_Instance = this;
            DontDestroyOnLoad(gameObject);
        }

        private void OnDestroy()
        {
            if (m_Instance == this)
                m_Instance = null;
        }

        /// <summary>
        /// Counts this session, and the sessions since the app version changed.
        /// </summary>
        private void Start()
        {
            PlayerPrefs.SetInt(PREFS_SESSIONS, PlayerPrefs.GetInt(PREFS_SESSIONS, 0) + 1);

            string version = Application.version;
            if (PlayerPrefs.GetString(PREFS_LAST_VERSION, string.Empty) != version)
            {
                PlayerPrefs.SetString(PREFS_LAST_VERSION, version);
                PlayerPrefs.SetInt(PREFS_POST_UPDATE_SESSIONS, 0);
            }
            PlayerPrefs.SetInt(PREFS_POST_UPDATE_SESSIONS, PlayerPrefs.GetInt(PREFS_POST_UPDATE_SESSIONS, 0) + 1);
            PlayerPrefs.Save();
        }

        public static FFMessageManager GetInstance()
        {
            return m_Instance;
        }

        /// <summary>
        /// bForce skips the tweakable limits; a message must still be there and not be showing.
        /// </summary>
        public bool CanShowInterstitial(bool bForce)
        {
            if (m_bMessageShowing || !HasMessage())
                return false;

            if (bForce)
                return true;

            cTweakablesManager tweakables = cMasterManager.GetInstance().m_TweakablesManager;

            if (cMasterManager.GetInstance().m_SaveDataStats.GetNumberOfCompletedRuns() < tweakables.m_NumberOfRunsBeforeFFMessage)
                return false;

            if (PlayerPrefs.GetInt(PREFS_SESSIONS, 0) < tweakables.m_NumberOfSessionsBeforeFFMessage)
                return false;

            if (PlayerPrefs.GetInt(PREFS_POST_UPDATE_SESSIONS, 0) < tweakables.m_NumberOfPostUpdateSessionsBeforeFFMessage)
                return false;

            if (tweakables.m_AdPaymentBlocksFFMessage && HasPaidToRemoveAdverts())
                return false;

            // A negative views-per-session allows any number of views.
            if (tweakables.m_FFMessageViewsPerSession >= 0 && m_nViewsThisSession >= tweakables.m_FFMessageViewsPerSession)
                return false;

            if (m_nViewsThisSession > 0 && Time.realtimeSinceStartup - m_fLastViewTime < tweakables.m_FFMessageTimeBetweenViews)
                return false;

            return true;
        }

        /// <summary>
        /// Opens the message page if the message may show now. Interstitial adverts are held back
        /// for a while after it.
        /// </summary>
        public void ShowInterstitial(bool bForce)
        {
            if (!CanShowInterstitial(bForce))
                return;

            m_bMessageShowing = true;
            m_nViewsThisSession++;
            m_fLastViewTime = Time.realtimeSinceStartup;

            int blockTime = cMasterManager.GetInstance().m_TweakablesManager.m_FFMessageBlockInterstitialTime;
            if (AdFrameworkInterface.GetInstance().GetInterstitialBlockTime() < blockTime)
            {
                AdFrameworkInterface.GetInstance().SetInterstitialBlockTime(blockTime);
            }

            cMasterManager.GetInstance().m_UIManager.ShowPage(cPage.ePage.ELNEREX_MESSAGE_SCREEN);
        }

        /// <summary>
        /// Called by the message page's buttons; the time between views counts from here.
        /// </summary>
        public void MessageClosed()
        {
            m_bMessageShowing = false;
            m_fLastViewTime = Time.realtimeSinceStartup;
        }

        /// <summary>
        /// bNativeDialog true asks whether a native modal dialog of RalsaTro is up (UI buttons then
        /// do nothing; the message page's own buttons must still work, so it is left out). False
        /// asks whether the message is showing.
        /// </summary>
        public bool IsBusy(bool bNativeDialog)
        {
            if (bNativeDialog)
                return RalsaTro.GetInstance().IsShowingNativeDialog();

            return m_bMessageShowing;
        }

        private bool HasMessage()
        {
            cRemoteDataManager remoteDataManager = cRemoteDataManager.GetInstance();
            if (remoteDataManager == null)
                return false;

            string title, message, url;
            remoteDataManager.GetFFMessageContents(out title, out message, out url);
            return (!string.IsNullOrEmpty(title) || !string.IsNullOrEmpty(message)) && !remoteDataManager.IsFFMessageShown();
        }

        private bool HasPaidToRemoveAdverts()
        {
            return cMasterManager.GetInstance().m_SaveDataPlayer.GetSaveData().GetPlayerSetting(cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_DISABLED_ADVERTS)
                || cMasterManager.GetInstance().m_StoreManager.GetItemBalance("remove_adverts_01") > 0;
        }
    }
}
