/*
 * On enable, fills the title and body from the remote data manager's message and marks it shown.
 * It then shows a one-button layout when the message has no URL, or a two-button layout otherwise.
 */
using UnityEngine;
using TMPro;
using ElneRex;
using ElneRex.RemoteData;

public class cFFMessageScreen : MonoBehaviour
{
    public TextMeshProUGUI m_Title;
    public TextMeshProUGUI m_Body;

    public GameObject m_OneButtonLayout;
    public GameObject m_TwoButtonLayout;

	void OnEnable()
	{
        string title, body, url;
        cRemoteDataManager.GetInstance().GetFFMessageContents(out title, out body, out url);
        cRemoteDataManager.GetInstance().SetFFMessageShown();

        if (m_Title != null)
        {
            m_Title.SetText(title);
        }

        if (m_Body != null)
        {
            m_Body.SetText(body);
        }

        // The layouts are toggled only when both are assigned; if either is missing, neither
        // changes.
        if (string.IsNullOrEmpty(url) && m_OneButtonLayout != null && m_TwoButtonLayout != null)
        {
            m_OneButtonLayout.SetActive(true);
            m_TwoButtonLayout.SetActive(false);
        }
        else if (m_OneButtonLayout != null && m_TwoButtonLayout != null)
        {
            m_OneButtonLayout.SetActive(false);
            m_TwoButtonLayout.SetActive(true);
        }
    }
}
