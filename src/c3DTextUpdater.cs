/*
 * Writes the run's current level, or the level before it, into a TextMeshPro label. OnEnable
 * fetches the game manager, and Update then refreshes the text every frame or once when the object
 * is enabled.
 */
using UnityEngine;
using TMPro;

public class c3DTextUpdater : MonoBehaviour {
    public enum eText
    {
        NOT_SET,
        PREVIOUS_LEVEL,
        CURRENT_LEVEL,
        COUNT
    }
    public eText m_TextType;

    TextMeshPro m_Text;
    cGameManager m_GameManager;
    public bool m_bRefreshOnEnable;
    public bool m_bUpdateEnabled = true;

    void Awake()
    {
        m_Text = GetComponent<TextMeshPro>();
        // This is logged rather than thrown, so an unset label simply stays unchanged because
        // Update has no case for NOT_SET.
        if (m_TextType == eText.NOT_SET)
        {
            Debug.LogError("Text type not set!" + gameObject.name, gameObject);
        }
    }

    void OnEnable()
    {
        m_GameManager = cMasterManager.GetInstance().m_GameManager;
        // With m_bUpdateEnabled false, Unity stops calling Update each frame, but the direct call
        // below still fills the text once.
        enabled = m_bUpdateEnabled;

        if ( m_bRefreshOnEnable )
        {
            Update();
        }
    }

    // Update is called once per frame
    public void Update () {

        if (m_Text == null || m_GameManager == null)
        {
            return;
        }

        switch (m_TextType)
        {
            case eText.PREVIOUS_LEVEL:
                // For example, level 5 shows "4" and level 1 shows "0".
                m_Text.SetText((m_GameManager.m_RunData.m_nLevel-1).ToString());
                break;
            case eText.CURRENT_LEVEL:
                m_Text.SetText(m_GameManager.m_RunData.m_nLevel.ToString());
                break;
        }

    }
}
