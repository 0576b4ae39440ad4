/*
 * Maps each collection theme to a serialized set of text and card styling, then applies that
 * styling to locker cards and TextMeshPro labels. Setup must run first, because it builds the
 * theme dictionary from the themes used by the character manager's characters. Every
 * GetThemeVariables overload ends in the theme lookup that reads this dictionary. The apply
 * methods fetch a theme's variables and copy its texture, materials and gradient colours onto the
 * given renderer or text.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class cCharacterStyleLookup : MonoBehaviour
{

    /// <summary>
    /// There is one inspector entry per theme, and m_Theme is the key that Setup matches against.
    /// </summary>
    [Serializable]
    public class cThemeVariables
    {
        [Header("- General UI -")]
        public Material m_TextMaterial;
        [Header("- Baseball Cards UI -")]
        public Texture2D m_CardFaceTexture;
        public Material m_CardBackgroundMaterial;
        [Header("- Theme -")]
        public cCollectionSetManager.eCollectionSet m_Theme = cCollectionSetManager.eCollectionSet.NOT_SET;

        /// <summary>
        /// The four corner colours are only applied when gradient use is on.
        /// </summary>
        [Space]
        public bool m_bUseGradient = true;
        public Color m_TextColourTopLeft = Color.black;
        public Color m_TextColourTopRight = Color.grey;
        public Color m_TextColourBottomLeft = Color.grey;
        public Color m_TextColourBottomRight = Color.white;
    }

    [SerializeField]
    Material m_DefaultAltMaterial;

    [SerializeField]
    cThemeVariables[] m_ThemeVariables;

    Dictionary<cCollectionSetManager.eCollectionSet, cThemeVariables> m_ThemeVariablesDictionary;

    /// <summary>
    /// Stays -1 until Setup caches the shader property ID used by UpdateLockerCard.
    /// </summary>
    int m_MainTexID = -1;

    public void Setup()
    {
        // This runs on every call, before the early return, so the ID is cached even when the
        // dictionary already exists.
        m_MainTexID = Shader.PropertyToID("_MainTex");

        // The dictionary is built only once, and later calls keep the existing one.
        if (m_ThemeVariablesDictionary != null)
        {
            return;
        }

        cCharacterManager characterManager = cMasterManager.GetInstance().m_CharacterManager;
        int nCharacters = characterManager.m_Characters.Length;

        m_ThemeVariablesDictionary = new Dictionary<cCollectionSetManager.eCollectionSet, cThemeVariables>();
        cCharacterManager.cCharacterItem currentCharacter = null;

        for (int i = 0; i < nCharacters; ++i)
        {
            currentCharacter = characterManager.m_Characters[i];

            // Several characters can share a theme, so each theme is looked up only once.
            if (m_ThemeVariablesDictionary.ContainsKey(currentCharacter.m_Theme) == false)
            {
                cThemeVariables themeVariables = null;

                // The first array entry with a matching theme wins, and later duplicates are
                // ignored.
                for (int j = 0; j < m_ThemeVariables.Length; j++)
                {
                    if (m_ThemeVariables[j].m_Theme == currentCharacter.m_Theme)
                    {
                        themeVariables = m_ThemeVariables[j];
                        break;
                    }
                }

                // A theme with no entry is logged and left out of the dictionary, so lookups for
                // it take the fallback in GetThemeVariables.
                if (themeVariables == null)
                {
                    Debug.LogError("[cCharacterStyleLookup] A certain theme's (" + currentCharacter.m_Theme.ToString() + ") variables could not be found! Please set-up these variables in the cCharacterStyleLookup component!");
                }
                else
                {
                    m_ThemeVariablesDictionary.Add(currentCharacter.m_Theme, themeVariables);
                }
            }
        }

        // NOT_SET is added from the array even when no character uses it, taking the first NOT_SET
        // entry if there is one.
        if (m_ThemeVariablesDictionary.ContainsKey(cCollectionSetManager.eCollectionSet.NOT_SET) == false)
        {
            int nThemeVariables = m_ThemeVariables.Length;

            for (int j = 0; j < nThemeVariables; ++j)
            {
                if (m_ThemeVariables[j].m_Theme == cCollectionSetManager.eCollectionSet.NOT_SET)
                {
                    m_ThemeVariablesDictionary.Add(cCollectionSetManager.eCollectionSet.NOT_SET, m_ThemeVariables[j]);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// These overloads resolve a character, its id or its index to a theme through the character
    /// manager, and each ends in the theme lookup below.
    /// </summary>
    public cThemeVariables GetThemeVariables(cCharacterManager.cCharacterItem character)
    {
        return GetThemeVariables(character.m_Theme);
    }

    public cThemeVariables GetThemeVariables(string characterSoomlaID)
    {
        cCollectionSetManager.eCollectionSet theme = cMasterManager.GetInstance().m_CharacterManager.GetCharacterTheme(characterSoomlaID);
        return GetThemeVariables(theme);
    }

    public cThemeVariables GetThemeVariables(int characterIndex)
    {
        cCollectionSetManager.eCollectionSet theme = cMasterManager.GetInstance().m_CharacterManager.GetCharacterTheme(characterIndex);
        return GetThemeVariables(theme);
    }

    /// <summary>
    /// Requires Setup to have run first. A theme missing from the dictionary returns the entry
    /// stored under DEFAULT.
    /// </summary>
    public cThemeVariables GetThemeVariables(cCollectionSetManager.eCollectionSet theme)
    {
        if (m_ThemeVariablesDictionary.ContainsKey(theme))
        {
            return m_ThemeVariablesDictionary[theme];
        }

        return m_ThemeVariablesDictionary[cCollectionSetManager.eCollectionSet.DEFAULT];
    }

    #region General UI

    public void UpdateLockerCard(cLocker locker, bool bAltColour = false)
    {
        cThemeVariables themeVariables = GetThemeVariables(locker.GetContent().m_Theme);

        // Renderer.material gives this renderer its own material instance, so changing the face
        // texture does not touch other cards that share the material.
        locker.m_CardFrontMeshRenderer.material.SetTexture(m_MainTexID, themeVariables.m_CardFaceTexture);

        // The alternate colour replaces the whole background with the shared default material
        // instead of the theme's material.
        if (bAltColour)
        {
            locker.m_CardBackgroundMeshRenderer.material = m_DefaultAltMaterial;
        }
        else
        {
            locker.m_CardBackgroundMeshRenderer.material = themeVariables.m_CardBackgroundMaterial;
        }

        // The locker's name text gets the theme colours but no gradient.
        SetTextTheme(locker.m_CharacterName, locker.GetContent(), false);
    }

    #endregion

    #region UGUI Theme

    public void SetTextUGUITheme(TextMeshProUGUI text, cCharacterManager.cCharacterItem character)
    {
        SetTextUGUITheme(text, character.m_Theme);
    }

    public void SetTextUGUITheme(TextMeshProUGUI text, cCollectionSetManager.eCollectionSet theme)
    {
        cThemeVariables themeVariables = GetThemeVariables(theme);

        // When the theme has no gradient, the existing colorGradient is left in place but
        // disabled.
        text.enableVertexGradient = themeVariables.m_bUseGradient;

        if (themeVariables.m_bUseGradient)
        {
            text.colorGradient = new VertexGradient(themeVariables.m_TextColourTopLeft, themeVariables.m_TextColourTopRight, themeVariables.m_TextColourBottomLeft, themeVariables.m_TextColourBottomRight);
        }

        text.fontMaterial = themeVariables.m_TextMaterial;
    }

    #endregion

    #region Text Mesh Pro Theme

    public void SetTextTheme(TextMeshPro text, cCharacterManager.cCharacterItem character, bool bUseGradient = true)
    {
        SetTextTheme(text, character.m_Theme, bUseGradient);
    }

    public void SetTextTheme(TextMeshPro text, cCollectionSetManager.eCollectionSet theme, bool bUseGradient = true)
    {
        cThemeVariables themeVariables = GetThemeVariables(theme);

        // The gradient is on only when both the theme and the caller allow it. For example,
        // UpdateLockerCard passes false, so locker names never get one.
        bool bFinalUseGradient = themeVariables.m_bUseGradient && bUseGradient;
        text.enableVertexGradient = bFinalUseGradient;

        if (bFinalUseGradient)
        {
            text.colorGradient = new VertexGradient(themeVariables.m_TextColourTopLeft, themeVariables.m_TextColourTopRight, themeVariables.m_TextColourBottomLeft, themeVariables.m_TextColourBottomRight);
        }

        text.fontMaterial = themeVariables.m_TextMaterial;
    }

    #endregion

}
