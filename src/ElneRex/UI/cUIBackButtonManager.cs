using System;
using System.Collections.Generic;
using UnityEngine;

namespace ElneRex.UI
{
    /// <summary>
    /// Listeners are asked newest first, and the first to return true consumes the key.
    /// </summary>
    public class cUIBackButtonManager : MonoBehaviour
    {
        private static cUIBackButtonManager m_Instance = null;

        /// <summary>
        /// Starts as an empty delegate, so Invoke needs no null check. It fires on every back
        /// press, handled or not.
        /// </summary>
        public static Action OnBackButtonPressed = () => { };

        private List<IUIBackButtonListener> m_ButtonContainers = new List<IUIBackButtonListener>();

        private void Awake()
        {
            // Later copies destroy their own object, so GetInstance keeps returning the first.
            if (m_Instance == null)
                m_Instance = this;
            else // Destroy dupes as we're not using DontDestroyOnLoad
                DestroyImmediate(gameObject);
        }

        public static cUIBackButtonManager GetInstance()
        {
            return m_Instance;
        }

        public void RegisterBackButton(IUIBackButtonListener buttonContainer)
        {
            m_ButtonContainers.Add(buttonContainer);
        }

        public void DeRegisterBackButton(IUIBackButtonListener buttonContainer)
        {
            m_ButtonContainers.Remove(buttonContainer);
        }

        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                int count = m_ButtonContainers.Count;
                for (int i = (count - 1); i >= 0; --i) // Proceed in reverse order here, as newest ones are at the end of the list
                {
                    // Could happen if a page was destroyed, without going through the same deregister procedure
                    if (m_ButtonContainers[i] == null)
                        continue;

                    // Returning true stops older listeners from seeing this press.
                    if (m_ButtonContainers[i].BackButtonPressed())
                        break;
                }

                // Invoke action after
                OnBackButtonPressed.Invoke();
            }
        }
    }
}
