/*
 * Shows a sign-in or sign-out label depending on whether the native social agent reports a
 * logged-in user. It checks on enable, then every m_RefreshDelay seconds of scaled time.
 */
using ElneRex.FFSocial;
using I2.Loc;
using TMPro;
using UnityEngine;

namespace ElneRex.UI
{
    public class cNativeServiceSigninButtonTextToggle : MonoBehaviour
    {
        public TextMeshProUGUI m_Text;
        public bool m_UseTranslation;
        public string m_SignInText = "Sign In";
        public string m_SignOutText = "Sign Out";
        /// <summary>
        /// Seconds between rechecks. With the default of 1 and frames of 0.3 seconds, the timer
        /// reads 0.3, 0.6, 0.9 and then 1.2, so the fourth frame refreshes.
        /// </summary>
        public float m_RefreshDelay = 1f;
        private float m_Timer;

        private void Awake()
        {
            if (m_Text == null) {
                m_Text = GetComponent<TextMeshProUGUI>();
            }
        }

        void OnEnable()
        {
            Refresh();
        }

        void Update()
        {
            m_Timer += Time.deltaTime;
            if (m_Timer >= m_RefreshDelay)
            {
                // The timer resets to zero rather than subtracting the delay, so any overshoot
                // past the delay is dropped.
                m_Timer = 0;
                Refresh();
            }
        }

        void Refresh()
        {
            if (m_Text == null)
            {
                return;
            }

            if (cNativeSocial.Agent.IsLoggedIn())
            {
                // When set, the two strings are used as localization term keys rather than as the
                // shown text.
                if (m_UseTranslation)
                {
                    m_Text.text = LocalizationManager.GetTermTranslation(m_SignOutText);
                }
                else
                {
                    m_Text.text = m_SignOutText;
                }
            }
            else
            {
                if (m_UseTranslation)
                {
                    m_Text.text = LocalizationManager.GetTermTranslation(m_SignInText);
                }
                else
                {
                    m_Text.text = m_SignInText;
                }
            }            
        }
    }
}
