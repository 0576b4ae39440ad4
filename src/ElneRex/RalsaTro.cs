using UnityEngine;

namespace ElneRex
{
    /// <summary>
    /// The bridge to the device: native alerts and the share sheet, screen recording, the app
    /// version and the network state. It must sit on a GameObject named "RalsaTro", because native
    /// code sends its answers to that object by name.
    /// </summary>
    public class RalsaTro : MonoBehaviour
    {
        public enum eNativeMessageType
        {
            NATIVE_MESSAGE_STANDARD,
        }

        public enum eOnlineStatus
        {
            ONLINE_STATUS_OFFLINE,
            ONLINE_STATUS_WIFI,
            ONLINE_STATUS_3G,
        }

        private static RalsaTro m_Instance = null;

        /// <summary>
        /// The build's Perforce changelist, written into the scene by the build.
        /// </summary>
        public string m_P4Version = string.Empty;

        private bool m_bNativeDialogShowing = false;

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

        public static RalsaTro GetInstance()
        {
            return m_Instance;
        }

        #region Native dialogs

        /// <summary>
        /// A one-button alert. It is modal until its answer comes back through
        /// onNativeAlertCallback.
        /// </summary>
        public void ShowNativeAlert(eNativeMessageType type, string title, string message, string button)
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                m_bNativeDialogShowing = true;
                RalsaTro_AndroidJava.ShowNativeAlert(title, message, button, null);
            }
            else
            {
                Debug.Log("RalsaTro alert: " + title + " - " + message + " [" + button + "]");
            }
        }

        /// <summary>
        /// Sent by the native alert: "0" for the cancel or only button, "1" for the other one.
        /// </summary>
        public void onNativeAlertCallback(string code)
        {
            m_bNativeDialogShowing = false;
            Debug.Log("RalsaTro alert closed with " + code);
        }

        public bool IsShowingNativeDialog()
        {
            return m_bNativeDialogShowing;
        }

        /// <summary>
        /// Opens the system share sheet with a text and an optional PNG image; any part may be
        /// null.
        /// </summary>
        public void ShowShareSheet(string title, string subject, byte[] encodedImage, string url)
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                RalsaTro_AndroidJava.ShowShareSheet(title, subject, encodedImage, url);
            }
            else
            {
                Debug.Log("RalsaTro share: " + title);
            }
        }

        #endregion

        #region ReplayKit

        // ReplayKit is Apple's screen recording; it is not available on Android.
        public bool IsReplayKitAvailable()
        {
            return false;
        }

        public bool IsReplayKitRecording()
        {
            return false;
        }

        public void ReplayKitStartRecording(bool bMicrophoneEnabled)
        {
        }

        public void ReplayKitStopRecording()
        {
        }

        #endregion

        #region Device state

        public string GetBundleVersion()
        {
            return Application.version;
        }

        public string GetP4Version()
        {
            return m_P4Version;
        }

        public eOnlineStatus GetOnlineStatus()
        {
            switch (Application.internetReachability)
            {
                case NetworkReachability.ReachableViaLocalAreaNetwork:
                    return eOnlineStatus.ONLINE_STATUS_WIFI;
                case NetworkReachability.ReachableViaCarrierDataNetwork:
                    return eOnlineStatus.ONLINE_STATUS_3G;
                default:
                    return eOnlineStatus.ONLINE_STATUS_OFFLINE;
            }
        }

        #endregion
    }
}
