using UnityEngine;
using TMPro;

/// <summary>
/// Attach this class to a TMPro text box, its text will now open a url
/// </summary>
public class cHyperlink : MonoBehaviour
{
    [Tooltip("FALSE: Convert text component to a hyperlink and open it.\nTRUE: Use the script hyperlink variable and open it.")]
    public bool m_bUseScriptHyperlink = false;

    // The link to open
    public string m_ScriptHyperlink = "https://www.studio.example";

    private TextMeshProUGUI m_TextComponent;


    private void Awake()
    {
        m_TextComponent = GetComponent<TextMeshProUGUI>();
    }

    public void OpenLink()
    {
        // Without a text component on this object the script link is used as a fallback.
        if (m_bUseScriptHyperlink || m_TextComponent == null)
        {
            // Use the script provided hyperlink
            Application.OpenURL(m_ScriptHyperlink);
        }
        else
        {
            // Use the text component on the script owner
            Application.OpenURL(m_TextComponent.text);
        }
    }
}
