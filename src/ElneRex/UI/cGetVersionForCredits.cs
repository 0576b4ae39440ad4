/*
 * On each enable, writes the bundle version and RalsaTro's GetP4Version string, joined by " - ",
 * into a TextMeshPro label.
 */
using UnityEngine;
using System.Text;
using TMPro;

namespace ElneRex.UI
{
    public class cGetVersionForCredits : MonoBehaviour
    {
        public TextMeshProUGUI m_CreditsText;

        void OnEnable()
        {
            // If no label is assigned, one on the same object is used; if there is none, nothing
            // is written.
            if (m_CreditsText == null)
            {
                m_CreditsText = GetComponent<TextMeshProUGUI>();
            }

            if (m_CreditsText != null)
            {
                StringBuilder sb = new StringBuilder();

                // Build string
                sb.Append(RalsaTro.GetInstance().GetBundleVersion());
                sb.Append(" - ");                
                sb.Append(RalsaTro.GetInstance().GetP4Version());

                m_CreditsText.text = sb.ToString();
            }
        }
    }
}
