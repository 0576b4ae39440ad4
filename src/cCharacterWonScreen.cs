/*
 * Shows the most recently awarded character when this screen is enabled, sets its name text and
 * plays the unlock sound, then fires an unlock animation trigger after a delay. OnEnable restarts
 * the delay and calls SetupCharacter. SetupCharacter rebuilds the holder only when the awarded
 * character's ID differs from the one already shown; otherwise it takes the animator from the
 * character already in the holder. Update counts the delay down and sets the regular or special
 * trigger once it runs out.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class cCharacterWonScreen : MonoBehaviour
{
    [Header("- References -")]
    public Transform m_CharacterHolder;
    public TextMeshProUGUI m_CharacterNameText;

    /// <summary>
    /// Counts down from m_fAnimPlayDelay, and the trigger fires on the frame it reaches zero or
    /// below.
    /// </summary>
    private float m_fAnimPlayTimer = 0f;
    /// <summary>
    /// Set when the awarded item's theme is not DEFAULT, which chooses the special trigger over the
    /// regular one.
    /// </summary>
    private bool m_bSpecialAnimation = false;
    private Animator m_Animator = null;
    private const string m_UnlockRegularAnimTrigger = "Character_Unlock_Regular";
    private const string m_UnlockSpecialAnimTrigger = "Character_Unlock_Special";

    [Space]
    public float m_fAnimPlayDelay = 0.75f;

    /// <summary>
    /// Compared with the awarded item's ID so the holder is rebuilt only when a different character
    /// is awarded.
    /// </summary>
    string m_LastCharacterSoomlaID = string.Empty;

    void OnEnable()
    {
        // Cleared on every enable so that a trigger only fires for an animator found by this
        // enable's SetupCharacter call, which finds it again when the character is kept.
        m_Animator = null;
        // Restarts the delay on every enable, so each showing of the screen plays the trigger
        // again.
        m_fAnimPlayTimer = m_fAnimPlayDelay;

        SetupCharacter();

        cAudioManager.GetInstance().TryPlaySound(cAudioManager.eSound.CHARACTER_UNLOCK, null, true, true);
    }

    void Update()
    {
        if (m_fAnimPlayTimer > 0f)
        {
            m_fAnimPlayTimer -= Time.deltaTime;

            // Fires only once per enable, because the countdown stops once the timer is no longer
            // positive. If no animator was found, no trigger plays and none is retried.
            if (m_fAnimPlayTimer <= 0f && m_Animator != null)
            {
                m_Animator.SetTrigger(m_bSpecialAnimation ? m_UnlockSpecialAnimTrigger : m_UnlockRegularAnimTrigger);
            }
        }
    }

    private void SetupCharacter()
    {
        // Grab last awarded item
        cCharacterManager.cCharacterItem item = cMasterManager.GetInstance().m_CharacterManager.GetLastAwardedCharacter();

        // Check for special tutroial
        if (item != null && PlayerPrefs.GetInt("prefs_tutorial_collection_sets") < 2)
        {
            // Runs before the prefab check below, so the collection set tutorial stage and scroll
            // target are recorded even for an item with no prefab.
            cCollectionSetManager.eCollectionSet setType;

            if (cMasterManager.GetInstance().m_CollectionSetManager.IsCharacterInCollectionSet(item.m_SoomlaID, out setType))
            {
                PlayerPrefs.SetInt("prefs_tutorial_collection_sets_scroll_target", (int)setType);
                PlayerPrefs.SetInt("prefs_tutorial_collection_sets", 1);
                PlayerPrefs.Save();
            }
        }

        // With no item or no prefab, the holder and the name text keep whatever they showed
        // before.
        if (item == null || item.m_CharacterPrefab == null) { return; }

        if (!m_LastCharacterSoomlaID.Equals(item.m_SoomlaID))
        {
            // Everything under the holder is removed, not only characters.
            int lastChildIndex = m_CharacterHolder.childCount - 1;

            // Clear previous characters/THEMES
            for (int j = lastChildIndex; j >= 0; --j)
            {
                Destroy(m_CharacterHolder.GetChild(j).gameObject);
            }

            GameObject characterObject = Instantiate(item.m_CharacterPrefab, m_CharacterHolder);

            if (characterObject != null)
            {
                Transform characterTransform = characterObject.transform;
                cGlobalData.SetLayerRecursively(characterTransform, m_CharacterHolder.gameObject.layer); // Need the same layer for the camera
                characterTransform.localPosition = new Vector3(0f, 0f, 0f);
                characterTransform.localEulerAngles = new Vector3(0f, 0f, 0f);
                characterTransform.localScale = Vector3.one;

                cCharacterSetup setup = characterObject.GetComponent<cCharacterSetup>();

                if (setup != null)
                {
                    setup.m_Renderer.sharedMaterial = item.m_Material;

                    // Optimize renderers if not default
                    cGlobalData.OptimizeRenderer(setup.m_Renderer, true);

                    m_Animator = setup.m_Animator;
                }

                // For example, a character from a themed collection set plays
                // Character_Unlock_Special after the delay.
                m_bSpecialAnimation = (item.m_Theme != cCollectionSetManager.eCollectionSet.DEFAULT);
            }
            if (m_CharacterNameText != null)
            {
                m_CharacterNameText.SetText(cMasterManager.GetInstance().m_CharacterManager.GetCharacterName(item.m_SoomlaID));
                cMasterManager.GetInstance().m_CharacterManager.m_CharacterStyleLookup.SetTextUGUITheme(m_CharacterNameText, item);
            }

            // Recorded even when the prefab had no cCharacterSetup, so a later enable with the
            // same character takes the else branch.
            m_LastCharacterSoomlaID = item.m_SoomlaID;
        }
        else
        {
            // The same character stays, so this enable takes its animator again.
            cCharacterSetup setup = m_CharacterHolder.GetComponentInChildren<cCharacterSetup>();
            // Without a cCharacterSetup in the holder the animator stays null, and Update plays no
            // trigger.
            if (setup != null)
            {
                m_Animator = setup.m_Animator;
            }
        }
    }
}
